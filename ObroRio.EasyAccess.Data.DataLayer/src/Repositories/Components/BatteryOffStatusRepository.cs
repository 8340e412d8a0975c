using ObroRio.EasyAccess.Data.Model.Components;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    /// <summary>
    /// The repository for the battery off statuses.
    /// </summary>
    public class BatteryOffStatusRepository : LocalizationKeyCodeTableRepository<BatteryOffStatus>, IBatteryOffStatusRepository
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BatteryOffStatusRepository"/> class.
        /// </summary>
        /// <param name="unitOfWork">The <see cref="IUnitOfWork"/> needed for accessing a <see cref="System.Data.Entity.DbContext"/> instance.</param>
        /// <param name="logger">The <see cref="ILogger"/> needed for logging.</param>
        public BatteryOffStatusRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
        }
    }
}
