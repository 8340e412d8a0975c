/*
 * Plain repository for CalendarDetail rows keyed by int, using only the inherited base repository
 * behaviour.
 */
using ObroRio.EasyAccess.Data.Model.Calendars;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Calendars
{
    public class CalendarDetailRepository : Repository<CalendarDetail, int>, ICalendarDetailRepository
    {
        public CalendarDetailRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
        }
    }
}
