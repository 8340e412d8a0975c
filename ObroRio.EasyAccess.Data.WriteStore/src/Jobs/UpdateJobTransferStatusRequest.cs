/*
 * Carries the input for the transfer-status handler: the locking plan, the user, the transfers to
 * update, the new status code and the job modifications from which the entity changes are
 * generated.
 */
using System;
using System.Collections.Generic;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model.Jobs;

namespace ObroRio.EasyAccess.Data.WriteStore.Jobs
{
    public class UpdateJobTransferStatusRequest : IRequest
    {
        public UpdateJobTransferStatusRequest(int lockingplanId, string username,
            IEnumerable<JobTransfer> transfers, int newTransferStatus, IEnumerable<IJobModification> modifications)
        {
            // Each request gets a new id, and the handler echoes it in its success or fail
            // response.
            RequestId = Guid.NewGuid();
            LockingplanId = lockingplanId;
            Username = username;
            AffectedTransfers = transfers;
            NewTransferStatus = newTransferStatus;
            JobModifications = modifications;
        }

        #region Implementation of IRequest

        public Guid RequestId { get; private set; }
        /// <summary>
        /// The internal setters let code in this assembly change the plan and the user after
        /// construction.
        /// </summary>
        public int LockingplanId { get; internal set; }

        #endregion

        public IEnumerable<JobTransfer> AffectedTransfers { get; private set; }
        public IEnumerable<IJobModification> JobModifications { get; private set; }
        public int NewTransferStatus { get; private set; }
        public string Username { get; internal set; }
    }
}
