/*
 * Code table repository for ElmStatus values; all of its behaviour comes from the
 * LocalizationKeyCodeTableRepository base.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Devices
{
    using ObroRio.EasyAccess.Data.Model.Devices;
    using Utility.Logging;

    public class ElmStatusRepository : LocalizationKeyCodeTableRepository<ElmStatus>, IElmStatusRepository
    {
        public ElmStatusRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
        }
    }
}
