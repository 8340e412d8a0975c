/*
 * Abstract base for time profiles that belong to a locking plan: a named, described list of
 * TimeZone entries whose time step and maximum zone count are supplied by each subclass.
 * AddInactiveTimeZones pads the list up to that maximum. IsValidTimeProfile checks that each of
 * the seven weekdays and the four free days is claimed by exactly one zone, with at most one zone
 * in the Forbidden state. CreateForbiddenTimeZone builds a zone covering whichever days no
 * existing zone claims. All three methods read TimeZones, so it must be loaded or assigned before
 * they are called.
 */
using PropertyNames = ObroRio.EasyAccess.Common.Localization.Model.TimeProfiles.PropertyNames;
using ObroRio.EasyAccess.Data.Model.Localization;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace ObroRio.EasyAccess.Data.Model.TimeProfiles
{
    public abstract class TimeProfile : EntityBase, IEntityWithLockingPlan<int>
    {
        public Lockingplan Lockingplan { get; set; }

        public int LockingplanId { get; set; }

        [LocalizedMaxLength(64, PropertyNameResourceType = typeof(PropertyNames))]
        [LocalizedRequired(PropertyNameResourceType = typeof(PropertyNames))]
        public string Name { get; set; }

        [LocalizedMaxLength(256, PropertyNameResourceType = typeof(PropertyNames))]
        public string Description { get; set; }

        /// <summary>
        /// These two limits are computed per subclass and marked NotMapped, so they are never
        /// stored in the database.
        /// </summary>
        [NotMapped]
        public abstract int TimeRangeStepSize { get; }

        [NotMapped]
        public abstract int TimeZonesCountMax { get; }

        public ICollection<TimeZone> TimeZones { get; set; }

        /// <summary>
        /// Appends inactive zones until the list reaches TimeZonesCountMax. It never removes zones,
        /// so a list already at or over the limit is left as it is.
        /// </summary>
        public void AddInactiveTimeZones()
        {
            // The limit is read once and counting starts from the current size. For example, with
            // 9 zones and a maximum of 12, the loop runs for counts 9, 10 and 11 and adds 3 zones.
            for (int countTimeZones = TimeZones.Count, max = TimeZonesCountMax; countTimeZones < max; countTimeZones++)
            {
                // Each padding zone gets fresh 00:00 to 00:00 ranges and leaves its day flags at
                // their defaults, so it claims no day and does not disturb the one-zone-per-day
                // check.
                TimeZones.Add(new TimeZone { TimeZoneStateId = TimeZoneState.Inactive, Time1 = new TimeRange(), Time2 = new TimeRange(), Time3 = new TimeRange() });
            }
        }

        public bool IsValidTimeProfile()
        {
            // An empty list is invalid, because no zone can then cover any day.
            if (TimeZones.Count == 0)
            {
                return false;
            }

            // Zero or one zone may be in the Forbidden state; two or more fail.
            if (TimeZones.Count(tz => tz.TimeZoneStateId == TimeZoneState.Forbidden) > 1)
            {
                return false;
            }

            // Each of the eleven day flags (Monday to Sunday and Free1 to Free4) must be true in
            // exactly one zone. If both of two zones set MondayActive, the count is 2 and the
            // profile is invalid; if no zone sets it, the count is 0 and it is invalid too.
            if (TimeZones.Count(z => z.MondayActive == true) != 1)
            {
                return false;
            }
            if (TimeZones.Count(z => z.TuesdayActive == true) != 1)
            {
                return false;
            }
            if (TimeZones.Count(z => z.WednesdayActive == true) != 1)
            {
                return false;
            }
            if (TimeZones.Count(z => z.ThursdayActive == true) != 1)
            {
                return false;
            }
            if (TimeZones.Count(z => z.FridayActive == true) != 1)
            {
                return false;
            }
            if (TimeZones.Count(z => z.SaturdayActive == true) != 1)
            {
                return false;
            }
            if (TimeZones.Count(z => z.SundayActive == true) != 1)
            {
                return false;
            }
            if (TimeZones.Count(z => z.Free1Active == true) != 1)
            {
                return false;
            }
            if (TimeZones.Count(z => z.Free2Active == true) != 1)
            {
                return false;
            }
            if (TimeZones.Count(z => z.Free3Active == true) != 1)
            {
                return false;
            }
            if (TimeZones.Count(z => z.Free4Active == true) != 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns 5 when Time1 spans the whole day, from MinimumTime to MaximumTime, and 4
        /// otherwise. It looks only at Time1, ignoring Time2, Time3, the day flags and the profile
        /// itself.
        /// </summary>
        public int GetTimeZoneState(TimeZone timeZone)
        {
            if ( timeZone.Time1.StartTime == TimeRange.MinimumTime && timeZone.Time1.EndTime == TimeRange.MaximumTime)
            {
                return 5;
            }
            else
                return 4;
        }

        /// <summary>
        /// Builds a zone that starts with all eleven day flags set and empty time ranges, then
        /// clears every day already active in an existing zone. The result covers only the
        /// unclaimed days. It is not added to TimeZones, so the caller must add it.
        /// </summary>
        public TimeZone CreateForbiddenTimeZone()
        {
            TimeZone forbiddenTimeZone = new TimeZone
            {
                Free1Active = true,
                Free2Active = true,
                Free3Active = true,
                Free4Active = true,
                MondayActive = true,
                TuesdayActive = true,
                WednesdayActive = true,
                ThursdayActive = true,
                FridayActive = true,
                SaturdayActive = true,
                SundayActive = true,
                Time1 = new TimeRange(),
                Time2 = new TimeRange(),
                Time3 = new TimeRange(),
                TimeZoneStateId = 3
            };
            // For example, if the existing zones cover Monday to Friday, the returned zone keeps
            // Saturday, Sunday and Free1 to Free4. If every day is already claimed, all of its
            // flags end up false.
            foreach(TimeZone timeZone in TimeZones)
            {
                if (timeZone.Free1Active == true)
                {
                    forbiddenTimeZone.Free1Active = false;
                }
                if (timeZone.Free2Active == true)
                {
                    forbiddenTimeZone.Free2Active = false;
                }
                if (timeZone.Free3Active == true)
                {
                    forbiddenTimeZone.Free3Active = false;
                }
                if (timeZone.Free4Active == true)
                {
                    forbiddenTimeZone.Free4Active = false;
                }
                if (timeZone.MondayActive == true)
                {
                    forbiddenTimeZone.MondayActive = false;
                }
                if (timeZone.TuesdayActive == true)
                {
                    forbiddenTimeZone.TuesdayActive = false;
                }
                if (timeZone.WednesdayActive == true)
                {
                    forbiddenTimeZone.WednesdayActive = false;
                }
                if (timeZone.ThursdayActive == true)
                {
                    forbiddenTimeZone.ThursdayActive = false;
                }
                if (timeZone.FridayActive == true)
                {
                    forbiddenTimeZone.FridayActive = false;
                }
                if (timeZone.SaturdayActive == true)
                {
                    forbiddenTimeZone.SaturdayActive = false;
                }
                if (timeZone.SundayActive == true)
                {
                    forbiddenTimeZone.SundayActive = false;
                }
            }
            return forbiddenTimeZone;
        }
    }
}
