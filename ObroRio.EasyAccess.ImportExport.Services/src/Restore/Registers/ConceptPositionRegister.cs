/*
 * Reports the restore of concept positions to the restore logger, the statistics and the message
 * report. On end it records success and failure counts under one key and appends a localized
 * success message; on failure it logs the exception and appends a localized error message.
 */
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.Common.Localization.Presentation.Restore;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Services.Statistic;

namespace ObroRio.EasyAccess.ImportExport.Services.Restore.Registers
{
    public class ConceptPositionRegister : RestoreOperationRegister
    {
        public ConceptPositionRegister(IRestoreLogger logger, IMessageBuilder report, IRestoreStatistic statistics) 
            : base(logger, report, statistics)
        {
        }

        /// <summary>
        /// The parameters are ignored; only a fixed start line is logged.
        /// </summary>
        public override void OnBegin(params object[] parameters)
        {
            RestoreLogger.Info("Positions restore started!");
        }

        public override void OnFailure(System.Exception ex)
        {
            // Placeholder {1} receives the exception, and the log gets the member name from nameof
            // rather than the TableNames value that the report gets.
            RestoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", nameof(TableNames.ConceptPosition), ex));

            AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.ConceptPosition));
        }

        public override void OnEnd(int succeedCount, int failedCount)
        {
            SetStatisticsForEntityRestored(nameof(TableNames.ConceptPosition), succeedCount);
            SetStatisticsForEntityNotRestored(nameof(TableNames.ConceptPosition), failedCount);

            AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.ConceptPosition));

            RestoreLogger.Info("Positions successfully restored!");
        }
    }
}
