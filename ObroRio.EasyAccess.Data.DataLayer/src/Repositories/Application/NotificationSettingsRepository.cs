/*
 * Looks up SettingsNotification rows, either the one row for a given user or all rows as a query.
 */
using System.Linq;
using ObroRio.EasyAccess.Data.Model.UserPreferences;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Application
{
    public class NotificationSettingsRepository : Repository<SettingsNotification, int>, ISettingsNotificationRepository
    {
        public NotificationSettingsRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
        }

        public SettingsNotification FindForUser(int userId)
        {
            // Returns null when the user has no row; unlike the layout repositories, no default is
            // built.
            return All.FirstOrDefault(s => s.UserId == userId);
        }

        public IQueryable<SettingsNotification> GetAllSettings()
        {
            return All;
        }
    }
}
