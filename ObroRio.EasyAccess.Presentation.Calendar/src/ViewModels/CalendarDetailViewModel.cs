/*
 * Backs a calendar detail screen where holiday dates are toggled on a date navigator or edited in
 * a grid list, all stored as CalendarDateViewModel entries in EntityViewModel.Details. Four
 * holiday-type flags act as a radio group and set SelectedHolidayTypeId. OnDateSelected stamps
 * that type onto clicked dates, adding, replacing or removing entries. Grid rows pass through
 * ValidateRow, which fills defaults and resolves collisions by date or by month and day.
 * UpdateInfoBar shows an error above 200 entries, or else a warning for a saved calendar with an
 * assigned component, and the same error check also blocks saving.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Editors.DateNavigator.Controls;
using DevExpress.Xpf.Grid;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Model.CalendarDetail;
using ObroRio.EasyAccess.Common.Localization.Presentation.Time.Calendar;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Calendar.ViewModels
{
    [PhilosophySpecific(Philosophy.FocusPro, Philosophy.Foreign)]
    public class CalendarDetailViewModel : DetailViewModel<CalendarViewModel, Data.Model.Calendars.Calendar>
    {
        #region Fields

        /// <summary>
        /// Only a count above this limit produces the error message and blocks saving; exactly 200
        /// entries is still allowed.
        /// </summary>
        private const int MaxCalendarEntries = 200;

        private readonly ICalendarManager calendarManager;
        private readonly ICurrentUserManager currentUserManager;
        /// <summary>
        /// The setters clear all four flags before setting one, so at most one of these is ever
        /// true.
        /// </summary>
        private bool holidayType1;
        private bool holidayType2;
        private bool holidayType3;
        private bool holidayType4;
        private string holiday1Description;
        private string holiday2Description;
        private string holiday3Description;
        private string holiday4Description;
        /// <summary>
        /// True shows the date navigator and false the list; ListMode is its inverse, so both are
        /// raised together.
        /// </summary>
        private bool calendarMode;
        /// <summary>
        /// Filled from the current user's permission in the constructor; when false, navigator
        /// clicks are ignored and save cannot execute.
        /// </summary>
        private bool isEditEnabled;
        /// <summary>
        /// Stays on the last saved row while a blank new grid row has focus, so Delete never points
        /// at a blank row.
        /// </summary>
        private CalendarDateViewModel focusedCalendarDetail;
        private ICommand toggleViewCommand;
        private SafeRelayCommand deleteCommand;

        #endregion

        #region Constructor

        public CalendarDetailViewModel(ICalendarManager calendarManager, ILogger logger, IInfoBarService infobarService, ICurrentUserManager currentUserManager, IUiServicesFacade uiServices)
            : base(logger, infobarService, uiServices)
        {
            this.calendarManager = calendarManager;

            // These three commands are built here, while ToggleViewCommand and DeleteCommand are
            // built on first read of their getters.
            HolidayDateTypeChangedCommand = new SafeRelayCommand<DateNavigatorCalendarButtonClickEventArgs>(OnHolidayDateTypeChangedCommand, Logger);
            ValidateRowCommand = new SafeRelayCommand<GridRowValidationEventArgs>(ValidateRow, Logger);
            EditValueChangingCommand = new SafeRelayCommand(OnEditValueChanging, Logger);

            // Needs calendarManager, assigned above, because it queries holiday types and
            // descriptions; it does not touch currentUserManager.
            InitializeHolidayAndSeriesTypes();
            this.currentUserManager = currentUserManager;

            // The permission is read only once here; afterwards it changes only through the
            // IsEditEnabled setter.
            isEditEnabled = this.currentUserManager.CanExecute(6014);
        }

        #endregion

        #region Public Properties

        public bool CalendarMode
        {
            get
            {
                return calendarMode;
            }
            set
            {
                // Assigning the current value raises nothing; a real change raises both properties
                // because ListMode is derived from the same field.
                if (calendarMode != value)
                {
                    calendarMode = value;
                    RaisePropertyChanged(() => CalendarMode);
                    RaisePropertyChanged(() => ListMode);
                }
            }
        }

        public bool ListMode
        {
            get
            {
                return !calendarMode;
            }
        }

        public bool HolidayType1
        {
            get
            {
                return holidayType1;
            }
            set
            {
                if (holidayType1 != value)
                {
                    // Clearing first gives radio behaviour: setting HolidayType3 true turns off
                    // whichever flag was on. Setting a flag false also clears all four but leaves
                    // SelectedHolidayTypeId at its previous value.
                    ClearAllHolidayTypes();
                    holidayType1 = value;
                    if (value)
                        SelectedHolidayTypeId = Data.Model.Calendars.HolidayType.Holiday1;
                    // All four are raised because the clear above may have changed any of them.
                    RaiseAllHolidayProperty();
                }
            }
        }

        public bool HolidayType2
        {
            get
            {
                return holidayType2;
            }
            set
            {
                if (holidayType2 != value)
                {
                    ClearAllHolidayTypes();
                    holidayType2 = value;
                    if (value)
                        SelectedHolidayTypeId = Data.Model.Calendars.HolidayType.Holiday2;
                    RaiseAllHolidayProperty();
                }
            }
        }

        public bool HolidayType3
        {
            get
            {
                return holidayType3;
            }
            set
            {
                if (holidayType3 != value)
                {
                    ClearAllHolidayTypes();
                    holidayType3 = value;
                    if (value)
                        SelectedHolidayTypeId = Data.Model.Calendars.HolidayType.Holiday3;
                    RaiseAllHolidayProperty();
                }
            }
        }

        public bool HolidayType4
        {
            get
            {
                return holidayType4;
            }
            set
            {
                if (holidayType4 != value)
                {
                    ClearAllHolidayTypes();
                    holidayType4 = value;
                    if (value)
                        SelectedHolidayTypeId = Data.Model.Calendars.HolidayType.Holiday4;
                    RaiseAllHolidayProperty();
                }
            }
        }

        /// <summary>
        /// The type id stamped on details created by navigator clicks; it holds the last type
        /// switched on.
        /// </summary>
        public int SelectedHolidayTypeId { get; private set; }

        /// <summary>
        /// Each brush is looked up by position 1 to 4, matching the four holiday flags.
        /// </summary>
        public Brush HolidayType1Background { get { return HolidayTypeColor.GetColor(1); } }
        public Brush HolidayType2Background { get { return HolidayTypeColor.GetColor(2); } }
        public Brush HolidayType3Background { get { return HolidayTypeColor.GetColor(3); } }
        public Brush HolidayType4Background { get { return HolidayTypeColor.GetColor(4); } }

        /// <summary>
        /// Holds anonymous objects with TypeId and TypeName, one per pair returned by the calendar
        /// manager.
        /// </summary>
        public ObservableCollection<object> HolidayTypes { get; set; }
        public string Holiday1Description { get { return holiday1Description; } }
        public string Holiday2Description { get { return holiday2Description; } }
        public string Holiday3Description { get { return holiday3Description; } }
        public string Holiday4Description { get { return holiday4Description; } }

        /// <summary>
        /// Two localized names, repetitive first and one-off second.
        /// </summary>
        public ObservableCollection<string> SeriesTypes { get; protected set; }

        public CalendarDateViewModel FocusedCalendarDetail
        {
            get
            {
                return focusedCalendarDetail;
            }
            set
            {
                if (focusedCalendarDetail != value)
                {
                    // New records are blank, which isn't a valid CalendarDetail,
                    // so don't set the focused record to that.
                    if (value == null || value.IsNew == false)
                    {
                        focusedCalendarDetail = value;
                        RaisePropertyChanged(() => FocusedCalendarDetail);
                    }
                }
            }
        }

        /// <summary>
        /// Names the view a click switches to: in calendar mode the caption offers the list view,
        /// and the reverse.
        /// </summary>
        public string ToggleButtonCaption
        {
            get
            {
                if (CalendarMode)
                {
                    return CalendarStrings.ViewListButton;
                }
                else
                {
                    return CalendarStrings.ViewCalendarButton;
                }
            }
        }

        public bool IsEditEnabled
        {
            get { return isEditEnabled; }
            // Unlike CalendarMode, this setter raises the notification even when the value is
            // unchanged.
            set
            {
                isEditEnabled = value;
                RaisePropertyChanged(() => IsEditEnabled);
            }
        }

        #endregion

        #region Commands

        public ICommand EditValueChangingCommand { get; private set; }

        public ICommand HolidayDateTypeChangedCommand { get; private set; }

        /// <summary>
        /// With editing disabled nothing happens. Otherwise only SelectionChanged clicks change the
        /// data, but every button kind refreshes the info bar.
        /// </summary>
        private void OnHolidayDateTypeChangedCommand(DateNavigatorCalendarButtonClickEventArgs obj)
        {
            if (isEditEnabled)
            {
                if (obj.ButtonKind == DateNavigatorCalendarButtonKind.SelectionChanged)
                    OnDateSelected(obj.ButtonDate);

                UpdateInfoBar();
            }
        }

        public ICommand ToggleViewCommand
        {
            get
            {
                if (toggleViewCommand == null)
                    toggleViewCommand = new SafeRelayCommand<object>(OnToggleViewCommand, Logger);
                return toggleViewCommand;
            }
        }

        private void OnToggleViewCommand(object param)
        {
            // Going through the property raises CalendarMode and ListMode; the caption is raised
            // separately because its getter reads the mode.
            CalendarMode = !calendarMode;
            RaisePropertyChanged(() => ToggleButtonCaption);
        }

        public ICommand ValidateRowCommand { get; private set; }

        /// <summary>
        /// Ignores rows that are not CalendarDateViewModel. It fills blank fields and clears IsNew
        /// so the row can now take focus. It then finds at most one other entry on the same exact
        /// date, or on the same month and day when either side repeats yearly, and keeps only one
        /// of the pair.
        /// </summary>
        private void ValidateRow(GridRowValidationEventArgs args)
        {
            var newCalendarDetail = args.Row as CalendarDateViewModel;

            if (newCalendarDetail != null)
            {
                ValidatateCalendarDetail(newCalendarDetail);

                newCalendarDetail.IsNew = false;
                var selectedDate = newCalendarDetail.Date;

                // Example: a new one-off 4 Jul 2024 matches an existing yearly 4 Jul 2020 through
                // month and day, but not an existing one-off 4 Jul 2020. The c !=
                // newCalendarDetail test skips the row being validated.
                var duplicateDetailDate = base.EntityViewModel.Details.FirstOrDefault(c => ((c.Date == selectedDate)
                    || (c.Date.Month == selectedDate.Month && c.Date.Day == selectedDate.Day && (c.RepeatYearly || newCalendarDetail.RepeatYearly))) && c != newCalendarDetail);

                // Only the first match is handled; with several colliding entries the others stay.
                if (duplicateDetailDate != null)
                {
                    // If it's the same holiday type, there can be only one.

                    if (duplicateDetailDate.HolidayTypeId == newCalendarDetail.HolidayTypeId)
                    {
                        // If it's the same type and it's repetitive (annual), and on the same day, 
                        // then there can be only one.

                        if (newCalendarDetail.RepeatYearly && newCalendarDetail.Date == duplicateDetailDate.Date)
                        {
                            base.EntityViewModel.Details.Remove(newCalendarDetail);
                        }
                        // If the one we're adding is annual, everything else sharing the same 
                        // month and day should go away.  (e.g. new holiday on July 4, remove any other holidays on July 4)

                        else if (newCalendarDetail.RepeatYearly)
                        {
                            // Any other dates that share this date (month and day)
                            // can't both be in the calendar.

                            foreach (var detail in base.EntityViewModel.Details.Where(c => (c.Date.Month == selectedDate.Month && c.Date.Day == selectedDate.Day) && c != newCalendarDetail).ToList())
                            {
                                base.EntityViewModel.Details.Remove(detail);
                            }
                        }
                        else
                        {
                            // Otherwise, if it's just a one-off, remove it.

                            base.EntityViewModel.Details.Remove(newCalendarDetail);
                        }
                    }
                    else
                    {
                        // If it's a different type, just remove the duplicate date so it's replacing the date selected.

                        base.EntityViewModel.Details.Remove(duplicateDetailDate);
                    }
                }
                // Runs on every path, including when no duplicate was found.
                base.EntityViewModel.Details.UpdateList();
            }
        }

        /// <summary>
        /// A default DateTime (1 Jan of year 1) becomes today. A missing holiday type becomes
        /// Holiday1, and a missing series type becomes the GetDefaultSeriesType value with
        /// RepeatYearly false. Both the entity and the displayed name are written so they agree.
        /// </summary>
        private void ValidatateCalendarDetail(CalendarDateViewModel detail)
        {
            if (detail.Date == new DateTime(1, 1, 1))
            {
                detail.Entity.Date = DateTime.Today;
            }

            if (detail.HolidayType == null)
            {
                detail.Entity.HolidayTypeId = Data.Model.Calendars.HolidayType.Holiday1;
                detail.HolidayType = ObroRio.EasyAccess.Common.Localization.Model.CalendarDetail.HolidayType.EnumNames.Holiday1;
            }

            if (detail.SeriesType == null)
            {
                detail.Entity.RepeatYearly = false;
                detail.SeriesType = GetDefaultSeriesType();
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                if (deleteCommand == null)
                    deleteCommand = new SafeRelayCommand(OnDelete, () => (FocusedCalendarDetail != null));
                return deleteCommand;
            }
        }

        private void OnDelete()
        {
            base.EntityViewModel.Details.Remove(FocusedCalendarDetail);
            // The count may have dropped back to the limit, so the error can clear or fall back to
            // the warning.
            UpdateInfoBar();
        }

        #endregion

        #region Public Methods

        public void InitializeDefaultValues()
        {
            // The field is set directly, so no CalendarMode notification is raised. HolidayType1
            // goes through its setter so SelectedHolidayTypeId becomes Holiday1, unless the flag
            // is already true, in which case nothing changes.
            calendarMode = true;
            HolidayType1 = true;
            base.EntityViewModel.CurrentYear = DateTime.Today.Year;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Overridable default for grid rows created without a series type.
        /// </summary>
        protected virtual string GetDefaultSeriesType()
        {
            return ObroRio.EasyAccess.Common.Localization.Model.CalendarDetail.SeriesType.EnumNames.OneOff;
        }

        protected override bool OnSaveCommandCanExecute()
        {
            // Save also needs edit permission and no error message, which here means at most 200
            // details.
            return base.OnSaveCommandCanExecute()
                && isEditEnabled
                && string.IsNullOrEmpty(GetErrorInfoBarMessage());
        }

        /// <summary>
        /// Each click cycles a date. The first entry on that ColoredDate, or a yearly one on the
        /// same month and day, is the match. With no match a one-off of the selected type is added,
        /// and a match of another type is replaced by such a one-off. A non-repetitive match of the
        /// same type becomes yearly. A Repetitive match of the same type is removed. Example with
        /// Holiday2 selected: clicking an empty 25 Dec adds a one-off, then a second click makes it
        /// yearly, then a third click removes it.
        /// </summary>
        protected virtual void OnDateSelected(DateTime selectedDate)
        {
            var date = base.EntityViewModel.Details.FirstOrDefault(c => (c.ColoredDate == selectedDate)
                || (c.RepeatYearly && (c.ColoredDate.Month == selectedDate.Month && c.ColoredDate.Day == selectedDate.Day)));

            if (date != null)
            {
                if (date.HolidayTypeId == SelectedHolidayTypeId)
                {
                    if (date.Repetitive)
                    {
                        base.EntityViewModel.Details.Remove(date);
                        return;
                    }

                    var detail = new Data.Model.Calendars.CalendarDetail
                    {
                        Date = selectedDate,
                        HolidayTypeId = SelectedHolidayTypeId,
                        RepeatYearly = true,
                        CalendarId = base.EntityViewModel.Id
                    };
                    // The replacement receives the replaced entry's EntityClone as its second
                    // argument.
                    var newCalendarDateViewModel = new CalendarDateViewModel(detail, date.EntityClone, false);
                    base.EntityViewModel.Details.Add(newCalendarDateViewModel);

                    // The new entry is added before the old one goes, and the loop below excludes
                    // it, so only other entries on that month and day are removed.
                    base.EntityViewModel.Details.Remove(date);

                    // ToList takes a snapshot so removing items does not modify the collection
                    // while it is being enumerated.
                    foreach (var calendarDateViewModel in base.EntityViewModel.Details.Where(c => (c.ColoredDate.Month == selectedDate.Month && c.ColoredDate.Day == selectedDate.Day) && c != newCalendarDateViewModel).ToList())
                    {
                        base.EntityViewModel.Details.Remove(calendarDateViewModel);
                    }
                }
                else
                {
                    var detail = new Data.Model.Calendars.CalendarDetail
                    {
                        Date = selectedDate,
                        HolidayTypeId = SelectedHolidayTypeId,
                        RepeatYearly = false,
                        CalendarId = base.EntityViewModel.Id
                    };
                    // The one-off replacement carries over the old entry's EntityClone as well.
                    base.EntityViewModel.Details.Add(new CalendarDateViewModel(detail, date.EntityClone, false));
                    base.EntityViewModel.Details.Remove(date);
                }
            }
            else
            {
                var detail = new Data.Model.Calendars.CalendarDetail
                {
                    Date = selectedDate,
                    HolidayTypeId = SelectedHolidayTypeId,
                    RepeatYearly = false,
                    CalendarId = base.EntityViewModel.Id
                };
                // With no earlier entry, the second argument is a fresh copy of the new detail's
                // four fields.
                base.EntityViewModel.Details.Add(new CalendarDateViewModel(detail, new Data.Model.Calendars.CalendarDetail { Date = detail.Date, HolidayTypeId = detail.HolidayTypeId, RepeatYearly = detail.RepeatYearly, CalendarId = detail.CalendarId }, false));
            }
        }

        /// <summary>
        /// Overridable; raises the four flag names as strings.
        /// </summary>
        protected virtual void RaiseAllHolidayProperty()
        {
            #region Raise Holiday Types.

            RaisePropertyChanged("HolidayType1");
            RaisePropertyChanged("HolidayType2");
            RaisePropertyChanged("HolidayType3");
            RaisePropertyChanged("HolidayType4");

            #endregion
        }

        protected virtual string GetErrorInfoBarMessage()
        {
            // For example, 200 entries returns null, while 201 entries returns the too-many
            // message.
            if (base.EntityViewModel.Details.Count <= MaxCalendarEntries)
                return null;
            return CalendarStrings.TooManyCalendarEntriesMessage;
        }

        protected virtual string GetWarningInfoBarMessage()
        {
            // A new calendar never warns, and neither does a saved one without an assigned
            // component.
            if (base.EntityViewModel.IsNew ||
                base.EntityViewModel.HasAssignedComponent == false)
                return null;

            return CalendarStrings.EditingAffectsElectronicComponentsMessage;
        }
        #endregion

        #region Private Methods

        private void ClearAllHolidayTypes()
        {
            holidayType1 = false;
            holidayType2 = false;
            holidayType3 = false;
            holidayType4 = false;
        }

        private void InitializeHolidayAndSeriesTypes()
        {
            #region Initialize HolidayTypes.

            HolidayTypes = new ObservableCollection<object>();

            // The same dictionary feeds both the list entries and the description fallbacks below.
            var holidayTypes = calendarManager.GetHolidayTypeIdsAndNames(false);
            foreach (var holidayType in holidayTypes)
            {
                // TypeName is the manager's value localized through the holiday-type resource
                // manager.
                HolidayTypes.Add(new { TypeId = holidayType.Key, TypeName = LocalizeKeyCode(holidayType.Value, ObroRio.EasyAccess.Common.Localization.Model.CalendarDetail.HolidayType.EnumNames.ResourceManager) });
            }

            // Descriptions are computed once, at construction, and are not refreshed afterwards.
            holiday1Description = GetHolidayDescription(Data.Model.Calendars.HolidayType.Holiday1, holidayTypes);
            holiday2Description = GetHolidayDescription(Data.Model.Calendars.HolidayType.Holiday2, holidayTypes);
            holiday3Description = GetHolidayDescription(Data.Model.Calendars.HolidayType.Holiday3, holidayTypes);
            holiday4Description = GetHolidayDescription(Data.Model.Calendars.HolidayType.Holiday4, holidayTypes);
            #endregion

            SeriesTypes = new ObservableCollection<string> { ObroRio.EasyAccess.Common.Localization.Model.CalendarDetail.SeriesType.EnumNames.Repetitive, ObroRio.EasyAccess.Common.Localization.Model.CalendarDetail.SeriesType.EnumNames.OneOff };
        }

        /// <summary>
        /// Edits in the grid can change the count, so the info bar is refreshed on each change.
        /// </summary>
        private void OnEditValueChanging()
        {
            UpdateInfoBar();
        }

        /// <summary>
        /// An error takes precedence over a warning, and with neither the bar is cleared. For
        /// example, 205 entries on a calendar with an assigned component shows only the error.
        /// </summary>
        private void UpdateInfoBar()
        {
            var errorMessage = GetErrorInfoBarMessage();
            if (!string.IsNullOrEmpty(errorMessage))
            {
                SetError(errorMessage);
            }
            else
            {
                var warningMessage = GetWarningInfoBarMessage();
                if (!string.IsNullOrEmpty(warningMessage))
                {
                    SetWarning(warningMessage);
                }
                else
                {
                    ClearInfoBar();
                }
            }
        }

        /// <summary>
        /// Prefers the calendar holiday type's own description when it is non-empty, then the
        /// localized name for the id from the map, and otherwise returns an empty string.
        /// </summary>
        private string GetHolidayDescription(int holidayTypeId, IDictionary<int, string> holidayTypes)
        {
            var calendarHolidayType = calendarManager.GetCalendarHolidayType(holidayTypeId);
            if (calendarHolidayType != null && !string.IsNullOrEmpty(calendarHolidayType.HolidayDescription))
            {
                return calendarHolidayType.HolidayDescription;
            }

            if (holidayTypes.TryGetValue(holidayTypeId, out string value))
            {
                return LocalizeKeyCode(value, ObroRio.EasyAccess.Common.Localization.Model.CalendarDetail.HolidayType.EnumNames.ResourceManager);
            }

            return string.Empty;
        }

        #endregion
    }
}
