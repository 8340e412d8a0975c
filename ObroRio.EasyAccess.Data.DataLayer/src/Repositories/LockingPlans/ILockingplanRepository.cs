/*
 * Reads locking plans: one with details, id-to-name maps for all plans or for one user's plans,
 * the plans available to a user, and a plan's state.
 */
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.Model.LockingPlans;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.LockingPlans
{
    public interface ILockingplanRepository : IRepository<Lockingplan, int>
    {
        Lockingplan GetLockingplanWithDetails(int lockingplanId);
        IDictionary<int, string> GetIdsAndNames();
        IDictionary<int, string> GetAvaliableLockingplanIdsAndNamesForUser(int userId);
        IEnumerable<Lockingplan> GetAvailableLockingPlansForUser(int userId);

        /// <summary>
        /// asNoTracking defaults to false, so a call with no argument compiles as
        /// GetAllLockingPlans(false).
        /// </summary>
        IQueryable<Lockingplan> GetAllLockingPlans(bool asNoTracking = false);

        LockingPlanState GetLockingPlanState(int lockingPlanId);
    }
}
