/*
 * Reads, deletes and bulk-updates JobTransfer rows. The query methods wrap the base AllIncluding
 * with different eager-load sets; AllForLockingPlan filters the fullest set by locking plan, while
 * AllPlain returns the base All with no includes. Rows are deleted in three ways: Delete by id
 * through the change tracker, immediate raw SQL in DeleteByExecuteSqlCommand, and DELETE commands
 * queued on the unit of work in batches of 256 ids. BulkUpdateJobTransfersDeviceIdNull changes
 * matching rows directly in the database through Z.EntityFramework.Extensions.
 */
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Jobs;
using System;
using System.Data.SqlClient;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using Utility.Logging;
using System.Collections.Generic;
using Z.EntityFramework.Extensions;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Jobs
{
    public class JobTransferRepository : Repository<JobTransfer, int>, IJobTransferRepository
    {
        /// <summary>
        /// Kept so PrepareDeleteJobTransfers can queue SQL commands on the same unit of work that
        /// was given to the base.
        /// </summary>
        private IUnitOfWork unitOfWork;

        public JobTransferRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
            this.unitOfWork = unitOfWork;
        }

        public override ValidationResult<JobTransfer> CanDelete(JobTransfer entity)
        {
            return base.CanDelete(entity);
        }

        public override void Delete(int id)
        {
            JobTransfer jobTransfer = GetDataSet().Find(id);
            if (jobTransfer != null)
            {
                GetDataSet().Remove(jobTransfer);
            }
        }

        /// <summary>
        /// Loads every navigation, including Changes and the medium's article. AllForLockingPlan
        /// filters this set, so all of these are joined for it too.
        /// </summary>
        public IQueryable<JobTransfer> GetAll()
        {
            return AllIncluding(
                jt => jt.ElectronicComponent,
                jt => jt.Medium,
                jt => jt.Medium.Article,
                jt => jt.Device,
                jt => jt.ElmDevice,
                jt => jt.MutationMedium,
                jt => jt.UiuDevice,
                jt => jt.VntDevice,
                jt => jt.Changes
                );
        }

        public IQueryable<JobTransfer> GetAllForComponentJobTransfer()
        {
            return AllIncluding(
                jt => jt.ElectronicComponent,
                jt => jt.Device,
                jt => jt.MutationMedium,
                jt => jt.Changes
                );
        }

        public IQueryable<JobTransfer> GetAllForMediumJobTransfer()
        {
            return AllIncluding(
                jt => jt.Medium,
                jt => jt.Medium.Article,
                jt => jt.Device,
                jt => jt.ElmDevice,
                jt => jt.VntDevice,
                jt => jt.Changes
                );
        }

        public IQueryable<JobTransfer> GetAllForUiuJobTransfer()
        {
            return AllIncluding(
                jt => jt.UiuDevice,
                jt => jt.Changes
                );
        }

        public IQueryable<JobTransfer> GetAllForVntJobTransfer()
        {
            return AllIncluding(
                jt => jt.VntDevice,
                jt => jt.Medium,
                jt => jt.Changes
                );
        }

        public IQueryable<JobTransfer> AllForLockingPlan(int lockingPlanId)
        {
            return GetAll().Where(jt => jt.LockingplanId == lockingPlanId);
        }

        public IQueryable<JobTransfer> AllPlain()
        {
            return All;
        }

        /// <summary>
        /// Deletes the entity changes linked to old jobs before the jobs themselves. The first
        /// statement finds those changes by joining JobTransfer through Changes_JobTransfers, so
        /// running it after the second would find no rows for the deleted jobs. The two status
        /// filters differ: (5, 6) for changes and (4, 5, 6, 7) for jobs. ExecuteSqlCommand sends
        /// {0} and {1} as SQL parameters.
        /// </summary>
        public void DeleteByExecuteSqlCommand(int lockingPlanId, DateTime jobDateTimeBefore)
        {
            try
            {
                Context.Database.ExecuteSqlCommand(
                    "DELETE FROM Jobs.EntityChange WHERE Jobs.EntityChange.Id IN (SELECT kvp.EntityChangeId FROM Jobs.JobTransfer AS Job INNER JOIN Jobs.Changes_JobTransfers AS kvp ON Job.Id = kvp.JobTransferId WHERE Job.JobTransferStatusId IN (5, 6) AND Job.LockingplanId = {0} AND Job.FinishedTime < {1})",
                    lockingPlanId,
                    jobDateTimeBefore);

                Context.Database.ExecuteSqlCommand("delete from [Jobs].[JobTransfer] where [Jobs].[JobTransfer].[LockingplanId] = {0} AND [Jobs].[JobTransfer].[JobTransferStatusId] IN (4, 5, 6, 7) AND [Jobs].[JobTransfer].[FinishedTime] < {1}", 
                    lockingPlanId, 
                    jobDateTimeBefore);
            }
            catch (Exception e)
            {
                // Any failure is logged and swallowed, so callers get no exception and cannot tell
                // whether either statement ran.
                Logger.Error(e, "Deleting job before {0} {1} failed", jobDateTimeBefore.ToShortDateString(), jobDateTimeBefore.ToShortTimeString());
            }
        }

        public override ValidationResult<JobTransfer> ValidateProperty(JobTransfer entity, Expression<Func<JobTransfer, object>> propertyDescriptor)
        {
            return base.ValidateProperty(entity, propertyDescriptor);
        }

        public override ValidationResult<JobTransfer> Validate(JobTransfer entity)
        {
            return base.Validate(entity);
        }

        /// <summary>
        /// Uses the same batching as PrepareDeleteEntityChanges, with 256 ids per DELETE command.
        /// For example, 300 ids give batches of 256 and 44, and an empty list queues nothing.
        /// </summary>
        public void PrepareDeleteJobTransfers(IList<int> jobTransferIds)
        {
            for (int i = 0; i < jobTransferIds.Count; i += 256)
            {
                int count = i + 256 < jobTransferIds.Count ? 256 : jobTransferIds.Count - i;
                unitOfWork.AddSqlCommand(new SqlCommand($"DELETE FROM [Jobs].[JobTransfer] WHERE [Jobs].[JobTransfer].[Id] IN ({string.Join(",", jobTransferIds.Skip(i).Take(count))})"));
            }
        }

        /// <summary>
        /// UpdateFromQuery runs one set-based UPDATE in the database without loading entities or
        /// going through the change tracker. An empty statusFilter matches no rows.
        /// </summary>
        public void BulkUpdateJobTransfersDeviceIdNull(int[] statusFilter, int deviceId)
        {
            Context.JobTransfers
                    .Where(jt => jt.DeviceId == deviceId && statusFilter.Contains(jt.JobTransferStatusId))
                    .UpdateFromQuery(x => new JobTransfer { DeviceId = null });
        }
    }
}
