/*
 * Extends the generic repository contract with two IQueryable queries over calendar details.
 */
using ObroRio.EasyAccess.Data.Model.Calendars;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Calendars
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;

    /// <summary>
    /// The members callers use of <see cref="CalendarDetailRepository"/>.
    /// </summary>
    public interface ICalendarDetailRepository : IRepository<CalendarDetail, int>
    {
        /// <summary>
        /// Deferred, so callers can add filters before it runs.
        /// </summary>
        IQueryable<CalendarDetail> All { get; }

        /// <summary>
        /// Callers pass zero or more property expressions through params.
        /// </summary>
        IQueryable<CalendarDetail> AllIncluding(params Expression<Func<CalendarDetail, object>>[] includeProperties);
    }
}
