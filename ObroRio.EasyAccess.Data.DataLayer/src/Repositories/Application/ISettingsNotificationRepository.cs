/*
 * Finds the notification settings of one user, or returns all of them as a query for more
 * filtering.
 */
using System.Linq;
using ObroRio.EasyAccess.Data.Model.UserPreferences;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Application
{
    public interface ISettingsNotificationRepository : IRepository<SettingsNotification, int>
    {
        SettingsNotification FindForUser(int userId);
        IQueryable<SettingsNotification> GetAllSettings();
    }
}
