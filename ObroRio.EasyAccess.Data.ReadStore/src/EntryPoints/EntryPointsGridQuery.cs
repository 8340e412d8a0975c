/*
 * Read-only queries behind the entry point grid of a locking plan. Each method opens its own unit
 * of work from the injected factory and materialises its results with ToList before that unit is
 * disposed. They return per-component counts of unfinished work, the access profiles that grant a
 * given component, and the plan's entry points with the names of the hierarchy levels above them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.ReadStore.Jobs;

namespace ObroRio.EasyAccess.Data.ReadStore.EntryPoints
{
    public class EntryPointsGridQuery : IEntryPointsGridQuery
    {
        private readonly IUnitOfWorkFactory uowFactory;

        public EntryPointsGridQuery(IUnitOfWorkFactory uowFactory)
        {
            if (uowFactory == null)
            {
                throw new ArgumentNullException("uowFactory");
            }

            this.uowFactory = uowFactory;
        }

        /// <summary>
        /// Keys are electronic component ids. Item1 is 1 when the component has at least one
        /// pending change and 0 otherwise. Item2 counts the distinct job numbers among its edited
        /// or transferred transfers. A component with pending changes and transfers in jobs 3 and 5
        /// yields (1, 2); one with only a transfer in job 4 yields (0, 1).
        /// </summary>
        public IDictionary<int?, Tuple<int, int>> GetAllUnfinishedJobsCount(int lockinplanId)
        {
            using (var uow = this.uowFactory.Create())
            {
                // Count is always 1, and Distinct collapses the rows to one per component, so
                // ToDictionary below never meets a duplicate key, which would make it throw.
                var pendingChangesQueryResult =
                    uow.Context.EntityChanges.Where(ec => ec.ElectronicComponentId != null && ec.LockingplanId == lockinplanId).IsPendingChange()
                    .Select(ec => new { ec.ElectronicComponentId, Count = 1 }).Distinct();

                // Grouping by component and job number gives one row per job, so the loop below
                // adds one per job however many transfers that job holds.
                var jobTransfersQueryResult =
                    uow.Context.JobTransfers.Where(jt => jt.ElectronicComponent != null && jt.LockingplanId == lockinplanId &&
                                                         (jt.JobTransferStatusId == JobTransferStatus.Edited || jt.JobTransferStatusId == JobTransferStatus.Transferred)).
                        GroupBy(jt => new { ElectronicComponentId = jt.ElectronicComponentId, JobNumber = jt.JobNumber }).
                        Select(jtGroup => new { Id = jtGroup.Key.ElectronicComponentId, jtGroup.Key.JobNumber, Count = jtGroup.Count() });

                var resultDictionary = pendingChangesQueryResult.ToDictionary(i => i.ElectronicComponentId, i => new Tuple<int, int>(i.Count, 0));

                foreach (var jobtransfer in jobTransfersQueryResult.ToList())
                {
                    if (resultDictionary.Keys.Contains(jobtransfer.Id))
                    {
                        // Tuples are immutable, so the entry is replaced with Item2 raised by one
                        // and Item1 kept.
                        resultDictionary[jobtransfer.Id] =
                            new Tuple<int, int>(resultDictionary[jobtransfer.Id].Item1, resultDictionary[jobtransfer.Id].Item2 + 1);
                    }
                    else
                    {
                        // A component with transfers but no pending change enters with Item1 0.
                        resultDictionary.Add(jobtransfer.Id, new Tuple<int, int>(0, 1));
                    }
                }

                return resultDictionary;
            }
        }

        /// <summary>
        /// A profile grants the component when it allows it directly, or through any allowed door
        /// group that contains it, and does not list it among its denied components. A denial
        /// overrides both kinds of grant.
        /// </summary>
        public IEnumerable<AccessProfileDetailsItem> GetAuthorizedAccessProfiles(int electronicComponentId)
        {
            using (var uow = this.uowFactory.Create())
            {
                return
                    uow.Context.AccessProfiles.Where(
                        ac =>
                        (ac.AllowedComponents.Any(comp => comp.Id == electronicComponentId)
                        || ac.AllowedDoorGroups.Any(dg => dg.ElectronicComponents.Any(elComp => elComp.Id == electronicComponentId)))
                        && ac.DeniedComponents.All(comp => comp.Id != electronicComponentId))
                     .Select(ac =>
                             new AccessProfileDetailsItem
                             {
                                 Id = ac.Id,
                                 Name = ac.Name,
                                 Description = ac.Description,
                                 MediumTimeProfile = ac.MediumTimeProfile.Name,
                                 StartDate = ac.StartDate,
                                 EndDate = ac.EndDate
                             })
                     .ToList();
            }
        }
    
        /// <summary>
        /// Every entry point of the plan with its hierarchy node and the names of the property,
        /// building, floor and tenant above it.
        /// </summary>
        public IEnumerable<EntryPointGridViewQueryItem> GetAllEntryPoints(int lockingPlanId)
        {
            using (var uow = this.uowFactory.Create())
            {
                // The result is discarded. The call only loads the plan's hierarchy nodes into
                // this context, so the entry points queried next from the same context can reach
                // theirs through Hierarchy, which the name lookups below read.
                uow.Context.Hierarchies.Where(h => h.LockingplanId == lockingPlanId).ToList();
                // ToList before Select moves the projection into memory, so
                // GetHierarchyNameAtLevel runs as ordinary code instead of being translated into
                // the database query.
                return uow.Context.EntryPoints.Where(ep => ep.LockingplanId == lockingPlanId).ToList()
                    .Select(ep => new EntryPointGridViewQueryItem
                    {
                        Id = ep.Id,
                        DoorNumber = ep.DoorNumber,
                        RoomName = ep.RoomName,
                        PropertyName = ep.GetHierarchyNameAtLevel(HierarchyDepthIndex.PropertyName),
                        BuildingName = ep.GetHierarchyNameAtLevel(HierarchyDepthIndex.BuildingName),
                        FloorName = ep.GetHierarchyNameAtLevel(HierarchyDepthIndex.FloorName),
                        TenantName = ep.GetHierarchyNameAtLevel(HierarchyDepthIndex.TenantCompany),
                        Hierarchy = ep.Hierarchy,
                        ElectronicComponentId = ep.ElectronicComponentId,
                        EntryPoint = ep
                    }).ToList();
            }
        }
}
}
