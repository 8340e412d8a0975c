using ObroRio.EasyAccess.Data.Model.Components;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    /// <summary>
    /// The repository for the <see cref="BatteryStatus"/>.
    /// </summary>
    public class BatteryStatusRepository : LocalizationKeyCodeTableRepository<BatteryStatus>, IBatteryStatusRepository
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BatteryStatusRepository"/> class.
        /// </summary>
        /// <param name="unitOfWork">The <see cref="IUnitOfWork"/> needed for accessing a <see cref="System.Data.Entity.DbContext"/> instance.</param>
        /// <param name="logger">The <see cref="ILogger"/> needed for logging.</param>
        public BatteryStatusRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
        }
    }
}
