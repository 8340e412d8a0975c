/*
 * Builds on the shared detail controller to drive the calendar detail dialog. After base
 * preparation, it casts the view model to the calendar detail view model and sets the dialog
 * title. The title is the add title for a new calendar, or an edit title formatted with the
 * calendar's name. It then initializes default values and clears the info bar.
 */
namespace ObroRio.EasyAccess.Presentation.Calendar.Controllers
{
    using System.ComponentModel;

    using Autofac;

    using global::ObroRio.EasyAccess.Common.Core.Philosophy;
    using global::ObroRio.EasyAccess.Common.Localization.Presentation.Time.Calendar;

    using Data.Model.Calendars;

    using ViewModels;

    using Presentation.Common.Controllers;
    using Presentation.Common.Modularity;

    [PhilosophySpecific]
    public class CalendarDetailController : DetailControllerBase<CalendarViewModel, Calendar>
    {
        public CalendarDetailController(IChildScopeManager scopeManager)
            : base(scopeManager)
        {
        }

        public override string ServiceName
        {
            get { return "CalendarDetail"; }
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            // Base preparation runs first, so the title and defaults below are applied after
            // whatever the base class sets.
            base.PrepareViewModel(lifetimeScope, viewModel, initializeParameter);

            // A direct cast throws on a view model of another type instead of yielding null, so
            // the check below only skips a null argument.
            var calendarDetailViewModel = (CalendarDetailViewModel)viewModel;
            if (calendarDetailViewModel != null)
            {
                // When adding there is no name yet; when editing, the calendar's Name fills the
                // edit title's format placeholder.
                calendarDetailViewModel.DialogTitle = calendarDetailViewModel.IsAdding
                                                      ? CalendarStrings.AddCalendarDetailsTitle
                                                      : string.Format(CalendarStrings.EditCalendarDetailsTitle, calendarDetailViewModel.EntityViewModel.Name);
                calendarDetailViewModel.InitializeDefaultValues();
                calendarDetailViewModel.ClearInfoBar();
            }
        }
    }
}
