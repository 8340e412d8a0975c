/*
 * Reports the VntDevice import to the import logger, to the report through AppendMessage and to
 * the statistic. Import and delete counts come in separate calls: OnDeleteComplete keeps the
 * delete counts in fields and OnEnd sends all four to SetStatisticsForEntity. Calling OnEnd before
 * OnDeleteComplete records the default 0 deletions.
 */
using System;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.Common.Localization.Presentation.Import;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Statistic;

namespace ObroRio.EasyAccess.ImportExport.Common.Registers.StandardAndFocus
{
    /// <summary>
    ///     Represents a class to define a register related to the "VntDevice" entity.
    /// </summary>
    public class VntDeviceRegister : ImportOperationRegister
    {
        /// <summary>
        /// Written by OnDeleteComplete, read by OnEnd; stays 0 when no delete step reports.
        /// </summary>
        private int deleteSucceedCount;
        private int deleteFailedCount;

        public VntDeviceRegister(IImportLogger importLogger, IMessageBuilder report,
            ILockingPlanImportStatistic statistics) :
            base(importLogger, report, statistics)
        {
        }

        public override void OnBegin(params object[] parameters)
        {
            ImportLogger.Info(string.Format(LockingplanImportString.ImportEntityStarted, "VntDevice"));
        }

        public override void OnFailure(Exception ex)
        {
            // Report and log name the entity differently: the report uses the TableNames text, the
            // log the fixed name plus the exception's ToString output.
            AppendMessage(string.Format(ImportStrings.ImportUnexpectedError, TableNames.VntDevice));
            ImportLogger.Error(string.Format(ImportStrings.ImportUnexpectedErrorLog, "VntDevice", ex));
        }

        public override void OnDeleteComplete(int succeedCount, int failedCount)
        {
            // Overwrites rather than accumulates, so two calls keep only the second result.
            deleteSucceedCount = succeedCount;
            deleteFailedCount = failedCount;
        }

        public override void OnEnd(int succeedCount, int failedCount)
        {
            AppendMessage(string.Format(ImportStrings.ImportEntitySuccessful, TableNames.VntDevice));
            ImportLogger.Info(string.Format(ImportStrings.ImportEntitySuccessful, "VntDevice"));
            // Example: OnDeleteComplete(6, 0) then OnEnd(15, 1) records 15 succeeded, 1 failed, 6
            // deleted and 0 failed deletions.
            SetStatisticsForEntity("VntDevice", succeedCount, failedCount, deleteSucceedCount, deleteFailedCount);
        }
    }
}
