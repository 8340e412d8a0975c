/*
 * Reads the application-wide settings row, or builds a default settings object when the table is
 * empty. The default is only returned to the caller and is not inserted here.
 */
using System.Data.SqlTypes;
using System.Linq;
using ObroRio.EasyAccess.Data.Model.UserPreferences;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Application
{
    public class ApplicationSettingsRepository : Repository<ApplicationSettings, int>, IApplicationSettingsRepository
    {
        public ApplicationSettingsRepository(IUnitOfWork unitOfWork, ILogger logger) 
            : base(unitOfWork, logger)
        {
        }

        public ApplicationSettings GetSettings()
        {
            // Only the first row is used, and no ordering is applied, so extra rows are ignored.
            var applicationSettings = this.All.FirstOrDefault();
            if (applicationSettings == null)
            {
                applicationSettings = new ApplicationSettings();
                applicationSettings.NumberOfDays = -7;
                // Uses the earliest value a SQL datetime column accepts, because DateTime.MinValue
                // falls outside that range.
                applicationSettings.LastBackupDateTime = SqlDateTime.MinValue.Value;
                applicationSettings.LogsConservationTime = 90;
            }

            return applicationSettings;
        }
    }
}
