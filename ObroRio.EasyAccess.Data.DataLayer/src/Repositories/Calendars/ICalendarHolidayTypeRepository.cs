/*
 * Returns a locking plan's holiday types with details typed as IEnumerable, so any further LINQ on
 * the result runs in memory.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.Model.Calendars;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Calendars
{
    public interface ICalendarHolidayTypeRepository : IRepositoryForLockingplan<CalendarHolidayType, int>
    {
        IEnumerable<CalendarHolidayType> GetAllHolidayTypesForLockingPlanWithDetails(int lockingPlanId);
    }
}
