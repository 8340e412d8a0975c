/*
 * Offers two calendar queries per locking plan, named for also loading either the locking plan or
 * the assigned components.
 */
using System.Linq;
using ObroRio.EasyAccess.Data.Model.Calendars;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Calendars
{
    public interface ICalendarRepository : IRepositoryForLockingplan<Calendar, int>
    {
        IQueryable<Calendar> GetAllForLockingPlanWithDetailsAndLockingPlan(int lockingPlanId);
        IQueryable<Calendar> GetAllForLockingPlanWithDetailsAndAssignedComponents(int lockingPlanId);
    }
}
