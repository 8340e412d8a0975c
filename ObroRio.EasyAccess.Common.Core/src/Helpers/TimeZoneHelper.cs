namespace ObroRio.EasyAccess.Common.Core.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Resources;
    using ObroRio.EasyAccess.Data.Model.TimeProfiles;
    using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

    /// <summary>
    /// Reads and writes the eleven day flags of a <see cref="TimeZone"/> by <see cref="Day"/> and
    /// derives its state from them.
    /// </summary>
    public static class TimeZoneHelper
    {
        private static readonly Day[] AllDays =
        {
            Day.Monday, Day.Tuesday, Day.Wednesday, Day.Thursday, Day.Friday, Day.Saturday, Day.Sunday,
            Day.Free1, Day.Free2, Day.Free3, Day.Free4
        };

        /// <summary>
        /// Monday to Sunday, then Free1 to Free4.
        /// </summary>
        public static IEnumerable<Day> Days
        {
            get { return AllDays; }
        }

        public static bool IsActive(TimeZone timeZone, Day day)
        {
            switch (day)
            {
                case Day.Monday: return timeZone.MondayActive;
                case Day.Tuesday: return timeZone.TuesdayActive;
                case Day.Wednesday: return timeZone.WednesdayActive;
                case Day.Thursday: return timeZone.ThursdayActive;
                case Day.Friday: return timeZone.FridayActive;
                case Day.Saturday: return timeZone.SaturdayActive;
                case Day.Sunday: return timeZone.SundayActive;
                case Day.Free1: return timeZone.Free1Active;
                case Day.Free2: return timeZone.Free2Active;
                case Day.Free3: return timeZone.Free3Active;
                case Day.Free4: return timeZone.Free4Active;
                default: throw new ArgumentOutOfRangeException(nameof(day));
            }
        }

        public static void SetActive(this TimeZone timeZone, Day day, bool active)
        {
            switch (day)
            {
                case Day.Monday: timeZone.MondayActive = active; break;
                case Day.Tuesday: timeZone.TuesdayActive = active; break;
                case Day.Wednesday: timeZone.WednesdayActive = active; break;
                case Day.Thursday: timeZone.ThursdayActive = active; break;
                case Day.Friday: timeZone.FridayActive = active; break;
                case Day.Saturday: timeZone.SaturdayActive = active; break;
                case Day.Sunday: timeZone.SundayActive = active; break;
                case Day.Free1: timeZone.Free1Active = active; break;
                case Day.Free2: timeZone.Free2Active = active; break;
                case Day.Free3: timeZone.Free3Active = active; break;
                case Day.Free4: timeZone.Free4Active = active; break;
                default: throw new ArgumentOutOfRangeException(nameof(day));
            }
        }

        public static bool ContainsActiveDay(TimeZone timeZone)
        {
            return AllDays.Any(day => IsActive(timeZone, day));
        }

        /// <summary>
        /// The <see cref="Day"/> values (1 to 11) of the active days, in day order.
        /// </summary>
        public static IEnumerable<int> CreateActiveDaysList(TimeZone timeZone)
        {
            return AllDays.Where(day => IsActive(timeZone, day)).Select(day => (int)day).ToList();
        }

        /// <summary>
        /// One bit per active day: Monday is bit 0, Sunday bit 6, Free1 to Free4 bits 7 to 10.
        /// </summary>
        public static int CreateActiveDaysFlags(TimeZone timeZone)
        {
            var flags = 0;
            foreach (var day in AllDays)
            {
                if (IsActive(timeZone, day))
                {
                    flags |= 1 << ((int)day - 1);
                }
            }

            return flags;
        }

        /// <summary>
        /// A forbidden zone over the whole day, on every day when <paramref name="allDaysActive"/>
        /// is set; it stands in when a component has no time profile.
        /// </summary>
        public static TimeZone CreateNewForbiddenTimeZone(bool allDaysActive)
        {
            var timeZone = new TimeZone
            {
                TimeZoneStateId = TimeZoneState.Forbidden,
                Time1 = new TimeRange { StartTime = TimeRange.MinimumTime, EndTime = TimeRange.MaximumTime },
                Time2 = new TimeRange(),
                Time3 = new TimeRange()
            };

            foreach (var day in AllDays)
            {
                SetActive(timeZone, day, allDaysActive);
            }

            return timeZone;
        }

        /// <summary>
        /// Sets the state from the content: a forbidden zone stays forbidden; otherwise no active
        /// day gives Inactive, a first range over the whole day Unlimited, anything else Limited.
        /// </summary>
        public static void ResetState(this TimeZone timeZone)
        {
            if (timeZone.TimeZoneStateId == TimeZoneState.Forbidden)
            {
                return;
            }

            if (!ContainsActiveDay(timeZone))
            {
                timeZone.TimeZoneStateId = TimeZoneState.Inactive;
            }
            else if (CoversWholeDay(timeZone.Time1))
            {
                timeZone.TimeZoneStateId = TimeZoneState.Unlimited;
            }
            else
            {
                timeZone.TimeZoneStateId = TimeZoneState.Limited;
            }
        }

        /// <summary>
        /// The day's name from the resource class (keys Monday to Free4), or the key itself.
        /// </summary>
        public static string GetLocalization(Day day, ResourceManager resourceManager)
        {
            var key = day.ToString();
            return resourceManager.GetString(key) ?? key;
        }

        /// <summary>
        /// Stored ranges are whole minutes, so the end of the day reads back as 24:00.
        /// </summary>
        private static bool CoversWholeDay(TimeRange timeRange)
        {
            return timeRange != null
                && timeRange.StartTime <= TimeRange.MinimumTime
                && Math.Round(timeRange.EndTime.TotalMinutes) >= Math.Round(TimeRange.MaximumTime.TotalMinutes);
        }
    }
}
