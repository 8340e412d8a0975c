/*
 * Stores and evaluates the backup reminder held in the application settings. The enabled flag has
 * no field of its own and is folded into the sign of the stored day count. Saving negates the days
 * when the reminder is disabled, and loading splits them back into days and flag. The age checks
 * load that pair and compare it with the current local time.
 */
using System;
using System.Data.SqlTypes;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Application;
using ObroRio.EasyAccess.Data.Model.UserPreferences;
using Utility.Logging;

namespace ObroRio.EasyAccess.Common.Services.Settings
{
    public class BackupNotificationManager : IBackupNotificationManager
    {
        private readonly IApplicationSettingsRepository applicationSettingsRepository;
        private readonly IUnitOfWork unitOfWork;

        public BackupNotificationManager(IApplicationSettingsRepository applicationSettingsRepository, IUnitOfWork unitOfWork)
        {
            this.applicationSettingsRepository = applicationSettingsRepository;
            this.unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Leaves committing to a later SaveChanges on the unit of work, unlike
        /// SaveBackupNotificationSettings.
        /// </summary>
        public void UpdateLastBackupTime()
        {
            ApplicationSettings settings = applicationSettingsRepository.GetSettings();
            settings.LastBackupDateTime = DateTime.Now;
            applicationSettingsRepository.InsertOrUpdate(settings);
        }

        public bool IsBackupToOld()
        {
            BackupNotification backupNotification = LoadBackupNotification();

            if (!backupNotification.IsEnabled)
            {
                return false;
            }

            // Compares whole spans, so with 7 days a backup 7 days and 1 hour old counts as too
            // old, while one exactly 7 days old does not.
            return DateTime.Now - backupNotification.LastBackupDateTime >
                   TimeSpan.FromDays(backupNotification.NumberOfDays);
        }

        public void SaveBackupNotificationSettings(BackupNotification backupNotification)
        {
            // Raises dates below the SQL datetime range, such as default(DateTime), to
            // SqlDateTime.MinValue so the value can be stored.
            if (backupNotification.LastBackupDateTime < SqlDateTime.MinValue.Value)
            {
                backupNotification.LastBackupDateTime = SqlDateTime.MinValue.Value;
            }

            ApplicationSettings settings = applicationSettingsRepository.GetSettings();

            settings.LastBackupDateTime = backupNotification.LastBackupDateTime;
            settings.NumberOfDays = backupNotification.NumberOfDays;

            if (!backupNotification.IsEnabled)
            {
                // A negative count marks the reminder as disabled, so 14 days disabled is stored
                // as -14. A count of 0 stays 0 and loads back as disabled with 7 days.
                settings.NumberOfDays = -1 * settings.NumberOfDays;
            }

            applicationSettingsRepository.InsertOrUpdate(settings);
            unitOfWork.SaveChanges();
        }

        public BackupNotification LoadBackupNotification()
        {
            ApplicationSettings settings = applicationSettingsRepository.GetSettings();
            BackupNotification backupNotification = new BackupNotification { LastBackupDateTime = settings.LastBackupDateTime };

            if (settings.NumberOfDays == 0)
            {
                backupNotification.NumberOfDays = 7;
                backupNotification.IsEnabled = false;
            }
            else if (settings.NumberOfDays < 0)
            {
                backupNotification.NumberOfDays = -1 * settings.NumberOfDays;
                backupNotification.IsEnabled = false;
            }
            else
            {
                backupNotification.NumberOfDays = settings.NumberOfDays;
                backupNotification.IsEnabled = true;
            }

            return backupNotification;
        }

        public int DaysSinceLastBackup()
        {
            BackupNotification backupNotification = LoadBackupNotification();

            if (!backupNotification.IsEnabled)
            {
                return 0;
            }

            // TimeSpan.Days truncates, so 2 days and 23 hours gives 2. When reminders are off the
            // method returns 0 whatever the real age.
            return (DateTime.Now - backupNotification.LastBackupDateTime).Days;
        }
    }
}
