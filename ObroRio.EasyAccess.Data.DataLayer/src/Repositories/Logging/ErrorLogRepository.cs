/*
 * Manages error log rows through the generic repository and adds a bulk purge that deletes old
 * rows with one SQL statement, logging rather than rethrowing any failure.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Logging
{
    using System;
    using System.Data.Entity;
    using Model.Logging;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
    using Utility.Logging;

    /// <summary>
    /// Repository for error log entries.
    /// </summary>
    public class ErrorLogRepository : Repository<ErrorLog, int>, IErrorLogRepository
    {
        #region Constructor

        public ErrorLogRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// The comparison is strictly less than, so a row stamped exactly at logDateTimeBefore is
        /// kept.
        /// </summary>
        public void DeleteByExecuteSqlCommand(DateTime logDateTimeBefore)
        {
            try
            {
                // The {0} placeholder is sent as a database parameter by Entity Framework, and the
                // delete runs directly in the database, so ErrorLog entities already loaded in
                // this context are not updated.
                Context.Database.ExecuteSqlCommand("DELETE FROM [Logging].[ErrorLog] WHERE [Logging].[ErrorLog].[TimeStamp] < {0}", logDateTimeBefore);
            }
            catch (Exception ex)
            {
                // Exceptions are swallowed after logging, so the caller cannot tell from the
                // return whether rows were removed.
                Logger.Error(ex, "Deleting log entry before {0} {1} failed", logDateTimeBefore.ToShortDateString(), logDateTimeBefore.ToShortTimeString());
            }
        }

        #endregion
    }
}
