using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.WriteStore.Common;

namespace ObroRio.EasyAccess.Data.WriteStore.Media
{
    /// <summary>
    /// Drops the open jobs of the listed media and starts their job numbers over: the next job of
    /// each is transferred with the job number ignored.
    /// </summary>
    public class ResetMediaJobNumbersHandler : ResetJobNumbersHandlerBase
    {
        public ResetMediaJobNumbersHandler(IUnitOfWorkFactory uowFactory) : base(uowFactory)
        {
        }

        protected override IEnumerable<JobTransfer> GetJobsToDelete(ResetJobNumbersRequest command, IEnumerable<JobTransfer> jobTransfers)
        {
            return jobTransfers.Where(job => job.MediumId.HasValue && command.AffectedEntities.Contains(job.MediumId.Value)).ToList();
        }

        protected override void ResetMutationNumber(ResetJobNumbersRequest command, IUnitOfWork uow)
        {
            foreach (var medium in uow.Context.ElectronicMedia.Where(m => command.AffectedEntities.Contains(m.Id)).ToList())
            {
                medium.MutationNumber = 0;
                medium.IgnoreMutationNumber = true;
                uow.SetEntityPropertyModified(medium, m => m.MutationNumber);
                uow.SetEntityPropertyModified(medium, m => m.IgnoreMutationNumber);
            }
        }
    }
}
