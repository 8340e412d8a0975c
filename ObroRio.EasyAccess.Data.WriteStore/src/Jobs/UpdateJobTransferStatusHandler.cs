/*
 * Handles a request that moves a batch of job transfers to a new status and records the related
 * entity changes, all in one jobs unit of work. Handle validates the status and applies it in
 * memory, then stores the transfers. It clears the ignore-mutation-number flag on the media of
 * transfers that had IgnoreJobNumber, adds the generated changes and saves once. Any exception
 * raised inside the try, including an invalid transition, becomes a CommandFailResponse instead of
 * propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
using ObroRio.EasyAccess.Data.Model.Jobs;

namespace ObroRio.EasyAccess.Data.WriteStore.Jobs
{
    public class UpdateJobTransferStatusHandler : ICommandHandler
    {
        private readonly IUnitOfWorkFactory unitOfWorkFactory;
        private readonly IJobChangeGenerator changeGenerator;

        public UpdateJobTransferStatusHandler(IUnitOfWorkFactory uowFactory, IJobChangeGenerator changeGenerator)
        {
            unitOfWorkFactory = uowFactory;
            this.changeGenerator = changeGenerator;
        }

        public IResponse Handle(IRequest request)
        {
            // The cast sits outside the try, so a request of another type throws
            // InvalidCastException to the caller instead of producing a fail response.
            var updateRequest = (UpdateJobTransferStatusRequest) request;

            try
            {
                // The unit of work is disposed when the block ends, whether or not SaveChanges was
                // reached.
                using (var unitOfWork = unitOfWorkFactory.CreateJobsUnitOfWork())
                {
                    // Transitions:
                    // * Edited -> Transferred (optional*)
                    // * Edited -> Finished
                    // * Edited -> StoredInJob
                    // * Edited -> Cancelled
                    // * Transferred -> Finished
                    // * Transferred -> StoredInJob
                    // * Transferred -> Cancelled

                    ApplyStatusUpdate(updateRequest.AffectedTransfers, updateRequest.NewTransferStatus);

                    // save affected transfers.
                    unitOfWork.UpdateJobTransferStatus(updateRequest.AffectedTransfers);

                    //modify affected job transfers
                    foreach (var jobTransfer in updateRequest.AffectedTransfers.Where(jt => jt.IgnoreJobNumber))
                    {
                        // MediumId.Value throws InvalidOperationException for a transfer with no
                        // medium, and that turns the whole request into a fail response.
                        unitOfWork.UpdateIgnoreMutationNumber(jobTransfer.MediumId.Value, false);
                    }

                    // generate changes
                    var changes = changeGenerator.GenerateChanges(updateRequest.JobModifications, updateRequest.Username,
                        updateRequest.LockingplanId, DateTime.Now);

                    // Turning off Entity Framework's automatic change detection avoids a detection
                    // pass on every Add in the loop; the added entities are still tracked as
                    // Added.
                    unitOfWork.Context.Configuration.AutoDetectChangesEnabled = false;
                    foreach (var change in changes)
                    {
                        unitOfWork.Context.EntityChanges.Add(change);
                    }

                    unitOfWork.SaveChanges(updateRequest.LockingplanId);
                }

                return new CommandSuccessResponse(updateRequest.RequestId);


            }
            catch (Exception ex)
            {
                // The fail response carries the same RequestId, so the caller can match it to its
                // request.
                return new CommandFailResponse(updateRequest.RequestId, ex);
            }
        }

        private void ApplyStatusUpdate(IEnumerable<JobTransfer> jobTransfers, int newState)
        {
            // Checks each transfer's current state, then the target state, and only then assigns
            // the new state. The first invalid transfer throws, and earlier transfers keep their
            // in-memory update.
            foreach (var jobTransfer in jobTransfers)
            {
                // Transitions are only valid when the jobTransfer is edited, transferred or waiting for release
                if (jobTransfer.JobTransferStatusId != JobTransferStatus.Edited &&
                    jobTransfer.JobTransferStatusId != JobTransferStatus.Transferred &&
                    jobTransfer.JobTransferStatusId != JobTransferStatus.WaitForRelease)
                {
                    // Any current state other than Edited, Transferred or WaitForRelease stops the
                    // whole batch, not just this transfer.
                    throw new InvalidOperationException(string.Format("Job transfer {0} has an unsupported transfer state",
                        jobTransfer.Id));
                }

                switch (newState)
                {
                    case JobTransferStatus.Finished:
                    case JobTransferStatus.StoredInJob:
                    case JobTransferStatus.Cancelled:
                    case JobTransferStatus.WaitForRelease:
                        // These targets stamp FinishedTime with local time. Example: Edited to
                        // Finished sets FinishedTime and the status, while Transferred to
                        // Transferred throws below.
                        jobTransfer.FinishedTime = DateTime.Now;
                        break;
                    case JobTransferStatus.Transferred:
                        // Transferred may only be entered from Edited; Transferred to Transferred and
                        // WaitForRelease to Transferred are rejected.
                        if (jobTransfer.JobTransferStatusId != JobTransferStatus.Edited)
                        {
                            throw new InvalidOperationException(string.Format(
                                "Unsupported job state change from {0} to {1}.",
                                jobTransfer.JobTransferStatusId, newState));
                        }
                        break;
                    // Any other target, including Edited, is rejected.
                    default:
                        throw new InvalidOperationException(string.Format("Unsupported job state change from {0} to {1}.",
                            jobTransfer.JobTransferStatusId,
                            newState));
                }

                jobTransfer.JobTransferStatusId = newState;
            }
        }
    }
}
