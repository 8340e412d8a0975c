/*
 * Repository for ElmDevice rows keyed by int; it adds nothing to the locking-plan base repository
 * it inherits.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Devices
{
    using ObroRio.EasyAccess.Data.Model.Devices;
    using Utility.Logging;

    public class ElmDeviceRepository : RepositoryForLockingplan<ElmDevice, int>, IElmDeviceRepository
    {
        public ElmDeviceRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
        }
    }
}
