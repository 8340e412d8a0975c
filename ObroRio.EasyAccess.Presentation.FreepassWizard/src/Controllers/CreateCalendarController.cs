/*
 * Controller of the FocusPro freepass wizard's CreateCalendar step. It names the step's single
 * view service, and while the page's view model is prepared it resolves a calendar entity view
 * model in the step's lifetime scope and hands it to the navigation page.
 */
using Autofac;
using Autofac.Core;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Presentation.Calendar.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Wizard;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Presentation.FreepassWizard.Controllers
{
    /// <summary>
    /// Wizard step that opens a new calendar for editing; the step's view model receives the
    /// calendar entity view model built here, as the component time profile step does.
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class CreateCalendarController : WizardControllerBase
    {
        public override IEnumerable<string> ViewServiceNames
        {
            get
            {
                return new List<string>(new string[] { "CreateCalendar" });
            }
        }

        public override string ServiceName
        {
            get
            {
                return "CreateCalendar";
            }
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, System.ComponentModel.INotifyPropertyChanged viewModel)
        {
            base.PrepareViewModel(lifetimeScope, viewModel);

            // The calendar view model is resolved with OwnsUnitOfWork set to true.
            TypedParameter viewModelParameters = new TypedParameter(typeof(ViewModelParameters), new ViewModelParameters { OwnsUnitOfWork = true });

            // Tracking is switched on in this scope before the resolve, so the calendar view model
            // is built while change tracking is on.
            lifetimeScope.Resolve<UnitOfWorkTracking>().NoTracking = false;
            CalendarViewModel calendarViewModel = ComponentResolver.ResolveNamed<CalendarViewModel>(lifetimeScope, "CalendarDetail.EntityViewModel", viewModelParameters);

            (NavigationPage as Presentation.Common.Capabilities.IDetailViewModel<CalendarViewModel>).EntityViewModel = calendarViewModel;
        }
    }
}
