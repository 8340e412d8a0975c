/*
 * Lists the holiday types assigned to one locking plan. Storage, filtering by locking plan and
 * validation all come from the generic locking-plan repository base.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.DataLayer.Extensions;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Calendars;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Calendars
{
    public class CalendarHolidayTypeRepository : RepositoryForLockingplan<CalendarHolidayType, int>, ICalendarHolidayTypeRepository
    {
        public CalendarHolidayTypeRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
        }

        public IEnumerable<CalendarHolidayType> GetAllHolidayTypesForLockingPlanWithDetails(int lockingPlanId)
        {
            // The HolidayType navigation is loaded along with each record, so callers can read its
            // details from the result.
            return AllForLockingplanIncluding(lockingPlanId, ht => ht.HolidayType);
        }
    }
}
