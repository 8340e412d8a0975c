/*
 * Reports the restore of Uiu devices through the shared register base. It logs a start line when
 * the restore begins; at the end it sends the restored and failed counts to the statistics and a
 * success message to the report.
 */
using System;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.Common.Localization.Presentation.Restore;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Services.Statistic;

namespace ObroRio.EasyAccess.ImportExport.Services.Restore.Registers.StandardAndFocus
{
    public class UiuDeviceRegister : RestoreOperationRegister
    {
        public UiuDeviceRegister(IRestoreLogger logger, IMessageBuilder report, IRestoreStatistic statistics)
            : base(logger, report, statistics)
        {
        }

        /// <summary>
        /// The parameters are not used.
        /// </summary>
        public override void OnBegin(params object[] parameters)
        {
            RestoreLogger.Info("Uiu devices restore started!");
        }

        public override void OnFailure(Exception ex)
        {
            // Appending "Error: {1}" puts the exception's string form, which includes its message,
            // after the localized error text.
            RestoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", nameof(TableNames.UiuDevice), ex));

            AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.UiuDevice));
        }

        public override void OnEnd(int succeedCount, int failedCount)
        {
            // For example, 40 restored and 2 failed records reach the statistics as 40 and 2 under
            // the key UiuDevice, which nameof yields.
            SetStatisticsForEntityRestored(nameof(TableNames.UiuDevice), succeedCount);
            SetStatisticsForEntityNotRestored(nameof(TableNames.UiuDevice), failedCount);

            AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.UiuDevice));

            RestoreLogger.Info("Uiu devices successfully restored!");
        }
    }
}
