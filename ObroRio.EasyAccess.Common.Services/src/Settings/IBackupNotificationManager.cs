namespace ObroRio.EasyAccess.Common.Services.Settings
{
    /// <summary>
    /// Backup reminder logic. IsBackupToOld compares DaysSinceLastBackup with the maximum number of
    /// days in the settings and returns false when the feature is disabled. For example, a limit of
    /// 7 and 8 days since the last backup gives true. Call UpdateLastBackupTime after each backup,
    /// or the reminder keeps firing.
    /// </summary>
    public interface IBackupNotificationManager
    {
        /// <summary>
        /// Updates last backup timestamp with current timestam.
        /// </summary>
        void UpdateLastBackupTime();

        /// <summary>
        /// Calculates if number of days since last backup exceeds number of max acceptable days.
        /// </summary>
        /// <returns>True if days since last backup exceeds number of max acceptable days, otherwise false.</returns>
        /// <remarks>If this feature is disable method will return false.</remarks>
        bool IsBackupToOld();

        /// <summary>
        /// Saves new or updates existing backup notification settings.
        /// </summary>
        /// <param name="backupNotification">The NotificationOption option.</param>
        void SaveBackupNotificationSettings(BackupNotification backupNotification);

        /// <summary>
        /// Reads back notification settings.
        /// </summary>
        /// <returns>Backup notification settings.</returns>
        BackupNotification LoadBackupNotification();

        /// <summary>
        /// Calculates number of days since last backup.
        /// </summary>
        /// <returns>Number of days since last backup.</returns>
        int DaysSinceLastBackup();
    }
}
