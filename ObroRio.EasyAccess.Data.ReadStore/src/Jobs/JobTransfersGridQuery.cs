/*
 * Builds one flat list of job transfers for a locking plan, covering four target kinds: media,
 * electronic components, VNT devices and UIU devices. For each kind, pending transfers are built
 * by grouping pending entity changes per target id, and stored transfers are read from the
 * JobTransfers set, narrowed by status when asked. The status filter decides which of the two
 * sources runs: an empty filter runs both, Pending turns on the grouped changes, and any other
 * status turns on the stored query limited to those statuses. Each query opens and disposes its
 * own unit of work from the injected factory, and component transfers also get an entry point from
 * a dictionary loaded once per call.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Autofac;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Common;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Jobs;

namespace ObroRio.EasyAccess.Data.ReadStore.Jobs
{
    /// <inheritdoc/>
    public class JobTransfersGridQuery : IJobTransfersGridQuery
    {
        #region Private fields
        /// <summary>
        /// Used to open a short-lived unit of work for each query; no unit of work is kept between
        /// calls.
        /// </summary>
        private readonly IUnitOfWorkFactory uowFactory;
        #endregion

        #region Constructor
        /// <summary>
        /// Default contructor.
        /// </summary>
        /// <param name="uowFactory">UnitOfWork factory</param>
        public JobTransfersGridQuery(IUnitOfWorkFactory uowFactory)
        {
            this.uowFactory = uowFactory;
        }
        #endregion

        /// <inheritdoc/>
        public IEnumerable<Transfer> GetJobTransfers(
            int lockingPlanId,
            int[] jobTransferStatusFilter)
        {
            var jobTransfers = new List<Transfer>();

            // Results are appended in the order media, component, VNT, UIU, with no deduplication
            // or sorting across the four kinds.
            jobTransfers.AddRange(GetMediaJobTransfers(lockingPlanId, jobTransferStatusFilter));
            jobTransfers.AddRange(GetComponentJobTransfers(lockingPlanId, jobTransferStatusFilter));
            jobTransfers.AddRange(GetVntJobTransfers(lockingPlanId, jobTransferStatusFilter));
            jobTransfers.AddRange(GetUiuJobTransfers(lockingPlanId, jobTransferStatusFilter));

            return jobTransfers;
        }

        private IEnumerable<Transfer> GetMediaJobTransfers(
            int lockingPlanId,
            int[] jobTransferStatusFilter)
        {
            var jobTransfers = new List<Transfer>();

            // Example: a filter of {Pending, 3} runs both branches, with the stored query limited
            // to status 3. A filter of {Pending} runs only this branch, because the remaining
            // filter is empty and the original length is 1. An empty filter runs both branches,
            // and the stored query is not limited by status.
            if (jobTransferStatusFilter.Contains(JobTransferStatus.Pending) || 
                jobTransferStatusFilter.Length == 0)
            {
                var tempJobTransfers = MediaPendingJobTransfers(lockingPlanId);
                jobTransfers.AddRange(tempJobTransfers);
            }

            // Removing Pending leaves only the statuses that stored transfers can match; Except
            // also drops duplicate ids.
            var jobTransferFilter = jobTransferStatusFilter.Except(new int[] { JobTransferStatus.Pending }).ToArray();
            if (jobTransferFilter.Any() || 
                jobTransferStatusFilter.Length == 0)
            {
                var tempJobTransfers = MediaJobTransfers(lockingPlanId, jobTransferFilter);
                jobTransfers.AddRange(tempJobTransfers);
            }

            return jobTransfers;
        }

        private IEnumerable<Transfer> GetComponentJobTransfers(
            int lockingPlanId,
            int[] jobTransferStatusFilter)
        {
            var jobTransfers = new List<Transfer>();

            Dictionary<int, EntryPoint> entryPointsForId;

            using (var uow = this.uowFactory.Create())
            {
                // Loaded once and shared by both component branches. Include fetches the hierarchy
                // chain up to three parents in the same query, before the unit of work is
                // disposed. ToDictionary throws if two entry points in the plan carry the same
                // ElectronicComponentId.
                entryPointsForId = uow.Context.EntryPoints
                    .Include(e => e.Hierarchy.Parent.Parent.Parent)
                    .Where(e => e.LockingplanId == lockingPlanId && e.ElectronicComponentId != null)
                    .ToDictionary(e => e.ElectronicComponentId.Value, e => e);
            }

            // Uses the same branch rule as the media case: an empty filter or one containing
            // Pending includes grouped pending changes.
            if (jobTransferStatusFilter.Length == 0 ||
                jobTransferStatusFilter.Contains(JobTransferStatus.Pending))
            {
                var tempJobTransfers = ComponentPendingJobTransfers(
                    lockingPlanId,
                    entryPointsForId);

                jobTransfers.AddRange(tempJobTransfers);
            }

            var jobTransferFilter = jobTransferStatusFilter.Except(new int[] { JobTransferStatus.Pending }).ToArray();
            if (jobTransferFilter.Any() ||
                jobTransferStatusFilter.Length == 0)
            {
                var tempJobTransfers = ComponentJobTransfers(
                    lockingPlanId,
                    entryPointsForId,
                    jobTransferFilter);

                jobTransfers.AddRange(tempJobTransfers);
            }

            return jobTransfers;
        }

        private IEnumerable<Transfer> GetVntJobTransfers(
            int lockingPlanId,
            int[] jobTransferStatusFilter)
        {
            var jobTransfers = new List<Transfer>();

            if (jobTransferStatusFilter.Length == 0 ||
                jobTransferStatusFilter.Contains(JobTransferStatus.Pending))
            {
                var tempJobTransfers = VntPendingJobTransfers(lockingPlanId);
                jobTransfers.AddRange(tempJobTransfers);
            }

            var jobTransferFilter = jobTransferStatusFilter.Except(new int[] { JobTransferStatus.Pending }).ToArray();
            if (jobTransferFilter.Any() ||
                jobTransferStatusFilter.Length == 0)
            {
                var tempJobTransfers = VntJobTransfers(lockingPlanId, jobTransferFilter);
                jobTransfers.AddRange(tempJobTransfers);
            }

            return jobTransfers;
        }

        private IEnumerable<Transfer> GetUiuJobTransfers(
            int lockingPlanId,
            int[] jobTransferStatusFilter)
        {
            var jobTransfers = new List<Transfer>();

            if (jobTransferStatusFilter.Length == 0 ||
                jobTransferStatusFilter.Contains(JobTransferStatus.Pending))
            {
                var tempJobTransfers = UiuPendingJobTransfers(lockingPlanId);
                jobTransfers.AddRange(tempJobTransfers);
            }

            var jobTransferFilter = jobTransferStatusFilter.Except(new int[] { JobTransferStatus.Pending }).ToArray();
            if (jobTransferFilter.Any() ||
                jobTransferStatusFilter.Length == 0)
            {
                var tempJobTransfers = UiuJobTransfers(lockingPlanId, jobTransferFilter);
                jobTransfers.AddRange(tempJobTransfers);
            }

            return jobTransfers;
        }

        #region Browse media
        private IEnumerable<Transfer> MediaPendingJobTransfers(int lockingPlanId)
        {
            using (var uow = this.uowFactory.Create())
            {
                // The rows are materialised before GroupBy, so grouping runs in memory. Example:
                // three pending changes for medium 7 and one for medium 9 give two Transfer
                // objects. The final ToList forces every Transfer to be built while the unit of
                // work passed to it is still open.
                return Filters.IsPendingChange(
                        uow.Context.EntityChanges
                        .AsNoTracking()
                        .Where(ec => ec.LockingplanId == lockingPlanId && ec.MediumId != null))
                    .ToList()
                    .GroupBy(ec => ec.MediumId.Value)// group per media
                    .Select(pc => new Transfer(uow, pc, lockingPlanId, JobTransferType.Medium))
                    .ToList();
            }
        }

        private IEnumerable<Transfer> MediaJobTransfers(
            int lockingPlanId,
            int[] jobTransferStatusFilter)
        {
            using (var uow = this.uowFactory.Create())
            {
                var query =
                    uow.Context.JobTransfers
                    .AsNoTracking()
                    .Where(j => j.LockingplanId == lockingPlanId && j.MediumId != null);

                // Reached with an empty array only when the caller's filter was empty, so no
                // status restriction is applied.
                if (jobTransferStatusFilter.Any())
                {
                    query = query.Where(jt => jobTransferStatusFilter.Contains(jt.JobTransferStatusId));
                }

                // Select is lazy, so the second ToList is needed to construct the transfers before
                // the using block disposes the unit of work they receive.
                return query.ToList().Select(mjt => new Transfer(uow, mjt, JobTransferType.Medium)).ToList();
            }
        }
        #endregion Browse media

        #region Browse components
        private IEnumerable<Transfer> ComponentPendingJobTransfers(
            int lockingPlanId,
            Dictionary<int, EntryPoint> entryPoints)
        {
            using (var uow = this.uowFactory.Create())
            {
                // Groups pending changes per ElectronicComponentId into one Transfer each. ToArray
                // runs the lambda, including the entry point lookup, while the unit of work is
                // still alive.
                return Filters.IsPendingChange(
                        uow.Context.EntityChanges
                        .AsNoTracking()
                        .Where(e => e.LockingplanId == lockingPlanId && e.ElectronicComponentId != null))
                    .ToList()
                    .GroupBy(e => e.ElectronicComponentId.Value)
                    .Select(pc =>
                    {
                        var pendingTransfer = 
                            new Transfer(
                                uow,
                                pc, 
                                lockingPlanId,
                                JobTransferType.Component);

                        // Attaches the matching entry point from the shared dictionary, if there
                        // is one.
                        SetEntryPointToTransfer(pendingTransfer, entryPoints);

                        return pendingTransfer;
                    })
                    .ToArray();
            }
        }

        private IEnumerable<Transfer> ComponentJobTransfers(
            int lockingPlanId,
            Dictionary<int, EntryPoint> entryPoints,
            int[] jobTransferStatusFilter)
        {
            using (var uow = this.uowFactory.Create())
            {
                var query =
                    uow.Context.JobTransfers
                    .AsNoTracking()
                    .Where(j => j.LockingplanId == lockingPlanId && j.ElectronicComponentId != null);

                if (jobTransferStatusFilter.Any())
                {
                    query = query.Where(jt => jobTransferStatusFilter.Contains(jt.JobTransferStatusId));
                }

                return query.ToList()
                    .Select(cjt =>
                    {
                        var transfer = new Transfer(uow, cjt, JobTransferType.Component);
                        // Stored component transfers get the same entry point lookup as the
                        // pending ones, so both show hierarchy data the same way.
                        SetEntryPointToTransfer(transfer, entryPoints);

                        return transfer;
                    }).ToArray();
            }
        }
        #endregion Browse components
                            
        #region Browse VNTs
        private IEnumerable<Transfer> VntPendingJobTransfers(int lockingPlanId)
        {
            using (var uow = this.uowFactory.Create())
            {
                // Changes that also carry a MediumId are excluded here because the media query
                // already picks them up, so they are not listed twice.
                return Filters.IsPendingChange(
                        uow.Context.EntityChanges
                        .AsNoTracking()
                        .Where(e => e.LockingplanId == lockingPlanId && e.VntDeviceId != null && e.MediumId == null))
                    .ToList()
                    .GroupBy(e => e.VntDeviceId.Value)
                    .Select(pc => new Transfer(uow, pc, lockingPlanId, JobTransferType.Vnt))
                    .ToArray();
            }
        }

        private IEnumerable<Transfer> VntJobTransfers(
            int lockingPlanId, 
            int[] jobTransferStatusFilter)
        {
            using (var uow = this.uowFactory.Create())
            {
                var query =
                    uow.Context.JobTransfers
                    .AsNoTracking()
                    .Where(j => j.LockingplanId == lockingPlanId && j.VntDeviceId != null && j.MediumId == null);

                if (jobTransferStatusFilter.Any())
                {
                    query = query.Where(jt => jobTransferStatusFilter.Contains(jt.JobTransferStatusId));
                }

                return query.ToList()
                    .Select(pc => new Transfer(uow, pc, JobTransferType.Vnt))
                    .ToArray();
            }
        }
        #endregion Browse VNTs

        #region Browse UIUs
        private IEnumerable<Transfer> UiuPendingJobTransfers(int lockingPlanId)
        {
            using (var uow = this.uowFactory.Create())
            {
                // Changes that also carry an ElectronicComponentId are excluded because the
                // component query already covers them.
                return Filters.IsPendingChange(
                        uow.Context.EntityChanges
                        .AsNoTracking()
                        .Where(e => e.LockingplanId == lockingPlanId && e.UiuDeviceId != null && e.ElectronicComponentId == null))
                    .ToList()
                    .GroupBy(e => e.UiuDeviceId.Value)
                    .Select(pc => new Transfer(uow, pc, lockingPlanId, JobTransferType.Uiu))
                    .ToArray();
            }
        }

        private IEnumerable<Transfer> UiuJobTransfers(
            int lockingPlanId,
            int[] jobTransferStatusFilter)
        {
            using (var uow = this.uowFactory.Create())
            {
                var query =
                    uow.Context.JobTransfers
                    .AsNoTracking()
                    .Where(j => j.LockingplanId == lockingPlanId && j.UiuDeviceId != null && j.ElectronicComponentId == null);

                if (jobTransferStatusFilter.Any())
                {
                    query = query.Where(jt => jobTransferStatusFilter.Contains(jt.JobTransferStatusId));
                }

                return query.ToList()
                    .Select(ujt => new Transfer(uow, ujt, JobTransferType.Uiu))
                    .ToArray();
            }
        }
        #endregion Browse UIUs

        /// <summary>
        /// Does nothing when the transfer has no component id or no entry point is found for it, so
        /// such transfers keep no entry point.
        /// </summary>
        private void SetEntryPointToTransfer(
            Transfer transfer, 
            Dictionary<int, EntryPoint> entryPoints)
        {
            if (transfer.ElectronicComponentId.HasValue)
            {
                if (entryPoints.ContainsKey(transfer.ElectronicComponentId.Value))
                {
                    transfer.SetEntryPoint(entryPoints[transfer.ElectronicComponentId.Value]);
                }
            }
        }
    }
}
