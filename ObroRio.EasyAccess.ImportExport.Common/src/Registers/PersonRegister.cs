/*
 * Reports the person import to the import logger, to the report through AppendMessage and to the
 * statistic under the name "Person". No delete counts are kept, so OnEnd always passes zero for
 * both delete values. OnBegin only logs a start line and ignores its parameters.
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
    /// <summary>
    ///     Represents a class to define a register related to the "Person" entity.
    /// </summary>
    public class PersonRegister : ImportOperationRegister
    {
        public PersonRegister(IImportLogger importLogger, IMessageBuilder report,
            ILockingPlanImportStatistic statistics) :
            base(importLogger, report, statistics)
        {
        }

        public override void OnBegin(params object[] parameters)
        {
            ImportLogger.Info(string.Format(LockingplanImportString.ImportEntityStarted, "Person"));
        }

        public override void OnFailure(Exception ex)
        {
            AppendMessage(string.Format(ImportStrings.ImportUnexpectedError, TableNames.Person));
            // The exception is passed as a format argument, so its ToString text, including the
            // stack trace, lands in the log.
            ImportLogger.Error(string.Format(ImportStrings.ImportUnexpectedErrorLog, "Person", ex));
        }

        public override void OnEnd(int succeedCount, int failedCount)
        {
            AppendMessage(string.Format(ImportStrings.ImportEntitySuccessful, TableNames.Person));
            ImportLogger.Info(string.Format(ImportStrings.ImportEntitySuccessful, "Person"));
            // Example: OnEnd(8, 1) records 8 succeeded, 1 failed and no deletions.
            SetStatisticsForEntity("Person", succeedCount, failedCount, 0, 0);
        }
    }
}
