/*
 * Reports the progress of a designation import step. OnBegin logs the start, and OnFailure adds an
 * unexpected-error line to the report and logs the exception. OnEnd adds a success line, logs it
 * and passes the counts to SetStatisticsForEntity. Log text uses the literal "Designation", while
 * report lines use TableNames.Designation.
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
    public class DesignationRegister : ImportOperationRegister
    {
        public DesignationRegister(IImportLogger importLogger, IMessageBuilder report, ILockingPlanImportStatistic statistics) : base(importLogger, report, statistics)
        {
        }

        public override void OnBegin(params object[] parameters)
        {
            ImportLogger.Info(
                string.Format(LockingplanImportString.ImportEntityStarted, "Designation"));
        }

        public override void OnFailure(Exception ex)
        {
            AppendMessage(string.Format(ImportStrings.ImportUnexpectedError, TableNames.Designation));
            ImportLogger.Error(string.Format(ImportStrings.ImportUnexpectedErrorLog, "Designation", ex));
        }   

        public override void OnEnd(int succeedCount, int failedCount)
        {
            AppendMessage(string.Format(ImportStrings.ImportEntitySuccessful, TableNames.Designation));
            ImportLogger.Info(
                string.Format(ImportStrings.ImportEntitySuccessful, "Designation"));
            // Only the insert counts come from the caller and both deletion counts are fixed at
            // zero, so OnEnd(12, 3) records 12, 3, 0, 0.
            SetStatisticsForEntity("Designation", succeedCount, failedCount, 0, 0);
        }
    }
}
