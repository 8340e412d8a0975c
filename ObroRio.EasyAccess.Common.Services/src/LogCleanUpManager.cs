/*
 * Deletes error-log and log-entry records older than a retention period read from application
 * settings. CleanUpLogs reads the settings first, returns early when retention is off or not
 * positive, then gives both repositories the same cutoff date.
 */
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Application;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Logging;
using System;

namespace ObroRio.EasyAccess.Common.Services
{
    public class LogCleanUpManager : ILogCleanUpManager
    {
        private readonly IApplicationSettingsRepository applicationSettingsRepository;
        private readonly IErrorLogRepository errorLogRepository;
        private readonly ILogEntryRepository logEntryRepository;

        public LogCleanUpManager(IApplicationSettingsRepository applicationSettingsRepository, IErrorLogRepository errorLogRepository, ILogEntryRepository logEntryRepository)
        {
            this.applicationSettingsRepository = applicationSettingsRepository;
            this.errorLogRepository = errorLogRepository;
            this.logEntryRepository = logEntryRepository;
        }

        public void CleanUpLogs()
        {
            var settings = applicationSettingsRepository.GetSettings();

            // A zero or negative retention counts as off, since it would otherwise give a cutoff
            // of now or later.
            if (!settings.LogsConservationTimeEnabled || settings.LogsConservationTime <= 0)
                return;
            
            // Local-time cutoff; for example, a retention of 30 at noon gives noon 30 days
            // earlier.
            var date = DateTime.Now.AddDays(-settings.LogsConservationTime);

            // Both deletes receive one computed date, so the two logs are trimmed at the same
            // point.
            errorLogRepository.DeleteByExecuteSqlCommand(date);
            logEntryRepository.DeleteByExecuteSqlCommand(date);

        }
    }
}
