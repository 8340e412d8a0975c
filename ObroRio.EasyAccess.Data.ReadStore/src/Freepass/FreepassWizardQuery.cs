/*
 * Lists the electronic components of one locking plan, each paired with a matching entry point,
 * through a left join run in a unit of work that is created for the call and disposed after it.
 */
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.ReadStore.Components.Models.MassEdit;

namespace ObroRio.EasyAccess.Data.ReadStore.Freepass
{
    public class FreepassWizardQuery : IFreepassWizardQuery
    {
        /// <summary>
        /// Injected factory; each query call creates its own unit of work from it.
        /// </summary>
        private readonly IUnitOfWorkFactory uowFactory;

        public FreepassWizardQuery(IUnitOfWorkFactory uowFactory)
        {
            this.uowFactory = uowFactory;
        }
    
        /// <summary>
        /// The plan's electronic components with their entry point, if any.
        /// </summary>
        public IEnumerable<MechatronicComponent> GetAllElectronicComponents(int lockingPlanId)
        {
            using (var uow = uowFactory.Create())
            {
                // The group join plus DefaultIfEmpty makes a left outer join: a component with no
                // entry point still yields one item with a null EntryPoint, and one matched by two
                // entry points yields two items. The cast to int? lets the component id compare
                // with the nullable foreign key. ToList runs the query before the using block
                // disposes the unit of work.
                return (from ec in uow.Context.ElectronicComponents
                        where ec.LockingplanId == lockingPlanId
                        join ep in uow.Context.EntryPoints on (int?)ec.Id equals ep.ElectronicComponentId into eps
                        from ep in eps.DefaultIfEmpty()
                        select new MechatronicComponent { ElectronicComponent = ec, EntryPoint = ep }).ToList();
            }
        }
}
}
