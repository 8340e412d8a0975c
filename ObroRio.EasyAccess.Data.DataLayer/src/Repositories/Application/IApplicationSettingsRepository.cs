/*
 * Exposes the single application settings record through GetSettings, next to the generic members.
 */
using ObroRio.EasyAccess.Data.Model.UserPreferences;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Application
{
    public interface IApplicationSettingsRepository : IRepository<ApplicationSettings, int>
    {
        ApplicationSettings GetSettings();
    }
}
