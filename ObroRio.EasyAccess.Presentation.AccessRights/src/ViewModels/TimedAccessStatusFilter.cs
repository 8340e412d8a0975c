namespace ObroRio.EasyAccess.Presentation.AccessRights.ViewModels
{
    using System;
    using System.Linq;

    using ObroRio.EasyAccess.Common.Services.AccessRights;
    using ObroRio.EasyAccess.Data.Model.Calendars;
    using ObroRio.EasyAccess.Data.Model.TimeProfiles;

    using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

    /// <summary>
    /// Filter which resolved access status by given date, calendar and zones
    /// </summary>
    public class TimedAccessStatusFilter
    {
        /// <summary>
        /// Date which is used to compute time profile (calendar/timeprofiles)
        /// </summary>
        private readonly DateTime? filterDate;

        /// <summary>
        /// The calendar connected to the time profiles
        /// </summary>
        private readonly Calendar calendar;

        /// <summary>
        /// Initializes a new instance of the <see cref="TimedAccessStatusFilter"/> class.
        /// </summary>
        /// <param name="filterDate">The filter date.</param>
        /// <param name="calendar">The calendar (can be <see langword="null"/>)</param>
        public TimedAccessStatusFilter(DateTime? filterDate, Calendar calendar)
        {
            this.filterDate = filterDate;
            this.calendar = calendar;
        }

        /// <summary>
        /// Computes the access right status by the configured date and calendar based on the given <see cref="AccessInfo"/>
        /// </summary>
        /// <param name="accessInfo">The access info.</param>
        /// <returns>The status which should be used for the processing date</returns>
        public AccessRightStatus ComputeAccessRightStatus(AccessInfo accessInfo)
        {
            // Only restricted rights depend on time; every other status, and any call without a
            // filter date, passes through unchanged.
            if (accessInfo.Status != AccessRightStatus.TimeLimited || !this.filterDate.HasValue)
            {
                return accessInfo.Status;
            }

            var filter = this.filterDate.Value;

            // if no times have been configured -> always denied
            // a time without zones allows access inside its date range, otherwise its zones will be checked
            var status = AccessRightStatus.Denied;
            foreach (var restriction in accessInfo.AccessTimeRestrictions)
            {
                // Both bounds are inclusive and compared against the full date-time, so an EndDate
                // stored at midnight excludes later times on that same day.
                if (restriction.StartDate.HasValue && restriction.StartDate.Value > filter || restriction.EndDate.HasValue && restriction.EndDate.Value < filter)
                {
                    // not in the time range of the restriction, try next one:
                    if (restriction.TimeZones.Count != 0)
                    {
                        // A restriction with zones that is out of range is skipped, so a later
                        // restriction can still allow access.
                        continue;
                    }

                    // a restriction without zones outside of its time range denies access:
                    return AccessRightStatus.Denied;
                }

                // In range with no zones allows access for the whole day; any restriction matching
                // here leaves the result allowed even if others fail.
                if (restriction.TimeZones.Count == 0)
                {
                    status = AccessRightStatus.Allowed;
                }

                // When several restrictions match, once the status is allowed it is never set back
                // to denied, so the order of restrictions only matters for the early deny above.
                if (restriction.TimeZones.Any(tz => this.TimeZoneMatches(tz, filter)))
                {
                    status = AccessRightStatus.Allowed;
                }
            }

            return status;
        }

        /// <summary>
        /// Is inside time stamp
        /// </summary>
        /// <param name="range">The time range definition</param>
        /// <param name="timeOfDay">The time of day to test</param>
        /// <returns><see langword="true"/> when the timestamp is inside of the time span, otherwise <see langword="false"/></returns>
        private static bool IsInsideTime(TimeRange range, TimeSpan timeOfDay)
        {
            // Both ends are inclusive, e.g. a 08:00–17:00 range accepts exactly 17:00:00 but not
            // 17:00:01. A range whose start is after its end never matches, so it cannot span
            // midnight.
            return timeOfDay >= range.StartTime && timeOfDay <= range.EndTime;
        }

        /// <summary>
        /// Gets a value indicating whether the time zone matches the <see cref="TimeRange"/>
        /// </summary>
        /// <param name="timeZone">The time zone.</param>
        /// <param name="dateTime">The date time.</param>
        /// <returns><see langword="true"/> if one of the time ranges matches</returns>
        private bool TimeZoneMatches(TimeZone timeZone, DateTime dateTime)
        {
            // Holidays and weekdays are decided on the date alone; the time of day is checked only
            // against the three ranges.
            if (!this.IsTimeZoneEnabled(timeZone, dateTime.Date))
            {
                return false;
            }

            return IsInsideTime(timeZone.Time1, dateTime.TimeOfDay) || IsInsideTime(timeZone.Time2, dateTime.TimeOfDay) || IsInsideTime(timeZone.Time3, dateTime.TimeOfDay);
        }

        /// <summary>
        /// Determines whether the specified time zone is enabled.
        /// </summary>
        /// <param name="timeZone">The time zone.</param>
        /// <param name="dateTime">The current date time</param>
        /// <returns>
        /// <c>true</c> when enabled; otherwise, <c>false</c>.
        /// </returns>
        private bool IsTimeZoneEnabled(TimeZone timeZone, DateTime dateTime)
        {
            // State 3 disables the zone for every date, before holidays or weekdays are looked at.
            if (timeZone.TimeZoneStateId == TimeZoneState.Forbidden)
            {
                return false;
            }

            // Without a calendar or with no details, only the weekday flags apply.
            if (this.calendar?.Details != null)
            {
                // A yearly repeating entry matches by day and month only, e.g. 25 Dec of any year;
                // other entries need the exact year as well.
                var matchingHoliday = this.calendar.Details.Where(
                    detail =>
                    {
                        return
                            detail.Date.Day == dateTime.Day &&
                            detail.Date.Month == dateTime.Month &&
                            (detail.RepeatYearly || detail.Date.Year == dateTime.Year);
                    });

                // The first matching entry with type 1–4 decides alone and the weekday flags are
                // ignored; entries with other type ids are skipped, and if none qualifies the
                // weekday rule applies.
                foreach (var holiday in matchingHoliday)
                {
                    switch (holiday.HolidayTypeId)
                    {
                        case HolidayType.Holiday1:
                            return timeZone.Free1Active;
                        case HolidayType.Holiday2:
                            return timeZone.Free2Active;
                        case HolidayType.Holiday3:
                            return timeZone.Free3Active;
                        case HolidayType.Holiday4:
                            return timeZone.Free4Active;
                    }
                }
            }

            switch (dateTime.DayOfWeek)
            {
                case DayOfWeek.Sunday:
                    return timeZone.SundayActive;
                case DayOfWeek.Monday:
                    return timeZone.MondayActive;
                case DayOfWeek.Tuesday:
                    return timeZone.TuesdayActive;
                case DayOfWeek.Wednesday:
                    return timeZone.WednesdayActive;
                case DayOfWeek.Thursday:
                    return timeZone.ThursdayActive;
                case DayOfWeek.Friday:
                    return timeZone.FridayActive;
                case DayOfWeek.Saturday:
                    return timeZone.SaturdayActive;
                default:
                    return false;
            }
        }
    }
}
