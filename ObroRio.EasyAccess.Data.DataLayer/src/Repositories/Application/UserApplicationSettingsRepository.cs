/*
 * Gives access to UserApplicationSettings rows, either the one row for a user or all rows as a
 * query.
 */
using System.Linq;
using ObroRio.EasyAccess.Data.Model.UserPreferences;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Application
{
    public class UserApplicationSettingsRepository : Repository<UserApplicationSettings, int>, IUserApplicationSettingsRepository
    {
        public UserApplicationSettingsRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
        }

        public UserApplicationSettings FindForUser(int userId)
        {
            // Returns null when the user has no settings row; nothing is created here.
            return All.FirstOrDefault(s => s.UserId == userId);
        }

        public IQueryable<UserApplicationSettings> GetAllSettings()
        {
            return All;
        }
    }
}
