using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Helpers;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.ReadStore.Jobs;

namespace ObroRio.EasyAccess.Data.ReadStore.Components
{
    /// <summary>
    /// Base for component grid queries; the derived class supplies the medium lists. Each query
    /// opens and disposes its own unit of work.
    /// </summary>
    public abstract class ElectronicComponentsGridQueryBase : IElectronicComponentsGridQuery
    {
        protected readonly IUnitOfWorkFactory UowFactory;

        protected ElectronicComponentsGridQueryBase(IUnitOfWorkFactory uowFactory)
        {
            UowFactory = uowFactory;
        }

        /// <summary>
        /// Item1 is 1 when the component has any pending change and 0 otherwise, never the change
        /// count. Item2 counts distinct job numbers among its edited or transferred transfers, not
        /// the transfers themselves.
        /// </summary>
        public Tuple<int, int> GetUnfinishedJobsCount(int componentId)
        {
            using (var df = UowFactory.Create())
            {

                var unfinishedChanges = (from ec in df.Context.EntityChanges
                                         where ec.ElectronicComponentId == componentId
                                         select ec).IsPendingChange().Count();
                var jobTransferGroups = (from jt in df.Context.JobTransfers
                                         where jt.ElectronicComponentId== componentId &&
                                                 (jt.JobTransferStatusId == JobTransferStatus.Edited || jt.JobTransferStatusId == JobTransferStatus.Transferred)
                                         group jt by jt.JobNumber into jtGroup
                                         select jtGroup).Count();

                return new Tuple<int, int>(unfinishedChanges > 0 ? 1 : 0, jobTransferGroups);
            }
        }

        /// <summary>
        /// Keyed by component id, covering only components with pending changes or open transfers;
        /// components with neither are absent. Item1 is 0 or 1 as in the single-component query,
        /// Item2 counts distinct job numbers. Example: a component with pending changes and two
        /// transferred transfers sharing one job number yields (1, 1).
        /// </summary>
        public IDictionary<int?, Tuple<int,int>> GetAllUnfinishedJobsCount(int lockinplanId)
        {
            using (var df = UowFactory.Create())
            {
                var unfinishedChanges = from ec in df.Context.EntityChanges
                                        where ec.ElectronicComponentId != null && ec.LockingplanId == lockinplanId
                                        select ec;

                // Distinct with a constant Count of 1 leaves one row per component, so
                // ToDictionary sees no duplicate keys.
                var unfinishedChangesGrouped = (from i in unfinishedChanges.IsPendingChange()
                    select new {i.ElectronicComponentId, Count = 1}).Distinct();

                var jobTransferGroups = from jt in df.Context.JobTransfers
                    where jt.ElectronicComponent != null && jt.LockingplanId == lockinplanId &&
                          (jt.JobTransferStatusId == JobTransferStatus.Edited || jt.JobTransferStatusId == JobTransferStatus.Transferred)
                    group jt by new { jt.ElectronicComponentId, jt.JobNumber }
                    into jtGroup
                    select new { Id = jtGroup.Key.ElectronicComponentId, jtGroup.Key.JobNumber, Count = jtGroup.Count() };

                var unfinishedJobsResult = unfinishedChangesGrouped.ToDictionary((i) => i.ElectronicComponentId,
                    i => new Tuple<int,int>(i.Count, 0));

                // Each group is one (component, job number) pair, so every group adds 1 to Item2
                // regardless of how many transfers it holds.
                foreach (var group in jobTransferGroups.ToList())
                    if(unfinishedJobsResult.Keys.Contains(group.Id))
                        unfinishedJobsResult[group.Id] = new Tuple<int,int>(unfinishedJobsResult[group.Id].Item1, unfinishedJobsResult[group.Id].Item2 + 1);
                    else
                        unfinishedJobsResult.Add(group.Id, new Tuple<int,int>(0, 1));

                return unfinishedJobsResult;
            }
        }

        /// <summary>
        /// Every electronic component of the plan with its entry point, if it has one; the entry
        /// point's hierarchy is loaded up to the property level.
        /// </summary>
        public IEnumerable<ElectronicComponentGridRowItem> GetAllElectronicComponents(int lockingPlanId)
        {
            using (var df = UowFactory.Create())
            {
                return QueryRows(df, df.Context.ElectronicComponents.Where(ec => ec.LockingplanId == lockingPlanId));
            }
        }

        /// <summary>
        /// The grid row of one component, or null when there is no such component.
        /// </summary>
        public ElectronicComponentGridRowItem GetElectronicComponent(int electronicComponentId)
        {
            using (var df = UowFactory.Create())
            {
                return QueryRows(df, df.Context.ElectronicComponents.Where(ec => ec.Id == electronicComponentId)).FirstOrDefault();
            }
        }

        private static List<ElectronicComponentGridRowItem> QueryRows(IUnitOfWork df, IQueryable<ElectronicComponent> components)
        {
            var rows = (from ec in components
                        join ep in df.Context.EntryPoints on (int?)ec.Id equals ep.ElectronicComponentId into eps
                        from ep in eps.DefaultIfEmpty()
                        select new ElectronicComponentGridRowItem { ElectronicComponent = ec, EntryPoint = ep }).ToList();

            // Loading the plans' hierarchy nodes lets the context link each entry point to its
            // node and each node to its parent.
            var lockingPlanIds = rows.Select(r => r.ElectronicComponent.LockingplanId).Distinct().ToArray();
            df.Context.Hierarchies.Where(h => lockingPlanIds.Contains(h.LockingplanId)).ToList();
            return rows;
        }

        /// <summary>
        /// Media assigned to a component-owned access profile that allows the component.
        /// </summary>
        protected IEnumerable<ElectronicMediumDetailsItem> GetMediaOfComponentAccessProfiles(int electronicComponentId)
        {
            using (var df = UowFactory.Create())
            {
                return ToDetailsItems(df.Context.AccessProfiles
                    .Where(ap => ap.OwnerTypeId == AccessProfileOwnerType.Component && ap.AllowedComponents.Any(c => c.Id == electronicComponentId))
                    .SelectMany(ap => ap.AssignedMedia));
            }
        }

        /// <summary>
        /// Media the component denies.
        /// </summary>
        protected IEnumerable<ElectronicMediumDetailsItem> GetDeniedMedia(int electronicComponentId)
        {
            using (var df = UowFactory.Create())
            {
                return ToDetailsItems(df.Context.ElectronicComponents
                    .Where(ec => ec.Id == electronicComponentId)
                    .SelectMany(ec => ec.DeniedMedia));
            }
        }

        /// <summary>
        /// Media whose own access profile allows the component, directly or, when
        /// <paramref name="throughDoorGroups"/> is set, through one of its door groups, and does not
        /// deny it.
        /// </summary>
        protected IEnumerable<ElectronicMediumDetailsItem> GetMediaOfMediumAccessProfiles(int electronicComponentId, bool throughDoorGroups)
        {
            using (var df = UowFactory.Create())
            {
                return ToDetailsItems(df.Context.AccessProfiles
                    .Where(ap => ap.OwnerTypeId == AccessProfileOwnerType.Medium
                                 && (ap.AllowedComponents.Any(c => c.Id == electronicComponentId)
                                     || (throughDoorGroups && ap.AllowedDoorGroups.Any(dg => dg.ElectronicComponents.Any(c => c.Id == electronicComponentId))))
                                 && ap.DeniedComponents.All(c => c.Id != electronicComponentId))
                    .SelectMany(ap => ap.AssignedMedia));
            }
        }

        private static List<ElectronicMediumDetailsItem> ToDetailsItems<TMedium>(IQueryable<TMedium> media) where TMedium : ElectronicMediumBase
        {
            var items = media.Select(m => new ElectronicMediumDetailsItem
            {
                Id = m.Id,
                MediumCode = m.MediumCode,
                DesignationCode = m.Designation.Code,
                DesignationName = m.Designation.Name,
                PersonFirstName = m.Person == null ? null : m.Person.FirstName,
                PersonLastName = m.Person == null ? null : m.Person.LastName,
                PersonGroup = m.Person == null || m.Person.Group == null ? null : m.Person.Group.Name,
                ManagementStatusId = m.MediumManagementStatusId,
                DepotName = m.Depot == null ? null : m.Depot.Name,
                DepotPlace = m.DepotPlace
            }).Distinct().ToList();

            // The status text is the localized name of the status code.
            var statusNames = StaticTableHelper.GetTableIdToNameMapping(typeof(MediaManagementStatus));
            foreach (var item in items)
            {
                item.ManagementStatus = statusNames.TryGetValue(item.ManagementStatusId, out var name) ? name : null;
            }

            return items;
        }

        public abstract IEnumerable<ElectronicMediumDetailsItem> GetWhiteListedMedia(int electronicComponentId);
        public abstract IEnumerable<ElectronicMediumDetailsItem> GetBlackListedMedia(int electronicComponentId);
        public abstract IEnumerable<ElectronicMediumDetailsItem> GetAllowedMedia(int electronicComponentId);

        public IEnumerable<DoorGroup> GetDoorGroups(int electronicComponentId)
        {
            using (var df = UowFactory.Create())
            {
                return (from dg in df.Context.DoorGroups
                        where dg.ElectronicComponents.Any(ec => ec.Id == electronicComponentId)
                        select dg).ToList();
            }
        }

        public IEnumerable<JobTransfer> GetTransfersForComponent(int electronicComponentId)
        {
            using (var df = UowFactory.Create())
            {
                // Only Edited and Transferred transfers are taken here, as in the counting
                // queries.
                var jobTransfers = from jt in df.Context.JobTransfers
                    where jt.JobTypeId == JobType.ElectronicComponent && jt.ElectronicComponentId == electronicComponentId &&
                          (jt.JobTransferStatusId == JobTransferStatus.Edited ||
                           jt.JobTransferStatusId == JobTransferStatus.Transferred)
                    select new {Transfer = jt, jt.Changes}; // select changes explicitly which can be loaded from cache, safes one subquery for entity framework

                var changes = from ec in df.Context.EntityChanges
                    where ec.ElectronicComponentId == electronicComponentId
                    select ec;

                jobTransfers.ToList()
                    .ForEach(jt => jt.Transfer.Changes = jt.Changes); // use changes already selected directly in the jobtransfer query

                // This runs the query again, so the transfers returned may be different instances
                // from those that received Changes above.
                var jobTransferList = jobTransfers.Select(jt => jt.Transfer).ToList();

                var changeList = changes.IsPendingChange().ToList();
                // Pending changes not yet in a transfer are wrapped in one extra unsaved transfer
                // so callers see them alongside the real ones.
                if (changeList.Count > 0)
                {
                    var propMaxJobTransfer = 0;
                    if(jobTransfers.Any())
                        propMaxJobTransfer = jobTransferList.Max(jt => jt.Id);
                    // The extra transfer takes an id one above the highest listed id, or 1 when
                    // there is none, so it does not clash with ids in this list. Example: ids 4
                    // and 9 give 10.
                    propMaxJobTransfer++;
                    jobTransferList.Add(new JobTransfer
                    {
                        Id = propMaxJobTransfer,
                        Changes = changeList,
                        JobTransferStatusId = JobTransferStatus.Pending,
                        JobTypeId = JobType.ElectronicComponent,
                        TransferTime = DateTime.MinValue
                    });
                }
                return jobTransferList;
            }
        }

    }
}
