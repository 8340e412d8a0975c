/*
 * Base operation register for restore jobs that reports through a restore logger, a message
 * builder and a restore statistic. The lifecycle hooks do nothing here and are virtual so
 * subclasses can add behaviour, while the protected helpers let them write to the report and to
 * the statistics. A full job is not supported: requesting one throws.
 */
using System;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Services.Statistic;

namespace ObroRio.EasyAccess.ImportExport.Services.Restore.Registers
{
    /// <summary>
    /// All three dependencies are required; the constructor rejects null for each.
    /// </summary>
    public class RestoreOperationRegister : IOperationRegister
    {
        private readonly IMessageBuilder report;
        private readonly IRestoreStatistic statistics;

        #region Protected Properties

        /// <summary>
        /// Exposed to subclasses so they log to the same restore logger the warnings and traces go
        /// to.
        /// </summary>
        protected readonly IRestoreLogger RestoreLogger;

        #endregion

        #region Constructor

        public RestoreOperationRegister(IRestoreLogger logger, IMessageBuilder report, IRestoreStatistic statistics)
        {
            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            if (report == null)
            {
                throw new ArgumentNullException("report");
            }

            if (statistics == null)
            {
                throw new ArgumentNullException("statistics");
            }

            RestoreLogger = logger;
            this.report = report;
            this.statistics = statistics;
        }

        #endregion

        #region Operations Register

        /// <summary>
        /// Empty by default; derived registers override the hooks they need.
        /// </summary>
        public virtual void OnBegin(params object[] parameters)
        {
        }

        public void SetFullJobRequired()
        {
            // Throws NotSupportedException whenever called, so callers must not ask a restore for
            // a full job.
            throw new NotSupportedException("Restore doesn't support full job requirement.");
        }

        public virtual void OnSuccess()
        {
        }

        /// <summary>
        /// Not virtual, so delete completion counts are ignored by every restore register.
        /// </summary>
        public void OnDeleteComplete(int succeedCount, int failedCount)
        {
        }

        public virtual void OnFailure(Exception ex)
        {
        }

        public virtual void OnEnd(int succeedCount, int failedCount)
        {
        }

        public virtual void Warn(string msg, params object[] parameters)
        {
            // Warnings are written at Info level of the restore logger, not at a separate warning
            // level.
            RestoreLogger.Info(msg, parameters);
        }
         
        public void Trace(string msg, params object[] parameters)
        {
            RestoreLogger.Trace(msg, parameters);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds one line to the shared report that the caller later reads.
        /// </summary>
        protected void AppendMessage(string message)
        {
            this.report.AppendLine(message);
        }

        /// <summary>
        /// Records how many entities of one kind were restored; any exception from the statistic is
        /// logged as an error and swallowed so a statistics failure does not stop the restore.
        /// </summary>
        protected void SetStatisticsForEntityRestored(string entityName, int counter)
        {
            try
            {
                this.statistics.SetRestoredCount(entityName, counter);
            }
            catch (Exception ex)
            {
                RestoreLogger.Error(ex, "SetStatisticsForEntityRestored error.");
            }
        }

        /// <summary>
        /// Same as the restored counter but for entities that could not be restored, with the same
        /// swallow-and-log handling.
        /// </summary>
        protected void SetStatisticsForEntityNotRestored(string entityName, int counter)
        {
            try
            {
                this.statistics.SetNotRestoredCount(entityName, counter);
            }
            catch (Exception ex)
            {
                RestoreLogger.Error(ex, "SetStatisticsForEntityNotRestored error.");
            }
        }

        #endregion
    }
}
