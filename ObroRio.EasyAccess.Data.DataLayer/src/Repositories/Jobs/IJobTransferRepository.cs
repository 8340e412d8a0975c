/*
 * Queries job transfers by target kind or locking plan, and changes them in bulk: by locking plan
 * and a cutoff DateTime, by a list of ids, or by clearing the device id for one device across an
 * array of status ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.Model.Jobs;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Jobs
{
    public interface IJobTransferRepository : IRepository<JobTransfer, int>
    {
        IQueryable<JobTransfer> GetAll();
        IQueryable<JobTransfer> GetAllForComponentJobTransfer();
        IQueryable<JobTransfer> GetAllForMediumJobTransfer();
        IQueryable<JobTransfer> GetAllForUiuJobTransfer();
        IQueryable<JobTransfer> GetAllForVntJobTransfer();
        IQueryable<JobTransfer> AllForLockingPlan(int lockingPlanId);
        IQueryable<JobTransfer> AllPlain();

        void DeleteByExecuteSqlCommand(int lockingPlanId, DateTime jobDateTimeBefore);

        void PrepareDeleteJobTransfers(IList<int> jobTransferIds);

        void BulkUpdateJobTransfersDeviceIdNull(int[] statusFilter, int deviceId);
    }
}
