/*
 * Code table repository for JobType values; it adds nothing to the
 * LocalizationKeyCodeTableRepository base it inherits.
 */
using ObroRio.EasyAccess.Data.Model.Jobs;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Jobs
{
    public class JobTypeRepository : LocalizationKeyCodeTableRepository<JobType>, IJobTypeRepository
    {
        public JobTypeRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
        }
    }
}
