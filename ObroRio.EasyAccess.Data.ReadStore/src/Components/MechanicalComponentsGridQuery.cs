/*
 * Reads the mechanical components of a locking plan for grid display, together with job counts and
 * media checks. Each public method creates its own unit of work from the factory, runs its queries
 * on that context and materializes the results before the unit of work is disposed, so callers get
 * in-memory data. The two row queries share QueryRows, which left-joins entry points. The media
 * query goes from component to concept position, then to matrix designations and media, and flags
 * each medium against the access profiles of the entry point's electronic component.
 */
namespace ObroRio.EasyAccess.Data.ReadStore.Components
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Data.Model.Jobs;
    using ObroRio.EasyAccess.Data.Model.Matrix;
    using ObroRio.EasyAccess.Data.Model.Media;
    using ObroRio.EasyAccess.Data.ReadStore.Components.Models;
    using ObroRio.EasyAccess.Data.ReadStore.Jobs;

    public class MechanicalComponentsGridQuery : IMechanicalComponentsGridQuery
    {
        /// <summary>
        /// Source of a fresh unit of work for every call; no context is held between calls.
        /// </summary>
        private readonly IUnitOfWorkFactory uowFactory;

        /// <summary>
        /// Rejects a null factory at once with ArgumentNullException, so later calls need no null
        /// check.
        /// </summary>
        public MechanicalComponentsGridQuery(IUnitOfWorkFactory uowFactory)
        {
            if (uowFactory == null)
            {
                throw new ArgumentNullException(nameof(uowFactory));
            }

            this.uowFactory = uowFactory;
        }

        /// <summary>
        /// Returns a pair for an electronic component id. Item1 is 1 when the component has any
        /// change passing IsPendingChange and 0 otherwise. Item2 is the number of distinct job
        /// numbers among its Edited or Transferred transfers. For example, five pending changes and
        /// Edited transfers with job numbers 10, 10 and 12 give (1, 2).
        /// </summary>
        public Tuple<int, int> GetUnfinishedJobsCount(int componentId)
        {
            using (var uow = this.uowFactory.Create())
            {
                int pendingChangesCount = uow.Context.EntityChanges.Where(ec => ec.ElectronicComponentId == componentId)
                                             .IsPendingChange()
                                             .Count();

                // Several transfers sharing one job number count once; only Edited and
                // Transferred statuses are treated as unfinished.
                int jobComponentCount = uow.Context.JobTransfers
                                           .Where(jt => jt.ElectronicComponentId == componentId &&
                                                        (jt.JobTransferStatusId == JobTransferStatus.Edited ||
                                                         jt.JobTransferStatusId == JobTransferStatus.Transferred))
                                           .GroupBy(jt => jt.JobNumber)
                                           .Select(jtGroup => jtGroup).Count();
                // The pending-change count is reduced to a flag, so Item1 never exceeds 1.
                return new Tuple<int, int>(pendingChangesCount > 0 ? 1 : 0, jobComponentCount);
            }
        }

        /// <summary>
        /// Returns each medium whose designation appears in the plan's matrix at the component's
        /// concept position, paired with whether the entry point's electronic component allows it.
        /// The allowed ids are made distinct, so each medium yields exactly one pair: media 5 and 7
        /// with allowed ids {7} give (5, false) and (7, true).
        /// </summary>
        public IEnumerable<Tuple<Medium, bool>> GetAllowedMediaForMechanicalComponent(int mechanicalComponentId, int lockingPlanId)
        {
            using (var uow = this.uowFactory.Create())
            {
                // A zero id returns an empty sequence before any query runs.
                if (mechanicalComponentId == 0)
                {
                    return Enumerable.Empty<Tuple<Medium, bool>>();
                }

                // SingleOrDefault throws when several components match. When none matches in this
                // plan, the default value is used as the position in the matrix filter.
                var conceptPositionId = uow.Context.MechanicalComponents
                                                   .Where(mec => mec.Id == mechanicalComponentId && mec.LockingplanId == lockingPlanId)
                                                   .Select(mec => mec.ConceptPositionId)
                                                   .SingleOrDefault();

                // Null when the component has no entry point in this plan, which leaves every flag
                // false; more than one match throws.
                var entryPoint = uow.Context.EntryPoints.Where(ep => ep.MechanicalComponentId == mechanicalComponentId && ep.LockingplanId == lockingPlanId).SingleOrDefault();

                // Designation ids of the matrix entries at that concept position in this plan.
                var designations = uow.Context.Matrices
                                              .Where(matr => matr.PositionId == conceptPositionId && matr.LockingplanId == lockingPlanId)
                                              .Select(matr => matr.DesignationId).ToArray();

                // Include loads the person, designation, management status and depot in the same
                // query, so they can still be read after the context is disposed. An empty
                // designation array gives no media.
                var media = uow.Context.Media
                               .Include(p => p.Person)
                               .Include(m => m.Designation)
                               .Include(m => m.MediumManagementStatus)
                               .Include(dp => dp.Depot)
                               .Where(m => designations.Any(d => d == m.Designation.Id))
                               .ToList();

                // The ids of the media that the entry point's electronic component allows: media of
                // the plan's access profiles that grant it, directly or through a door group, and do
                // not deny it, less the media the component denies. An entry point with no
                // electronic component gives an empty array, so every flag is false.
                var entryDesignations = entryPoint != null && entryPoint.ElectronicComponentId != null
                                            ? uow.Context.AccessProfiles.Where(ap => ap.LockingplanId == lockingPlanId
                                                                                    && (ap.AllowedComponents.Any(ec => ec.Id == entryPoint.ElectronicComponentId) || ap.AllowedDoorGroups.Any(dg => dg.ElectronicComponents.Any(ec => ec.Id == entryPoint.ElectronicComponentId)))
                                                                                    && ap.DeniedComponents.All(ec => ec.Id != entryPoint.ElectronicComponentId))
                                                                        .SelectMany(ap => ap.AssignedMedia)
                                                                        .Where(m => m.ElectronicComponentsWhichMediumIsDenied.All(ec => ec.Id != entryPoint.ElectronicComponentId))
                                                                        .Select(m => m.Id).Distinct().ToArray()
                                            : new int[] { };

                // Left join of media against the allowed media ids; the flag is true only where the
                // medium is among them, since an unmatched row yields the default 0.
                return (from mecM in media
                        join eid in entryDesignations on mecM.Id equals eid into completeData
                        from item in completeData.DefaultIfEmpty()
                        select new Tuple<Medium, bool>(mecM, item != 0)).ToArray();
            }
        }
    
        /// <summary>
        /// Every mechanical component of the plan with its entry point, concept position, hierarchy
        /// node and status.
        /// </summary>
        public IEnumerable<MechanicalComponentGridRowItem> GetAllMechanicalComponents(int lockingPlanId)
        {
            using (var uow = this.uowFactory.Create())
            {
                // The plan filter is applied in the database, and QueryRows runs the query before
                // the unit of work is disposed.
                return QueryRows(uow, uow.Context.MechanicalComponents.Where(mc => mc.LockingplanId == lockingPlanId));
            }
        }

        /// <summary>
        /// The grid row of one mechanical component, or null when there is no such component.
        /// </summary>
        public MechanicalComponentGridRowItem GetMechanicalComponentWithId(int mechanicalComponentId)
        {
            using (var uow = this.uowFactory.Create())
            {
                // A component with several entry points gives several rows, and only the first is
                // returned; no match gives null.
                return QueryRows(uow, uow.Context.MechanicalComponents.Where(mc => mc.Id == mechanicalComponentId)).FirstOrDefault();
            }
        }

        /// <summary>
        /// Left outer join of the given components to entry points, run with ToList so the query
        /// executes while the context is still open. A component without an entry point gives one
        /// row whose entry point, door number, room name, hierarchy and electronic component are
        /// null. A component with two entry points gives two rows.
        /// </summary>
        private static List<MechanicalComponentGridRowItem> QueryRows(IUnitOfWork uow, IQueryable<MechanicalComponent> components)
        {
            // The cast to int? lets the non-nullable component id be compared with the nullable
            // MechanicalComponentId key.
            return (from mc in components
                    join ep in uow.Context.EntryPoints on (int?)mc.Id equals ep.MechanicalComponentId into eps
                    from ep in eps.DefaultIfEmpty()
                    select new MechanicalComponentGridRowItem
                    {
                        Id = mc.Id,
                        CylinderNumber = mc.CylinderNumber,
                        ConceptPositionId = mc.ConceptPositionId,
                        DoorNumber = ep.DoorNumber,
                        RoomName = ep.RoomName,
                        MechanicalComponent = mc,
                        EntryPoint = ep,
                        ConceptPosition = mc.ConceptPosition,
                        ArticleNumber = mc.ArticleNumber,
                        Description1 = mc.Description1,
                        Description2 = mc.Description2,
                        Hierarchy = ep.Hierarchy,
                        ElectronicComponent = ep.ElectronicComponent,
                        Status = mc.Status
                    }).ToList();
        }
}
}
