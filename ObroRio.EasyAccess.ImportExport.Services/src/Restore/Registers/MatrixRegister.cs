/*
 * Reports the restore of matrix data: it logs the start and end, records restored and not-restored
 * counts in the statistics, and appends localized success or error messages to the report.
 */
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.Common.Localization.Presentation.Restore;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Services.Statistic;

namespace ObroRio.EasyAccess.ImportExport.Services.Restore.Registers
{
    public class MatrixRegister : RestoreOperationRegister
    {
        public MatrixRegister(IRestoreLogger logger, IMessageBuilder report, IRestoreStatistic statistics)
            : base(logger, report, statistics)
        {
        }

        public override void OnBegin(params object[] parameters)
        {
            RestoreLogger.Info("Matrix data restore started!");
        }

        public override void OnFailure(System.Exception ex)
        {
            // The log uses the member name from nameof, while the report line below formats the
            // TableNames value; the exception fills placeholder {1}.
            RestoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", nameof(TableNames.Matrix), ex));

            AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.Matrix));
        }

        public override void OnEnd(int succeedCount, int failedCount)
        {
            // Both counts use the same key, so the restored and not-restored figures for matrix
            // data stay paired; the success message below is appended whatever failedCount is.
            SetStatisticsForEntityRestored(nameof(TableNames.Matrix), succeedCount);
            SetStatisticsForEntityNotRestored(nameof(TableNames.Matrix), failedCount);

            AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.Matrix));

            RestoreLogger.Info("Matrix data successfully restored!");
        }
    }
}
