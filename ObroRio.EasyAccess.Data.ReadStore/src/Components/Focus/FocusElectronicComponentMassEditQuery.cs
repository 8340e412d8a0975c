/*
 * Loads the data for mass-editing the electronic components of one locking plan. The first query
 * reads the allowed media of each component through a raw SQL join, then projects the base class's
 * prefiltered component query into models with the entry point, denied medium ids and allowed
 * medium ids, and finally attaches each entry point's hierarchy. The second query returns the
 * plan's electronic media with their designation and person. Each method opens its own unit of
 * work and loads its results before that unit of work is disposed.
 */
#region

using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Components;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

#endregion

namespace ObroRio.EasyAccess.Data.ReadStore.Components.Focus
{
    public class FocusElectronicComponentMassEditQuery : Common.MassEditQuery, IFocusElectronicComponentMassEditQuery
    {
        public FocusElectronicComponentMassEditQuery(IUnitOfWorkFactory uowFactory) : base(uowFactory)
        {
        }

        private const string AllowedMediaSqlCommand = @"Select 
                                                            C.Id as ElectronicComponentId
                                                            , AM.MediumId as MediumId
                                                        from[AccessProfiles].[AccessProfile]
                                                            A
                                                        join[AccessProfiles].[AllowedComponents_AccessProfiles]
                                                            AC on A.LockingplanId = @p0 and A.OwnerTypeId = @p1 and A.Id = AC.AccessProfileId
                                                        join[Components].[Component] C on C.Id = AC.ComponentId
                                                        join[AccessProfiles].[Media_AccessProfiles] AM on A.Id = AM.AccesProfileId";

        public IEnumerable<Models.MassEdit.Focus.FocusMechatronicComponent> GetAllElectronicComponentsWithDetails(int lockingPlanId)
        {
            using (var uow = UowFactory.Create())
            {
                // Loaded into an array once per call, with owner type 1. Each component then picks
                // its own rows, so the rows (5,7), (5,9) and (6,7) give component 5 the allowed
                // media [7, 9].
                var allowedMedia = uow.Context.Database.SqlQuery<ComponentMediumRelationship>(
                        AllowedMediaSqlCommand, lockingPlanId, 1)
                    .ToArray();
                var hierarchies = uow.Context.Hierarchies;

                var query = from i in Query(uow, PreFilteredElectronicComponents(uow, lockingPlanId))
                    select new Models.MassEdit.Focus.FocusMechatronicComponent()
                    {
                        ElectronicComponent = i.ElectronicComponent,
                        EntryPoint = i.EntryPoint,
                        DeniedMedia = i.DeniedMedia.Select(m => m.Id).ToArray(),
                        AllowedMedia = allowedMedia.Where(am => am.ElectronicComponentId == i.ElectronicComponent.Id)
                            .Select(am => am.MediumId).ToArray()
                    };
                // Runs the query before the loop. Each FirstOrDefault call then issues its own
                // hierarchy lookup and leaves Hierarchy null when no id matches.
                var result = query.ToArray();
                foreach (var mechatronicComponent in result)
                {
                    // Components without an entry point keep no hierarchy.
                    if (mechatronicComponent.EntryPoint != null)
                        mechatronicComponent.EntryPoint.Hierarchy = hierarchies.FirstOrDefault(h =>
                            h.Id == mechatronicComponent.EntryPoint.HierarchyId);
                }

                return result;
            }
        }

        public IEnumerable<Model.Media.ElectronicMediumBase> GetElectronicMediaForDialogList(int lockingPlanId)
        {
            using (var uow = UowFactory.Create())
            {
                var mediaQuery = uow.Context.ElectronicMedia
                    .Where(v => v.LockingplanId == lockingPlanId)
                    .Include(h => h.Designation)
                    .Include(p => p.Person);
                // ToList runs the query while the context is still open. The Include calls load
                // Designation and Person along with each medium.
                return mediaQuery.ToList();
            }
        }

        /// <summary>
        /// Row type for the raw SQL result. Its property names match the SQL column aliases.
        /// </summary>
        private class ComponentMediumRelationship
        {
            public int ElectronicComponentId { get; set; }

            public int MediumId { get; set; }
        }
    }
}
