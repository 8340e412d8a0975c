/*
 * Reports the medium time profile import to the import logger, to the report through AppendMessage
 * and to the statistic. It has no OnDeleteComplete override and keeps no delete counts, so OnEnd
 * always records zero deletions. A failure writes an error message to the report and the exception
 * text to the log; OnBegin ignores its parameters.
 */
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.Common.Localization.Presentation.Import;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Statistic;
using System;

namespace ObroRio.EasyAccess.ImportExport.Common.Registers
{
    /// <summary>
    ///     Represents a class to define a register related to the "MediumTimeProfile" entity.
    /// </summary>
    public class MediumTimeProfileRegister : ImportOperationRegister
    {
        public MediumTimeProfileRegister(IImportLogger importLogger, IMessageBuilder report,
            ILockingPlanImportStatistic statistics) :
            base(importLogger, report, statistics)
        {
        }

        public override void OnBegin(params object[] parameters)
        {
            ImportLogger.Info(string.Format(LockingplanImportString.ImportEntityStarted, "MediumTimeProfile"));
        }

        public override void OnFailure(Exception ex)
        {
            // The report gets the TableNames text, while the log line below gets the fixed entity
            // name.
            AppendMessage(string.Format(ImportStrings.ImportUnexpectedError, TableNames.MediumTimeProfile));
            ImportLogger.Error(string.Format(ImportStrings.ImportUnexpectedErrorLog, "MediumTimeProfile", ex));
        }

        public override void OnEnd(int succeedCount, int failedCount)
        {
            AppendMessage(string.Format(ImportStrings.ImportEntitySuccessful, TableNames.MediumTimeProfile));
            ImportLogger.Info(string.Format(ImportStrings.ImportEntitySuccessful, "MediumTimeProfile", succeedCount));
            // The two zeros stand for the delete succeeded and failed counts; for example
            // OnEnd(12, 3) records 12 succeeded, 3 failed, 0 and 0.
            SetStatisticsForEntity("MediumTimeProfile", succeedCount, failedCount, 0, 0);
        }
    }
}
