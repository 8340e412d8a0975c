/*
 * Adds to the base unit of work updates of job transfer status and of a medium's
 * ignore-mutation-number flag.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.Model.Jobs;

namespace ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Jobs
{
    public interface IJobsUnitOfWork : IUnitOfWork
    {
        void UpdateJobTransferStatus(IEnumerable<JobTransfer> jobTransfers);

        void UpdateIgnoreMutationNumber(int mediumId, bool newValue);
    }
}
