/*
 * Code-table repository for MultiApplication entries; all behaviour comes from the base, and this
 * only passes its dependencies on.
 */
using ObroRio.EasyAccess.Data.Model.Media;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Media
{
    public class MultiApplicationRepository : LocalizationKeyCodeTableRepository<MultiApplication>, IMultiApplicationRepository
    {
        public MultiApplicationRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
        }
    }
}
