/*
 * Reads component and medium access data for one locking plan through the unit-of-work factory
 * inherited from MassEditQuery. One method returns the components reachable through access
 * profiles that contain a given medium. The other takes components, entry points and denied media
 * from the base class's Query helper and adds the component–medium pairs from a raw SQL join,
 * matched by component id. Each method opens and disposes its own unit of work and materializes
 * its results before returning.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.ReadStore.Components.Common;
using ObroRio.EasyAccess.Data.ReadStore.Components.Models.MassEdit.Focus;

namespace ObroRio.EasyAccess.Data.ReadStore.Media.LostMedium.Focus
{
    public class FocusLostMediumQuery : MassEditQuery, IFocusLostMediumQuery
    {
        /// <summary>
        /// Row shape for the raw SQL below; SqlQuery maps result columns to these properties by
        /// name, which is why the SQL aliases its columns to ElectronicComponentId and MediumId.
        /// </summary>
        private struct ComponentMediumRelationship
        {
            public int ElectronicComponentId { get; set; }
            public int MediumId { get; set; }
        }

        public FocusLostMediumQuery(IUnitOfWorkFactory uowFactory) : base(uowFactory) { }

        private const string AllowedMediaSqlCommand = @"SELECT 
                                                            C.Id AS ElectronicComponentId
                                                            , AM.MediumId AS MediumId
                                                        FROM[AccessProfiles].[AccessProfile] A
                                                        JOIN[AccessProfiles].[AllowedComponents_AccessProfiles]
                                                            AC ON A.LockingplanId = @p0 AND A.OwnerTypeId = @p1 AND A.Id = AC.AccessProfileId
                                                        JOIN[Components].[Component] C ON C.Id = AC.ComponentId
                                                        JOIN[AccessProfiles].[Media_AccessProfiles] AM ON A.Id = AM.AccesProfileId";

        public IEnumerable<int> GetAllowedComponentsForMedium(int lockingPlanId, int mediumToDeny)
        {
            using (var ctx = UowFactory.Create())
            {
                // Both outer joins act as inner joins here, because the WHERE tests columns of the
                // joined tables and NULL fails those tests. A component allowed by several
                // profiles that contain the medium is returned once per profile.
                return ctx.Context.Database.SqlQuery<int>
                        (@"SELECT ComponentId
                          FROM AccessProfiles.AllowedComponents_AccessProfiles acap
                          LEFT OUTER JOIN AccessProfiles.AccessProfile ap ON ap.Id = acap.AccessProfileId
                          LEFT OUTER JOIN AccessProfiles.Media_AccessProfiles map ON map.AccesProfileId = acap.AccessProfileId
                          WHERE ap.LockingplanId = @p0
                          AND map.MediumId = @p1",
                        lockingPlanId, mediumToDeny).ToList();
            }
        }
    
        /// <summary>
        /// The plan's components with their entry point, the media they deny and the media whose
        /// own access profile (owner type 1) allows them.
        /// </summary>
        public IEnumerable<FocusMechatronicComponent> GetAllElectronicComponentsWithDetails(int lockingPlanId)
        {
            using (var uow = UowFactory.Create())
            {
                // Loaded into an array once, so the SQL runs a single time and is then filtered
                // per component below.
                var allowedMedia = uow.Context.Database.SqlQuery<ComponentMediumRelationship>(AllowedMediaSqlCommand, lockingPlanId, 1).ToArray();

                // The final ToArray runs the whole projection while the unit of work is still
                // open; a component with no matching pairs gets an empty AllowedMedia array.
                return Query(uow, PreFilteredElectronicComponents(uow, lockingPlanId))
                    .Select(i => new FocusMechatronicComponent
                    {
                        ElectronicComponent = i.ElectronicComponent,
                        EntryPoint = i.EntryPoint,
                        DeniedMedia = i.DeniedMedia.Select(m => m.Id).ToArray(),
                        AllowedMedia = allowedMedia.Where(am => am.ElectronicComponentId == i.ElectronicComponent.Id).Select(am => am.MediumId).ToArray()
                    })
                    .ToArray();
            }
        }
}
}
