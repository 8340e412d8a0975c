/*
 * Reports the progress of a calendar import step. OnBegin logs the start, and OnFailure adds an
 * unexpected-error line to the report and logs the exception. OnEnd adds a success line, logs it
 * and passes the counts to SetStatisticsForEntity. Log text uses the literal "Calendar", while
 * report lines use TableNames.Calendar.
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
    public class CalendarRegister : ImportOperationRegister
    {
        public CalendarRegister(IImportLogger importLogger, IMessageBuilder report, ILockingPlanImportStatistic statistics) : base(importLogger, report, statistics)
        {
        }

        public override void OnBegin(params object[] parameters)
        {
            ImportLogger.Info(
                string.Format(LockingplanImportString.ImportEntityStarted, "Calendar"));
        }

        public override void OnFailure(Exception ex)
        {
            AppendMessage(string.Format(ImportStrings.ImportUnexpectedError, TableNames.Calendar));
            ImportLogger.Error(string.Format(ImportStrings.ImportUnexpectedErrorLog, "Calendar", ex));
        }   

        public override void OnEnd(int succeedCount, int failedCount)
        {
            AppendMessage(string.Format(ImportStrings.ImportEntitySuccessful, TableNames.Calendar));
            ImportLogger.Info(
                string.Format(ImportStrings.ImportEntitySuccessful, "Calendar"));
            // Only the insert counts come from the caller and both deletion counts are fixed at
            // zero, so OnEnd(5, 1) records 5, 1, 0, 0.
            SetStatisticsForEntity("Calendar", succeedCount, failedCount, 0, 0);
        }
    }
}
