/*
 * Exposes one time zone as read-only grid values: three start/end time ranges as hh:mm text, one
 * flag per weekday and per free day, and the zone's state with its localized name. Every value is
 * computed from the wrapped TimeZone on each read, and nothing is cached. Setters either discard
 * the written value or throw NotSupportedException.
 */
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Localization.Model.TimeProfiles;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using System;
using System.Collections.Generic;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    public class TimeZoneItem : ViewModelBase, ITimeZoneItem
    {
        private readonly TimeZone timeZone;
        private readonly IDictionary<int, string> timeZoneStatesIdsAndNames;

        /// <summary>
        /// The state dictionary is stored without a null check. Only the TimeZoneState getter reads
        /// it.
        /// </summary>
        public TimeZoneItem(TimeZone timeZone, IDictionary<int, string> timeZoneStatesIdsAndNames)
        {
            if (timeZone == null)
            {
                throw new ArgumentNullException("timeZone");
            }
            this.timeZone = timeZone;
            this.timeZoneStatesIdsAndNames = timeZoneStatesIdsAndNames;
        }

        public int Id { get { return this.timeZone.Id; } }

        #region time ranges

        /// <summary>
        /// Time1 to Time3 each map to one range of the zone. The empty setters discard writes, and
        /// each matching ReadOnly flag always returns true.
        /// </summary>
        public string Time1Start
        {
            get { return this.TimeSpanToString(this.timeZone.Time1.StartTime); }
            set { }
        }

        public string Time1End
        {
            get { return this.TimeSpanToString(this.timeZone.Time1.EndTime); }
            set { }
        }

        public bool Time1ReadOnly
        {
            get { return true; }
        }

        public string Time2Start
        {
            get { return this.TimeSpanToString(this.timeZone.Time2.StartTime); }
            set { }
        }

        public string Time2End
        {
            get { return this.TimeSpanToString(this.timeZone.Time2.EndTime); }
            set { }
        }

        public bool Time2ReadOnly
        {
            get { return true; }
        }

        public string Time3Start
        {
            get { return this.TimeSpanToString(this.timeZone.Time3.StartTime); }
            set { }
        }

        public string Time3End
        {
            get { return this.TimeSpanToString(this.timeZone.Time3.EndTime); }
            set { }
        }

        public bool Time3ReadOnly
        {
            get { return true; }
        }

        #endregion time ranges

        #region days

        /// <summary>
        /// Each day flag asks TimeZoneHelper whether the zone is active on that Day value. Free1 to
        /// Free4 are handled the same way as the weekdays.
        /// </summary>
        public bool MondayChecked
        {
            get { return this.IsDaySelected(Day.Monday); }
            set { }
        }

        public bool TuesdayChecked
        {
            get { return this.IsDaySelected(Day.Tuesday); }
            set { }
        }

        public bool WednesdayChecked
        {
            get { return this.IsDaySelected(Day.Wednesday); }
            set { }
        }

        public bool ThursdayChecked
        {
            get { return this.IsDaySelected(Day.Thursday); }
            set { }
        }

        public bool FridayChecked
        {
            get { return this.IsDaySelected(Day.Friday); }
            set { }
        }

        public bool SaturdayChecked
        {
            get { return this.IsDaySelected(Day.Saturday); }
            set { }
        }

        public bool SundayChecked
        {
            get { return this.IsDaySelected(Day.Sunday); }
            set { }
        }

        public bool Free1Checked
        {
            get { return this.IsDaySelected(Day.Free1); }
            set { }
        }

        public bool Free2Checked
        {
            get { return this.IsDaySelected(Day.Free2); }
            set { }
        }

        public bool Free3Checked
        {
            get { return this.IsDaySelected(Day.Free3); }
            set { }
        }

        public bool Free4Checked
        {
            get { return this.IsDaySelected(Day.Free4); }
            set { }
        }

        #endregion days

        #region state

        /// <summary>
        /// Passes the state id to GetLocalization on the supplied dictionary, along with the state
        /// names resource manager and the not-available text. Writing throws.
        /// </summary>
        public string TimeZoneState
        {
            get
            {
                return this.timeZoneStatesIdsAndNames.GetLocalization(
                        timeZone.TimeZoneStateId, ObroRio.EasyAccess.Common.Localization.Model.TimeProfiles.TimeZoneState.EnumNames.ResourceManager, CommonStrings.NotAvailable);
            }
            set { throw new NotSupportedException(); }
        }

        public int TimeZoneStateId
        {
            get { return timeZone.TimeZoneStateId; }
        }

        #endregion state

        /// <summary>
        /// These two flags are fixed to true and reject writes with NotSupportedException, unlike
        /// the time and day properties, whose setters silently ignore values.
        /// </summary>
        public bool IsReadOnly
        {
            get { return true; }
            set { throw new NotSupportedException(); }
        }

        public bool IsRadioButtonEnabled
        {
            get { return true; }
            set { throw new NotSupportedException(); }
        }


        #region privates

        /// <summary>
        /// The TimeRange.MaximumTime value prints as 24:00. Any other span prints its Hours and
        /// Minutes components zero-padded, so 7 h 5 min gives 07:05, and seconds and whole days are
        /// dropped.
        /// </summary>
        private string TimeSpanToString(TimeSpan time)
        {
            return time == TimeRange.MaximumTime
                ? "24:00"
                : string.Format("{0:00}:{1:00}", time.Hours, time.Minutes);
        }

        private bool IsDaySelected(Day day)
        {
            return TimeZoneHelper.IsActive(timeZone, day);
        }

        #endregion privates
    }
}
