/*
 * Code-table repository for media functional statuses; LocalizationKeyCodeTableRepository supplies
 * all behaviour, and this class only forwards the unit of work and logger to it.
 */
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Localization;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Media;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Media
{
    public class MediaFunctionalStatusRepository : LocalizationKeyCodeTableRepository<FunctionalStatus>, IMediaFunctionalStatusRepository
    {
        public MediaFunctionalStatusRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
        }
    }
}
