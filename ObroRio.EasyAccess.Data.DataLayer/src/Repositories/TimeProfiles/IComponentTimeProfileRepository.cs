/*
 * Adds, to the locking-plan repository for component time profiles, a per-plan query that includes
 * details.
 */
using System.Linq;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles
{
    public interface IComponentTimeProfileRepository : IRepositoryForLockingplan<ComponentTimeProfile, int>
    {
        IQueryable<ComponentTimeProfile> GetAllForLockingPlanWithDetails(int lockingPlanId);
    }
}
