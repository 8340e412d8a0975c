using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.WriteStore.Common;

namespace ObroRio.EasyAccess.Data.WriteStore.Components
{
    /// <summary>
    /// Drops the open jobs of the listed components and starts their job numbers over: the next job
    /// of each is transferred with the job number ignored.
    /// </summary>
    public class ResetComponentJobNumbersHandler : ResetJobNumbersHandlerBase
    {
        public ResetComponentJobNumbersHandler(IUnitOfWorkFactory uowFactory) : base(uowFactory)
        {
        }

        protected override IEnumerable<JobTransfer> GetJobsToDelete(ResetJobNumbersRequest command, IEnumerable<JobTransfer> jobTransfers)
        {
            return jobTransfers.Where(job => job.ElectronicComponentId.HasValue && command.AffectedEntities.Contains(job.ElectronicComponentId.Value)).ToList();
        }

        protected override void ResetMutationNumber(ResetJobNumbersRequest command, IUnitOfWork uow)
        {
            foreach (var component in uow.Context.ElectronicComponents.Where(c => command.AffectedEntities.Contains(c.Id)).ToList())
            {
                component.MutationNumber = 0;
                component.IgnoreMutationNumber = true;
                uow.SetEntityPropertyModified(component, c => c.MutationNumber);
                uow.SetEntityPropertyModified(component, c => c.IgnoreMutationNumber);
            }
        }
    }
}
