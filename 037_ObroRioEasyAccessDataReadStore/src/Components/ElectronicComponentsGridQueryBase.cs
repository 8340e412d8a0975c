using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Components;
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
        /// count. Item2 counts distinct job numbers among its in-progress or failed transfers, not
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
                                                 (jt.JobTransferStatusId == (int)TransferStatus.Inprogress || jt.JobTransferStatusId == (int)TransferStatus.Failed)
                                         group jt by jt.JobNumber into jtGroup
                                         select jtGroup).Count();

                return new Tuple<int, int>(unfinishedChanges > 0 ? 1 : 0, jobTransferGroups);
            }
        }

        /// <summary>
        /// Keyed by component id, covering only components with pending changes or open transfers;
        /// components with neither are absent. Item1 is 0 or 1 as in the single-component query,
        /// Item2 counts distinct job numbers. Example: a component with pending changes and two
        /// failed transfers sharing one job number yields (1, 1).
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
                          (jt.JobTransferStatusId == (int)TransferStatus.Inprogress || jt.JobTransferStatusId == (int)TransferStatus.Failed)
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
                // Only Pending and Failed transfers are taken here, unlike the counting queries,
                // which use InProgress and Failed.
                var jobTransfers = from jt in df.Context.JobTransfers
                    where jt.JobTypeId == (int) JobTypes.AwContentUpdate && jt.ElectronicComponentId == electronicComponentId &&
                          (jt.JobTransferStatusId == (int) TransferStatus.Pending ||
                           jt.JobTransferStatusId == (int) TransferStatus.Failed)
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
                        JobTransferStatusId = (int) TransferStatus.Pending,
                        JobTypeId = (int) JobTypes.AwContentUpdate,
                        TransferTime = DateTime.MinValue
                    });
                }
                return jobTransferList;
            }
        }

    }
}
