/*
 * Presents one time zone of a time profile to a view. It exposes three start/end time pairs as
 * "hh:mm" strings, eleven day check flags and a localized state name. Each time setter parses the
 * input, rounds it to the profile's step size and writes it to the entity. It then clears later
 * slots that no longer fit, validates, and raises change notifications. The read-only flags chain
 * from slot 1 through slot 3 and combine the IsReadOnly switch, the entity's state id and the
 * current user's permission for the profile type. Checking a day activates it and hands the zone
 * and day to an optional command, and a name map links validation results on model paths to the
 * bound string properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Time.TimeProfiles;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels {
    /// <summary>
    ///     The <see cref="TimeZoneViewModel"/> class is an entity view model for time zones.
    /// </summary>
    public sealed class TimeZoneViewModel : EntityValidatingViewModel<TimeZone>, ITimeZoneItem {
        #region Private Fields

        /// <summary>
        /// May be null; ExecuteDaySelectedCommand skips it in that case.
        /// </summary>
        private readonly ICommand dayCheckedCommand;
        /// <summary>
        /// Asked with the action code from GetUpdateAction whether the user may edit; feeds every
        /// read-only and enabled flag.
        /// </summary>
        private readonly ICurrentUserManager currentUserManager;
        private ITimeZoneManager timeZoneManager;
        private IUiServicesFacade uiServices;
        /// <summary>
        /// Supplies TimeRangeStepSize for rounding input and for the minimum gap between slots, and
        /// its runtime type selects the update action code.
        /// </summary>
        private TimeProfile timeProfile;

        #endregion

        #region Public Properties

        /// <summary>
        /// View-level lock; the Time*ReadOnly and IsRadioButtonEnabled getters combine it with
        /// state and permission checks.
        /// </summary>
        private bool isReadOnly;

        public bool IsReadOnly {
            get {
                return isReadOnly;
            }
            set {
                // The derived flags below all read IsReadOnly, so they are re-raised on every set,
                // whether or not Set reported a change.
                Set(() => IsReadOnly, ref this.isReadOnly, value);
                RaisePropertyChanged(() => Time1ReadOnly);
                RaisePropertyChanged(() => Time2ReadOnly);
                RaisePropertyChanged(() => Time3ReadOnly);
                RaisePropertyChanged(() => IsRadioButtonEnabled);
            }
        }

        public bool IsRadioButtonEnabled {
            get {
                // Enabled only when the view is not locked and the user may run the update action
                // for this profile type.
                var updateAction = this.GetUpdateAction();
                return !IsReadOnly && currentUserManager.CanExecute(updateAction);
            }
        }

        /// <summary>
        ///     Gets or sets the first start time as string.
        /// </summary>
        public string Time1Start {
            get {
                return TimeSpanToString(Entity.Time1.StartTime);
            }
            set {
                // A parse failure shows a message and leaves StartTime unchanged, but the end-time
                // reset, validation and refresh below still run.
                try {
                    var time = StringToTimeSpan(value);
                    Entity.Time1.StartTime = time;
                } catch (Exception) {
                    uiServices.MessageBoxService.ShowMessage(string.Format(TimeProfilesStrings.TimeProfileValueIsNotTime, value));
                }

                // An unset end (MinimumTime) becomes MaximumTime once a start is entered; e.g.
                // entering 08:00 with no end shows 08:00 to 24:00.
                ResetTimeZone1EndTime();
                Validate();
                // The new Time1 values can remove the room for slots 2 and 3, so those slots are
                // reset before the zone state is reset and the view refreshed.
                ResetTimeZoneTimes();
                ResetTimeZoneState();
                // A full refresh is needed because Time2, Time3 and their read-only flags may have
                // changed as a side effect.
                RefreshView();
            }
        }

        /// <summary>
        ///     Gets or sets the first end time as string.
        /// </summary>
        public string Time1End {
            get {
                return TimeSpanToString(Entity.Time1.EndTime);
            }
            set {
                try {
                    var time = StringToTimeSpan(value);
                    Entity.Time1.EndTime = time;
                } catch (Exception) {
                    uiServices.MessageBoxService.ShowMessage(String.Format(TimeProfilesStrings.TimeProfileValueIsNotTime, value));
                }
                // Unlike Time1Start, the dependent slots and the state are reset before Validate,
                // so validation sees the already cleared Time2 and Time3 values.
                ResetTimeZoneTimes();
                ResetTimeZoneState();
                Validate();
                RefreshView();
            }
        }

        /// <summary>
        /// Slot 1 is locked by the view lock, by state id 3, or by missing update permission.
        /// </summary>
        public bool Time1ReadOnly {
            get {
                int updateAction = this.GetUpdateAction();
                return IsReadOnly || this.GetTime1ReadOnly() || !currentUserManager.CanExecute(updateAction);
            }
        }

        /// <summary>
        ///     Gets or sets the second start time as string.
        /// </summary>
        public string Time2Start {
            get {
                return TimeSpanToString(Entity.Time2.StartTime);
            }
            set {
                try {
                    var time = StringToTimeSpan(value);
                    Entity.Time2.StartTime = time;
                } catch (Exception) {
                    uiServices.MessageBoxService.ShowMessage(String.Format(TimeProfilesStrings.TimeProfileValueIsNotTime, value));
                }
                // Same default as for slot 1: an unset end becomes MaximumTime once a start is
                // entered.
                ResetTimeZone2EndTime();
                Validate();
                // A full refresh is used because Time3ReadOnly depends on the Time2 values.
                RefreshView();
            }
        }

        /// <summary>
        ///     Gets or sets the second end time as string.
        /// </summary>
        public string Time2End {
            get {
                return TimeSpanToString(Entity.Time2.EndTime);
            }
            set {
                try {
                    var time = StringToTimeSpan(value);
                    Entity.Time2.EndTime = time;
                } catch (Exception) {
                    uiServices.MessageBoxService.ShowMessage(String.Format(TimeProfilesStrings.TimeProfileValueIsNotTime, value));
                }
                // Only slot 3 depends on Time2's end; e.g. setting Time2 end to 24:00 clears both
                // Time3 values to MinimumTime.
                ResetTimeZone3Times();
                Validate();
                RefreshView();
            }
        }

        public bool Time2ReadOnly {
            get {
                int updateAction = this.GetUpdateAction();
                return IsReadOnly || this.GetTime2ReadOnly() || !currentUserManager.CanExecute(updateAction);
            }
        }

        /// <summary>
        ///     Gets or sets the third start time as string.
        /// </summary>
        public string Time3Start {
            get {
                return TimeSpanToString(Entity.Time3.StartTime);
            }
            set {
                try {
                    var time = StringToTimeSpan(value);
                    Entity.Time3.StartTime = time;
                } catch (Exception) {
                    uiServices.MessageBoxService.ShowMessage(String.Format(TimeProfilesStrings.TimeProfileValueIsNotTime, value));
                }
                // An unset Time3 end becomes MaximumTime, as for the other slots.
                ResetTimeZone3EndTime();
                Validate();
                RaisePropertyChanged(() => Time3Start);
            }
        }

        /// <summary>
        ///     Gets or sets the third end time as string.
        /// </summary>
        public string Time3End {
            get {
                return TimeSpanToString(Entity.Time3.EndTime);
            }
            set {
                try {
                    var time = StringToTimeSpan(value);
                    Entity.Time3.EndTime = time;
                } catch (Exception) {
                    uiServices.MessageBoxService.ShowMessage(String.Format(TimeProfilesStrings.TimeProfileValueIsNotTime, value));
                }
                // No later slot depends on Time3, so only validation runs and only this property
                // is re-raised.
                Validate();
                RaisePropertyChanged(() => Time3End);
            }
        }

        public bool Time3ReadOnly {
            get {
                int updateAction = this.GetUpdateAction();
                return IsReadOnly || this.GetTime3ReadOnly() || !currentUserManager.CanExecute(updateAction);
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether the monday is checked.
        /// </summary>
        public bool MondayChecked {
            // Every day flag reads the entity's active state through TimeZoneHelper.
            get {
                return IsDayChecked(Day.Monday);
            }
            set {
                // Passing true activates the day and runs the day-checked command; in both cases
                // the zone state is reset afterwards.
                CheckDay(Day.Monday, value);
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether the tuesday is checked.
        /// </summary>
        public bool TuesdayChecked {
            get {
                return IsDayChecked(Day.Tuesday);
            }
            set {
                CheckDay(Day.Tuesday, value);
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether the wednesday is checked.
        /// </summary>
        public bool WednesdayChecked {
            get {
                return IsDayChecked(Day.Wednesday);
            }
            set {
                CheckDay(Day.Wednesday, value);
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether the thursday is checked.
        /// </summary>
        public bool ThursdayChecked {
            get {
                return IsDayChecked(Day.Thursday);
            }
            set {
                CheckDay(Day.Thursday, value);
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether the friday is checked.
        /// </summary>
        public bool FridayChecked {
            get {
                return IsDayChecked(Day.Friday);
            }
            set {
                CheckDay(Day.Friday, value);
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether the saturday is checked.
        /// </summary>
        public bool SaturdayChecked {
            get {
                return IsDayChecked(Day.Saturday);
            }
            set {
                CheckDay(Day.Saturday, value);
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether the sunday is checked.
        /// </summary>
        public bool SundayChecked {
            get {
                return IsDayChecked(Day.Sunday);
            }
            set {
                CheckDay(Day.Sunday, value);
            }
        }

        /// <summary>
        /// Free1 to Free4 use the same read and check path as the weekdays.
        /// </summary>
        public bool Free1Checked {
            get {
                return IsDayChecked(Day.Free1);
            }
            set {
                CheckDay(Day.Free1, value);
            }
        }

        public bool Free2Checked {
            get {
                return IsDayChecked(Day.Free2);
            }
            set {
                CheckDay(Day.Free2, value);
            }
        }

        public bool Free3Checked {
            get {
                return IsDayChecked(Day.Free3);
            }
            set {
                CheckDay(Day.Free3, value);
            }
        }

        public bool Free4Checked {
            get {
                return IsDayChecked(Day.Free4);
            }
            set {
                CheckDay(Day.Free4, value);
            }
        }

        public string TimeZoneState {
            get {
                // The numeric state id is turned into a localized name through the resource
                // manager, with the NotAvailable text supplied as the fallback.
                return timeZoneManager.GetTimeZoneStateLocalization(
                    Entity.TimeZoneStateId,
                    ObroRio.EasyAccess.Common.Localization.Model.TimeProfiles.TimeZoneState.EnumNames.ResourceManager,
                    ObroRio.EasyAccess.Common.Localization.Presentation.Common.CommonStrings.NotAvailable);
            }
        }

        public int TimeZoneStateId {
            get {
                return Entity.TimeZoneStateId;
            }
        }
                
        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="TimeZoneViewModel"/> class.
        /// </summary>
        public TimeZoneViewModel(TimeProfile timeProfile, TimeZone timeZone, 
            ITimeZoneManager timeZoneManager, ICommand dayCheckedCommand, IUiServicesFacade uiServices,
            ICurrentUserManager currentUserManager)
            : base(timeZoneManager.TimeZoneManipulator) {
            // dayCheckedCommand and currentUserManager are not checked here; a null command is
            // tolerated later by ExecuteDaySelectedCommand.
            if (timeProfile == null) {
                throw new ArgumentNullException("timeProfile");
            }

            if (timeZone == null) {
                throw new ArgumentNullException("timeZone");
            }

            if (timeZoneManager == null) {
                throw new ArgumentNullException("timeZoneManager");
            }

            if (uiServices == null) {
                throw new ArgumentNullException("uiServices");
            }

            this.timeProfile = timeProfile;
            this.timeZoneManager = timeZoneManager;
            this.dayCheckedCommand = dayCheckedCommand;
            this.uiServices = uiServices;
            this.currentUserManager = currentUserManager;

            // The name map is filled before SetEntity, so it already holds its entries for any
            // validation that setting the entity starts.
            this.InitializePropertyMapperForValidation();

            this.SetEntity(timeZone);
        }

        #endregion

        #region Public Methods and Operators

        public void ResetTimeZoneState() {
            // Recomputes the entity's state through TimeZoneHelper; it is called after time edits
            // and day changes.
            TimeZoneHelper.ResetState(Entity);
        }

        public void RefreshView() {
            // An empty property name tells INotifyPropertyChanged listeners that all properties
            // changed, so bindings re-read every value.
            this.RaisePropertyChanged(string.Empty);
        }       

        public bool IsDayChecked(Day day) {
            return this.IsDaySelected(day);
        }

        /// <summary>
        /// Deactivates the day and resets the state; unlike CheckDay it runs no command.
        /// </summary>
        public void UncheckDay(Day day) {
            this.DeselectDay(day);
            this.ResetTimeZoneState();
        }

        #endregion

        #region Methods

        private bool IsDaySelected(Day day) {
            return TimeZoneHelper.IsActive(Entity, day);
        }

        private void CheckDay(Day day, bool check) {
            if (check) {
                this.SelectDay(day);
                this.ExecuteDaySelectedCommand(day);
            }
            this.ResetTimeZoneState();
        }
        
        private void SelectDay(Day day) {
            TimeZoneHelper.SetActive(Entity, day, true);
        }

        private void DeselectDay(Day day) {
            TimeZoneHelper.IsActive(Entity, day);
            TimeZoneHelper.SetActive(Entity, day, false);
        }       

        private void ExecuteDaySelectedCommand(Day day) {
            if (dayCheckedCommand != null) {
                // The tuple tells the command which zone and which day were checked.
                dayCheckedCommand.Execute(new Tuple<TimeZone, Day>(Entity, day));
            }
        }

        /// <summary>
        ///     Converts a time span to a time string.
        /// </summary>
        /// <param name="time">
        ///     The <see cref="TimeSpan"/> to convert.
        /// </param>
        /// <returns>
        ///     Returns a time string.
        /// </returns>
        private string TimeSpanToString(TimeSpan time) {
            // E.g. 7 h 5 min gives "07:05"; any value not below MaximumTime shows as "24:00". Days
            // and seconds are not part of the text.
            return time < TimeRange.MaximumTime ?
                String.Format("{0:00}:{1:00}", time.Hours, time.Minutes) : "24:00";                
        }

        /// <summary>
        ///     Converts a time string to a time span.
        /// </summary>
        /// <param name="timeString">
        ///     The time string input string.
        /// </param>
        /// <returns>
        ///     Returns the converted <see cref="TimeSpan"/>.
        /// </returns>
        private TimeSpan StringToTimeSpan(string timeString) {
            // The helper rounds to the profile step size and may throw on bad text; the exception
            // reaches the setter's catch. Results above MaximumTime are capped to it.
            TimeSpan time = TimeSpanHelper.StringToRoundedTimeSpan(timeString, timeProfile.TimeRangeStepSize);
            return time > TimeRange.MaximumTime ? TimeRange.MaximumTime : time;
        }

        private bool GetTime1ReadOnly() {
            // State id 3 locks slot 1 and, through the chain below, slots 2 and 3 as well.
            return (Entity.TimeZoneStateId == 3);
        }

        private bool GetTime2ReadOnly() {
            // Slot 2 is editable only while slot 1 is, the state id is not 5, and Time1 ends
            // strictly between MinimumTime and MaximumTime.
            return (this.GetTime1ReadOnly() ||
                    Entity.TimeZoneStateId == 5 ||
                    Entity.Time1.EndTime == TimeRange.MaximumTime ||
                    Entity.Time1.EndTime == TimeRange.MinimumTime);
        }

        private bool GetTime3ReadOnly() {
            // The same chain one step further: slot 3 also needs Time2 to end strictly between
            // MinimumTime and MaximumTime.
            return (this.GetTime2ReadOnly() ||
                    Entity.Time2.EndTime == TimeRange.MaximumTime ||
                    Entity.Time2.EndTime == TimeRange.MinimumTime);
        }

        private void ResetTimeZoneTimes() {
            // Order matters: slot 2 is reset first so the slot 3 check sees a Time2 end that may
            // have just been cleared to MinimumTime.
            this.ResetTimeZone2Times();
            this.ResetTimeZone3Times();
        }

        private void ResetTimeZone1EndTime() {
            // MinimumTime as an end means "unset" here, so it is replaced with the end of the
            // range.
            if (Entity.Time1.EndTime == TimeRange.MinimumTime) {
                Entity.Time1.EndTime = TimeRange.MaximumTime;
            }
        }

        private void ResetTimeZone2EndTime() {
            if (Entity.Time2.EndTime == TimeRange.MinimumTime) {
                Entity.Time2.EndTime = TimeRange.MaximumTime;
            }
        }

        private void ResetTimeZone3EndTime() {
            if (Entity.Time3.EndTime == TimeRange.MinimumTime) {
                Entity.Time3.EndTime = TimeRange.MaximumTime;
            }
        }

        private void ResetTimeZone2Times() {
            // Slot 2 is cleared when Time1 ends at MaximumTime or has no end. If instead slot 2
            // has an unset bound, it is cleared only when no step fits after Time1's end. E.g.
            // with a 15-minute step, a Time1 end less than 15 minutes before MaximumTime clears
            // it.
            if (Entity.Time1.EndTime == TimeRange.MaximumTime || Entity.Time1.EndTime == TimeRange.MinimumTime) {
                Entity.Time2.StartTime = TimeRange.MinimumTime;
                Entity.Time2.EndTime = TimeRange.MinimumTime;
            } else if (Entity.Time2.StartTime == TimeRange.MinimumTime || Entity.Time2.EndTime == TimeRange.MinimumTime) {
                var minimumStep = GetMinimumStep();
                if (Entity.Time1.EndTime.Add(minimumStep) >= TimeRange.MaximumTime) {
                    Entity.Time2.StartTime = TimeRange.MinimumTime;
                    Entity.Time2.EndTime = TimeRange.MinimumTime;
                }
            }
        }

        private void ResetTimeZone3Times() {
            // Mirrors ResetTimeZone2Times one slot later, but here only an unset Time3 start
            // triggers the step check.
            if (Entity.Time2.EndTime == TimeRange.MaximumTime || Entity.Time2.EndTime == TimeRange.MinimumTime) {
                Entity.Time3.StartTime = TimeRange.MinimumTime;
                Entity.Time3.EndTime = TimeRange.MinimumTime;
            } else if (Entity.Time3.StartTime == TimeRange.MinimumTime) {
                var minimumStep = GetMinimumStep();
                if (Entity.Time2.EndTime.Add(minimumStep) >= TimeRange.MaximumTime) {
                    Entity.Time3.StartTime = TimeRange.MinimumTime;
                    Entity.Time3.EndTime = TimeRange.MinimumTime;
                }
            }
        }

        private TimeSpan GetMinimumStep() {
            // TimeRangeStepSize is read as minutes; e.g. 15 gives 00:15:00.
            return new TimeSpan(0, this.timeProfile.TimeRangeStepSize, 0);
        }

        private int GetUpdateAction() {
            // The action code passed to CanExecute depends on the profile type: MediumTimeProfile
            // uses a different code than all other profiles.
            return (timeProfile is MediumTimeProfile) ? 6003
                        : 6009;
        }

        #endregion

        #region Mapping of ViewModel properties to Model properties for validation

        /// <summary>
        /// Keys are view model property names; values are dotted model paths into the entity's time
        /// slots.
        /// </summary>
        private readonly IDictionary<string, string> viewModelToModelPropertyNamesMap = new Dictionary<string, string>();

        private void InitializePropertyMapperForValidation() {
            // Clearing first keeps Add from throwing on duplicate keys if the map is built again.
            this.viewModelToModelPropertyNamesMap.Clear();

            // Each model path is the slot member's name, a dot, then the StartTime or EndTime
            // member name.
            var time1PropertyNamePrefix = GetPropertyName(() => Entity.Time1) + ".";
            var time2PropertyNamePrefix = GetPropertyName(() => Entity.Time2) + ".";
            var time3PropertyNamePrefix = GetPropertyName(() => Entity.Time3) + ".";

            this.viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => this.Time1Start), time1PropertyNamePrefix + GetPropertyName(() => Entity.Time1.StartTime));
            this.viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => this.Time1End), time1PropertyNamePrefix + GetPropertyName(() => Entity.Time1.EndTime));
            this.viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => this.Time2Start), time2PropertyNamePrefix + GetPropertyName(() => Entity.Time2.StartTime));
            this.viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => this.Time2End), time2PropertyNamePrefix + GetPropertyName(() => Entity.Time2.EndTime));
            this.viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => this.Time3Start), time3PropertyNamePrefix + GetPropertyName(() => Entity.Time3.StartTime));
            this.viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => this.Time3End), time3PropertyNamePrefix + GetPropertyName(() => Entity.Time3.EndTime));
        }

        protected override string GetViewModelPropertyForModelProperty(string modelProperty) {
            // A reverse lookup by value. FirstOrDefault returns null when no view model property
            // maps to the given model path.
            return (from kvp in this.viewModelToModelPropertyNamesMap
                    where kvp.Value == modelProperty
                    select kvp.Key).FirstOrDefault();
        }
        #endregion
    }

}
