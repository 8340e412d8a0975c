/*
 * Reports the progress of an entry point import step. OnBegin logs the start, and OnFailure adds
 * an unexpected-error line to the report and logs the exception. OnEnd adds a success line, logs
 * it and passes the counts to SetStatisticsForEntity. Log text uses the literal "EntryPoint",
 * while report lines use TableNames.EntryPoint.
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
    public class EntryPointRegister : ImportOperationRegister
    {
        public EntryPointRegister(IImportLogger importLogger, IMessageBuilder report, ILockingPlanImportStatistic statistics) : base(importLogger, report, statistics)
        {
        }

        public override void OnBegin(params object[] parameters)
        {
            ImportLogger.Info(
                string.Format(LockingplanImportString.ImportEntityStarted, "EntryPoint"));
        }

        public override void OnFailure(Exception ex)
        {
            AppendMessage(string.Format(ImportStrings.ImportUnexpectedError, TableNames.EntryPoint));
            ImportLogger.Error(string.Format(ImportStrings.ImportUnexpectedErrorLog, "EntryPoint", ex));
        }   

        public override void OnEnd(int succeedCount, int failedCount)
        {
            AppendMessage(string.Format(ImportStrings.ImportEntitySuccessful, TableNames.EntryPoint));
            ImportLogger.Info(
                string.Format(ImportStrings.ImportEntitySuccessful, "EntryPoint"));
            // Only the insert counts come from the caller and both deletion counts are fixed at
            // zero, so OnEnd(6, 1) records 6, 1, 0, 0.
            SetStatisticsForEntity("EntryPoint", succeedCount, failedCount, 0, 0);
        }
    }
}
