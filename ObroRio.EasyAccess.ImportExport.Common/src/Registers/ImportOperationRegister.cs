/*
 * Checks its three collaborators for null when constructed and keeps them for the instance's
 * lifetime. Trace and Warn go to the logger, and SetFullJobRequired sets a flag on the statistics
 * object. The lifecycle hooks are empty virtual methods that subclasses can override, using
 * AppendMessage to add report lines and SetStatisticsForEntity to record counts for each entity.
 */
using System;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Statistic;

namespace ObroRio.EasyAccess.ImportExport.Common.Registers
{
    public class ImportOperationRegister : IOperationRegister
    {
        /// <summary>
        /// Protected, so subclasses can log directly; they reach report and statistics only through
        /// the helper methods.
        /// </summary>
        protected readonly IImportLogger ImportLogger;
        private readonly IMessageBuilder report;
        private readonly ILockingPlanImportStatistic statistics;

        public ImportOperationRegister(
            IImportLogger importLogger,
            IMessageBuilder report,
            ILockingPlanImportStatistic statistics)
        {
            if (importLogger == null) {
                throw new ArgumentNullException("importLogger");
            }

            if (report == null) {
                throw new ArgumentNullException("report");
            }

            if (statistics == null) {
                throw new ArgumentNullException("statistics");
            }

            ImportLogger = importLogger;
            this.report = report;
            this.statistics = statistics;
        }
        
        public virtual void OnBegin(params object[] parameters)
        {
            
        }

        public void SetFullJobRequired()
        {
            // The flag is only ever set to true here; nothing in this class clears it.
            statistics.RequiresFullJob = true;
        }


        public virtual void OnSuccess()
        {
        }

        public virtual void OnDeleteComplete(int succeedCount, int failedCount)
        {
        }

        public virtual void OnFailure(Exception ex)
        {
        }
        
        public virtual void OnEnd(int succeedCount, int failedCount)
        {
        }
        
        public virtual void Trace(string msg, params object[] parameters)
        {
            ImportLogger.Trace(msg, parameters);
        }

        public virtual void Warn(string msg, params object[] parameters)
        {
            // Warnings are written at the logger's Info level.
            ImportLogger.Info(msg, parameters);
        }

        protected void AppendMessage(string message)
        {
            report.AppendLine(message);
        }

        /// <summary>
        /// The delete counts default to zero, so import-only callers may omit them; for example,
        /// ("X", 5, 1) records 5 succeeded, 1 failed and 0 deletes of each kind.
        /// </summary>
        protected void SetStatisticsForEntity(string entityName,
            int succeedCount,
            int failedCount,
            int succeedDeleteCount = 0,
            int failedDeleteCount = 0)
        {
            try
            {
                statistics.SetCounts(entityName, succeedCount, failedCount, succeedDeleteCount, failedDeleteCount);
            }
            catch (Exception ex)
            {
                // Any exception from SetCounts is logged and swallowed, so a statistics error does
                // not propagate to the caller.
                ImportLogger.Error(ex, "SetStatisticsForEntityImported error.");
            }
        }
    }
}
