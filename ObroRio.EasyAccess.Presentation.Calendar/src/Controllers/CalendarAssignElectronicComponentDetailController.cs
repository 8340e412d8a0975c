/*
 * Connects the calendar's electronic-component assignment detail screen to the shared assignment
 * detail controller. It fixes the assignment view model, calendar view model and calendar entity
 * types, and adds only a service name.
 */
namespace ObroRio.EasyAccess.Presentation.Calendar.Controllers
{
    using Autofac;

    using Data.Model.Calendars;

    using Presentation.Calendar.ViewModels;
    using Presentation.Common.Controllers;
    using Presentation.Common.Modularity;

    public class CalendarAssignElectronicComponentDetailController
        : AssignmentDetailControllerBase
            <CalendarAssignElectronicComponentViewModel, CalendarViewModel, Calendar>
    {
        public CalendarAssignElectronicComponentDetailController(IChildScopeManager scopeManager)
            : base(scopeManager)
        {
        }

        public override string ServiceName
        {
            // Each controller here returns its own service-name string.
            get { return "CalendarAssignElectronicComponentDetail"; }
        }
    }
}
