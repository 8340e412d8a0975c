/*
 * Exposes log events through the localization-key code table base repository, with no extra
 * members beyond wiring the unit of work and logger.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Logging
{
    using System.Data.Entity;
    using Model.Logging;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
    using Utility.Logging;

    /// <summary>
    /// Repository for log events.
    /// </summary>
    public class LogEventRepository : LocalizationKeyCodeTableRepository<LogEvent>, ILogEventRepository
    {
        #region Constructor

        /// <summary>
        /// Hands the unit of work and logger to the base class, which supplies all of this
        /// repository's behaviour.
        /// </summary>
        public LogEventRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
        }

        #endregion
    }
}
