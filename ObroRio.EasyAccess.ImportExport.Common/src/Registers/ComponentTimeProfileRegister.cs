/*
 * Reports the progress of a component time profile import step. OnBegin logs the start, and
 * OnFailure adds an unexpected-error line to the report and logs the exception. OnEnd adds a
 * success line, logs it and passes the counts to SetStatisticsForEntity. Log text uses the literal
 * "ComponentTimeProfile", while report lines use the TableNames value.
 */
using System;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.Common.Localization.Presentation.Import;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Statistic;

namespace ObroRio.EasyAccess.ImportExport.Common.Registers
{
    public class ComponentTimeProfileRegister : ImportOperationRegister
    {
        public ComponentTimeProfileRegister(IImportLogger importLogger, IMessageBuilder report, ILockingPlanImportStatistic statistics) : base(importLogger, report, statistics)
        {
        }

        public override void OnBegin(params object[] parameters)
        {
            ImportLogger.Info(
                string.Format(LockingplanImportString.ImportEntityStarted, "ComponentTimeProfile"));
        }
        
        public override void OnFailure(Exception ex)
        {
            AppendMessage(string.Format(ImportStrings.ImportUnexpectedError, TableNames.ComponentTimeProfile));
            ImportLogger.Error(string.Format(ImportStrings.ImportUnexpectedErrorLog, "ComponentTimeProfile", ex));
        }   

        public override void OnEnd(int succeedCount, int failedCount)
        {
            AppendMessage(string.Format(ImportStrings.ImportEntitySuccessful, TableNames.ComponentTimeProfile));
            ImportLogger.Info(
                string.Format(ImportStrings.ImportEntitySuccessful, "ComponentTimeProfile", succeedCount));
            // Deletion counts are fixed at zero, so OnEnd(8, 0) records 8, 0, 0, 0.
            SetStatisticsForEntity("ComponentTimeProfile", succeedCount, failedCount, 0, 0);
        }
    }
}
