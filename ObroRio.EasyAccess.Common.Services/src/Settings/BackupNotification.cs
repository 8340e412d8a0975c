/*
 * Carries the backup reminder settings: the day threshold, whether reminders are on, and the last
 * backup time.
 */
using System;

namespace ObroRio.EasyAccess.Common.Services.Settings
{
    public class BackupNotification
    {
        public int NumberOfDays { get; set; }

        public bool IsEnabled { get; set; }

        public DateTime LastBackupDateTime { get; set; }
    }
}
