/*
 * Logs the RightList import only through the import logger: start on begin, the exception on
 * failure and success on end. Nothing goes to the report and no statistic is set, so OnEnd ignores
 * both counts it receives. OnBegin ignores its parameters.
 */
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Localization.Presentation.Import;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Statistic;
using System;

namespace ObroRio.EasyAccess.ImportExport.Common.Registers.StandardAndFocus
{
    public class RightListRegister : ImportOperationRegister
    {
        public RightListRegister(IImportLogger importLogger, IMessageBuilder report,
            ILockingPlanImportStatistic statistics) :
            base(importLogger, report, statistics)
        {
        }

        public override void OnBegin(params object[] parameters)
        {
            ImportLogger.Info(string.Format(LockingplanImportString.ImportEntityStarted, "RightList"));
        }

        public override void OnFailure(Exception ex)
        {
            // The exception is a format argument; its ToString output, with message and stack
            // trace, becomes part of the error line.
            ImportLogger.Error(string.Format(ImportStrings.ImportUnexpectedErrorLog, "RightList", ex));
        }

        public override void OnEnd(int succeedCount, int failedCount)
        {
            ImportLogger.Info(string.Format(ImportStrings.ImportEntitySuccessful, "RightList"));
        }
    }
}
