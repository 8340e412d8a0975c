/*
 * Reports the restore of Vnt devices to the logger, the statistics and the message report, with
 * one hook each for start, failure and end.
 */
using System;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.Common.Localization.Presentation.Restore;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Services.Statistic;

namespace ObroRio.EasyAccess.ImportExport.Services.Restore.Registers.StandardAndFocus
{
    public class VntDeviceRegister : RestoreOperationRegister
    {
        public VntDeviceRegister(IRestoreLogger logger, IMessageBuilder report, IRestoreStatistic statistics)
            : base(logger, report, statistics)
        {
        }

        public override void OnBegin(params object[] parameters)
        {
            RestoreLogger.Info("Vnt devices restore started!");
        }

        /// <summary>
        /// The logged text and the report text differ: only the log carries the exception, and it
        /// names the table by its nameof member name.
        /// </summary>
        public override void OnFailure(Exception ex)
        {
            RestoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", nameof(TableNames.VntDevice), ex));

            AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.VntDevice));
        }

        public override void OnEnd(int succeedCount, int failedCount)
        {
            // Counts are stored under the key VntDevice from nameof; with 0 succeeded and 5
            // failed, both calls still run and the success message is still appended.
            SetStatisticsForEntityRestored(nameof(TableNames.VntDevice), succeedCount);
            SetStatisticsForEntityNotRestored(nameof(TableNames.VntDevice), failedCount);

            AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.VntDevice));

            RestoreLogger.Info("Vnt devices successfully restored!");
        }
    }
}
