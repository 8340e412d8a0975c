/*
 * Reads a locking plan's electronic media and electronic components for mass editing, each call
 * creating and disposing its own unit of work from the factory passed to the MassEditQuery base.
 * GetAllElectronicComponentsWithDetails first loads component and medium id pairs from
 * component-owned access profiles, then gives each row from the base's Query over
 * PreFilteredElectronicComponents the medium ids paired with its component.
 */
namespace ObroRio.EasyAccess.Data.ReadStore.Components.Standard
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;

    using ObroRio.EasyAccess.Data.DataLayer.Repositories;
    using ObroRio.EasyAccess.Data.Model.AccessProfiles;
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
    
        /// <summary>
        /// The plan's components with their entry point and the media their own access profile
        /// allows.
        /// </summary>
        public IEnumerable<StandardMechatronicComponent> GetAllElectronicComponentsWithDetails(int lockingPlanId)
        {
            using (var uow = this.UowFactory.Create())
            {
                // One pair is built for every allowed component and assigned medium of a profile,
                // so a profile allowing components 3 and 7 with medium 12 gives pairs (3, 12) and
                // (7, 12); ToList loads them once before the rows are built.
                var allowedMedia = uow.Context.AccessProfiles
                    .Where(ap => ap.LockingplanId == lockingPlanId && ap.OwnerTypeId == AccessProfileOwnerType.Component)
                    .SelectMany(ap => ap.AllowedComponents.SelectMany(c => ap.AssignedMedia.Select(m => new { ComponentId = c.Id, MediumId = m.Id })))
                    .ToList();

                // Distinct collapses a medium reached through two profiles to one id, and a
                // component with no pairs gets an empty array; ToList runs the projection before
                // the unit of work is disposed.
                return Query(uow, PreFilteredElectronicComponents(uow, lockingPlanId))
                    .Select(i => new StandardMechatronicComponent
                    {
                        ElectronicComponent = i.ElectronicComponent,
                        EntryPoint = i.EntryPoint,
                        AllowedMedia = allowedMedia.Where(am => am.ComponentId == i.ElectronicComponent.Id).Select(am => am.MediumId).Distinct().ToArray()
                    })
                    .ToList();
            }
        }
}
}
