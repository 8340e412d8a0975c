/*
 * Code-table repository for MediumType; the base class supplies every operation, and this only
 * forwards its dependencies.
 */
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Media
{
    public class MediaTypeRepository : LocalizationKeyCodeTableRepository<Model.Media.MediumType>, IMediaTypeRepository
    {
        public MediaTypeRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
        }
    }
}
