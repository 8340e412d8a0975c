/*
 * Runs a local SQL backup to a given file while application exit is blocked, and reports the
 * outcome to the caller's message builder, the backup log and the system log. Progress moves to 10
 * and then 15 out of 100 before SqlBackup.DoLocalBackup takes over the same indicator. Any
 * exception is caught and reported through Message and the backup logger, not rethrown.
 * RemoveSpecialCharacters hands its input to a new SqlBackup.
 */
using System;
using System.IO;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Model.Common;
using ObroRio.EasyAccess.Common.Localization.Presentation.Restore;
using ObroRio.EasyAccess.Common.Localization.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Services.Backup;

namespace ObroRio.EasyAccess.ImportExport.Services
{
    public class BackupService : IBackupService
    {
        private readonly ILoggingManager loggingManager;
        private readonly IPreventExitService preventExitService;
        private readonly IBackupLogger backupLogger;
        public IMessageBuilder Message { get; }

        public BackupService(ILoggingManager loggingManager, IMessageBuilder messageBuilder, IBackupLogger backupLogger, IPreventExitService preventExitService)
        {
            // Only loggingManager is checked; the other dependencies are stored as given.
            if (loggingManager == null)
            {
                throw new ArgumentNullException(nameof(loggingManager));
            }

            this.loggingManager = loggingManager;
            this.Message = messageBuilder;
            this.backupLogger = backupLogger;
            this.preventExitService = preventExitService;
        }

        #region Backup related methods

        public void BackupToFile(string fullSqlBackupFilePath, IProgressIndicator progressIndicator)
        {
            // The exit block is disposed when this using ends, including after a caught failure,
            // because the try/catch sits inside it.
            using (this.preventExitService.StartBlocking())
            {
                try
                {
                    var stats = new Statistic.ExportLockingplanStatistic(LockingPlanExportOperation.IncludingPersonalData);

                    progressIndicator.SetProgress(10, 100);
                    Message.Clear();

                    var backup = new SqlBackup();

                    progressIndicator.SetProgress(15, 100);

                    // Backup with Backup-to-File-method
                    backup.DoLocalBackup(fullSqlBackupFilePath, progressIndicator);

                    // Set only once DoLocalBackup returns without throwing.
                    stats.IsSuccessfulExport = true;

                    // The statistics line names the file twice: once by its bare name and once by
                    // its full resolved path.
                    var backupStatistics = string.Format(RestoreStrings.BackupStatistics, Path.GetFileName(fullSqlBackupFilePath), Path.GetFullPath(fullSqlBackupFilePath));
                    Message.AppendLine(backupStatistics);
                    this.backupLogger.Info(backupStatistics);

                    var resultKey = stats.IsSuccessfulExport ? SystemLogMessage.BackupSuccessResult : SystemLogMessage.BackupFailedResult;
                    this.loggingManager.CreateNewSystemLog(Data.Model.Logging.LogEvent.Backup, string.Format(SystemLogMessage.BackupResult, resultKey), true);
                }
                catch (Exception exception)
                {
                    // On failure no system log entry is written, and the caller learns of it only
                    // through Message.
                    Message.AppendLine(CommonStrings.BackupNotSuccessful);
                    this.backupLogger.Error("function call BackupFile(string {0}, IProgressIndicator {1}): {2}", fullSqlBackupFilePath, progressIndicator, exception);
                }
            }
        }

        /// <summary>
        /// A new SqlBackup is created for each call, and its result is returned unchanged.
        /// </summary>
        public string RemoveSpecialCharacters(string str, bool isPathString)
        {
            SqlBackup backup = new SqlBackup();
            return backup.RemoveSpecialCharacters(str, isPathString);
        }

        #endregion
    }
}
