namespace ObroRio.EasyAccess.Data.ReadStore.Components.Standard
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;

    using ObroRio.EasyAccess.Data.DataLayer.Repositories;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Data.Model.Media;
    using ObroRio.EasyAccess.Data.ReadStore.Components.Common;
    using ObroRio.EasyAccess.Data.ReadStore.Components.Models.MassEdit;
    using ObroRio.EasyAccess.Data.ReadStore.Components.Models.MassEdit.Standard;

    public class StandardElectronicComponentMassEditQuery : MassEditQuery, IStandardElectronicComponentMassEditQuery
    {
        public StandardElectronicComponentMassEditQuery(IUnitOfWorkFactory unitOfWorkFactory)
            : base(unitOfWorkFactory)
        {
        }

        /// <summary>
        /// Materialised with ToList inside the using block so the query runs before the unit of
        /// work is disposed; Designation and Person are included for use after that.
        /// </summary>
        public IEnumerable<ElectronicMediumBase> GetAllElectronicMedia(int lockingPlanId)
        {
            using (var uow = this.UowFactory.Create())
            {
                return uow.Context.ElectronicMedia.Where(v => v.LockingplanId == lockingPlanId).Include(h => h.Designation).Include(p => p.Person)
                          .ToList();
            }
        }
    }
}
