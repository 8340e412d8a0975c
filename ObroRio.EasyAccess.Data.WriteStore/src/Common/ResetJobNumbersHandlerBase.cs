/*
 * Deletes job transfers of one lockingplan and resets a mutation number within one save, and
 * leaves the choice of what to delete and reset to subclasses. It loads the candidate transfers,
 * lets GetJobsToDelete pick among them, removes the picked ones, then calls ResetMutationNumber on
 * the same unit of work before SaveChanges commits both.
 */
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Jobs;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObroRio.EasyAccess.Data.WriteStore.Common
{
    public abstract class ResetJobNumbersHandlerBase : ICommandHandler
    {
        private readonly IUnitOfWorkFactory unitOfWorkFactory;
        protected abstract IEnumerable<JobTransfer> GetJobsToDelete(ResetJobNumbersRequest command, IEnumerable<JobTransfer> jobTransfers);

        protected abstract void ResetMutationNumber(ResetJobNumbersRequest command, IUnitOfWork uow);

        protected ResetJobNumbersHandlerBase(IUnitOfWorkFactory uowFactory)
        {
            unitOfWorkFactory = uowFactory;
        }

        public IResponse Handle(IRequest request)
        {
            // The cast sits outside the try so that command stays in scope for the catch. A
            // request of another type therefore throws to the caller instead of returning a fail
            // response.
            var command = (ResetJobNumbersRequest)request;
            try
            {
                using (var uow = unitOfWorkFactory.Create())
                {
                    uow.Context.Configuration.AutoDetectChangesEnabled = false;

                    // Only edited, transferred or failed (stored) jobs qualify; any other status is
                    // never deleted here.
                    var jobTransfers = uow.Context.JobTransfers.Where(job => job.LockingplanId == command.LockingplanId && (job.JobTransferStatusId == JobTransferStatus.Edited || job.JobTransferStatusId == JobTransferStatus.Transferred || job.JobTransferStatusId == JobTransferStatus.StoredInJob));

                    // ToList runs the query once. Subclasses receive the loaded list, and the
                    // removals do not happen while the query is still being read.
                    foreach (var job in GetJobsToDelete(command, jobTransfers.ToList()))
                    {
                        uow.Context.JobTransfers.Remove(job);
                    }

                    ResetMutationNumber(command, uow);

                    uow.SaveChanges();
                }
                return new CommandSuccessResponse(command.RequestId);
            }
            catch (Exception exc)
            {
                return new CommandFailResponse(command.RequestId, exc);
            }
        }
    }
}
