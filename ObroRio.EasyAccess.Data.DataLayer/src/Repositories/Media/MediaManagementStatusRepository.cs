/*
 * Code-table repository for MediaManagementStatus; the base class provides all behaviour, and this
 * only passes dependencies through.
 */
using ObroRio.EasyAccess.Data.Model.Media;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Media
{
    public class MediaManagementStatusRepository : LocalizationKeyCodeTableRepository<MediaManagementStatus>, IMediaManagementStatusRepository
    {
        public MediaManagementStatusRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
        }
    }
}
