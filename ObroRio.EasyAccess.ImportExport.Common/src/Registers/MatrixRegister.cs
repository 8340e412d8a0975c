/*
 * Reports the progress of a matrix import step. OnBegin logs the start, and OnFailure adds an
 * unexpected-error line to the report and logs the exception. OnEnd adds a success line, logs it
 * and passes the counts to SetStatisticsForEntity. Log text uses the literal "Matrix", while
 * report lines use TableNames.Matrix.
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
    public class MatrixRegister : ImportOperationRegister
    {
        public MatrixRegister(IImportLogger importLogger, IMessageBuilder report, ILockingPlanImportStatistic statistics) : base(importLogger, report, statistics)
        {
        }

        public override void OnBegin(params object[] parameters)
        {
            ImportLogger.Info(
                string.Format(LockingplanImportString.ImportEntityStarted, "Matrix"));
        }

        public override void OnFailure(Exception ex)
        {
            AppendMessage(string.Format(ImportStrings.ImportUnexpectedError, TableNames.Matrix));
            ImportLogger.Error(string.Format(ImportStrings.ImportUnexpectedErrorLog, "Matrix", ex));
        }

        public override void OnEnd(int succeedCount, int failedCount)
        {
            AppendMessage(string.Format(ImportStrings.ImportEntitySuccessful, TableNames.Matrix));
            ImportLogger.Info(
                string.Format(ImportStrings.ImportEntitySuccessful, "Matrix"));
            // Only the insert counts come from the caller and both deletion counts are fixed at
            // zero, so OnEnd(7, 2) records 7, 2, 0, 0.
            SetStatisticsForEntity("Matrix", succeedCount, failedCount, 0, 0);
        }
    }
}
