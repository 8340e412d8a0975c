/*
 * Code table repository for JobTransferStatus values, with all behaviour inherited from
 * LocalizationKeyCodeTableRepository.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Jobs
{
    using ObroRio.EasyAccess.Data.Model.Jobs;
    using Utility.Logging;

    public class JobTransferStatusRepository : LocalizationKeyCodeTableRepository<JobTransferStatus>, IJobTransferStatusRepository
    {
        public JobTransferStatusRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
        }
    }
}
