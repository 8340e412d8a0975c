/*
 * Manages log entry rows through the generic repository and adds a bulk purge that removes entries
 * older than a given time with a single SQL delete, logging any failure instead of throwing it.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Logging
{
    using System;
    using System.Data.Entity;
    using Model.Logging;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
    using Utility.Logging;

    /// <summary>
    /// Repository for log entries.
    /// </summary>
    public class LogEntryRepository : Repository<LogEntry, int>, ILogEntryRepository
    {
        #region Constructor

        public LogEntryRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only delegates to the base implementation, so new entries are created exactly as the
        /// generic repository creates them.
        /// </summary>
        public override LogEntry CreateNew()
        {
            return base.CreateNew();
        }

        /// <summary>
        /// Rows with a TimeStamp equal to logDateTimeBefore are kept because the comparison is
        /// strictly less than.
        /// </summary>
        public void DeleteByExecuteSqlCommand(DateTime logDateTimeBefore)
        {
            try
            {
                // Runs outside the change tracker: the date goes in as a parameter, and LogEntry
                // objects already loaded in this context stay in memory after their rows are
                // deleted.
                Context.Database.ExecuteSqlCommand("DELETE FROM [Logging].[LogEntry] WHERE [Logging].[LogEntry].[TimeStamp] < {0}", logDateTimeBefore);
            }
            catch (Exception ex)
            {
                // The failure is only logged with the cutoff date and time; no exception reaches
                // the caller.
                Logger.Error(ex, "Deleting log entry before {0} {1} failed", logDateTimeBefore.ToShortDateString(), logDateTimeBefore.ToShortTimeString());
            }
        }

        #endregion
    }
}
