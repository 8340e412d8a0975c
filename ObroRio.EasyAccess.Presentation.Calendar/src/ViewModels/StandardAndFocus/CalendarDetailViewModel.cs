/*
 * Adapts the calendar detail view model for the Standard and Focus philosophies, where dates only
 * repeat yearly. Selecting a date toggles it: an existing detail on the same month and day is
 * removed, and otherwise a yearly-repeating detail with the selected holiday type is added. The
 * series type list holds only the repetitive entry, and no error info bar message is supplied.
 */
namespace ObroRio.EasyAccess.Presentation.Calendar.ViewModels.StandardAndFocus
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;

    using Autofac;

    using global::ObroRio.EasyAccess.Common.Core.Philosophy;
    using global::ObroRio.EasyAccess.Common.Core.Services;
    using global::ObroRio.EasyAccess.Common.Localization.Model.CalendarDetail;
    using global::ObroRio.EasyAccess.Common.Services;
    using global::ObroRio.EasyAccess.Common.Services.Security;

    using Data.Model.Calendars;

    using Presentation.Common.Commands;
    using Presentation.Common.ViewModels;

    using Utility.Logging;

    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public class CalendarDetailViewModel : ViewModels.CalendarDetailViewModel
    {
        public CalendarDetailViewModel(ICalendarManager calendarManager, ILogger logger, IInfoBarService infobarService, ICurrentUserManager currentUserManager, IUiServicesFacade uiServices)
            : base(calendarManager, logger, infobarService, currentUserManager, uiServices)
        {
            // Series types are filled during construction, after the base constructor has run.
            this.InitializeSeriesTypes();
        }

        protected override void OnDateSelected(DateTime selectedDate)
        {
            // Matching ignores the year, because every detail added here repeats yearly; selecting
            // 2024-03-15 matches a stored 2021-03-15 detail and removes it.
            var correspondingDate = this.EntityViewModel.Details.FirstOrDefault(c => c.ColoredDate.Month == selectedDate.Month && c.ColoredDate.Day == selectedDate.Day);

            if (correspondingDate != null)
            {
                this.EntityViewModel.Details.Remove(correspondingDate);
                return;
            }

            var newDate = new CalendarDetail
                              {
                                  Date = selectedDate,
                                  HolidayTypeId = this.SelectedHolidayTypeId,
                                  RepeatYearly = true,
                                  CalendarId = this.EntityViewModel.Id
                              };
            // A second CalendarDetail with equal values is built so the date view model receives
            // two distinct objects for its first two arguments rather than one shared reference.
            var acceptedDate = new CalendarDetail
            {
                Date = newDate.Date,
                HolidayTypeId = newDate.HolidayTypeId,
                RepeatYearly = newDate.RepeatYearly,
                CalendarId = newDate.CalendarId
            };

            this.EntityViewModel.Details.Add(new CalendarDateViewModel(newDate, acceptedDate, false));
        }

        protected override void RaiseAllHolidayProperty()
        {
            // Only HolidayType1 is raised, so just that holiday-type property notifies bindings.
            this.RaisePropertyChanged("HolidayType1");
        }

        protected override string GetDefaultSeriesType()
        {
            return ObroRio.EasyAccess.Common.Localization.Model.CalendarDetail.SeriesType.EnumNames.Repetitive;
        }

        protected override string GetErrorInfoBarMessage()
        {
            return null;
        }

        private void InitializeSeriesTypes()
        {
            this.SeriesTypes = new ObservableCollection<string>
                              {
                                  ObroRio.EasyAccess.Common.Localization.Model.CalendarDetail.SeriesType.EnumNames.Repetitive
                              };
        }
    }
}
