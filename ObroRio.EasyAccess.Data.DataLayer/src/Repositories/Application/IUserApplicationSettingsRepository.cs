/*
 * Has the same shape as the notification settings repository: one record per user id, or all
 * records as a composable query.
 */
using System.Linq;
using ObroRio.EasyAccess.Data.Model.UserPreferences;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Application
{
    public interface IUserApplicationSettingsRepository : IRepository<UserApplicationSettings, int>
    {
        UserApplicationSettings FindForUser(int userId);
        IQueryable<UserApplicationSettings> GetAllSettings();
    }
}
