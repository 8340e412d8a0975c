/*
 * Provides the calendar grid view model for the Standard and Focus philosophies. It adds no
 * behaviour of its own. Its constructor passes the logger, calendar, component and job managers,
 * unit of work, UI services, shell commands, current user manager and grid query straight to the
 * shared base grid view model.
 */
namespace ObroRio.EasyAccess.Presentation.Calendar.ViewModels.StandardAndFocus
{
    using Autofac;

    using global::ObroRio.EasyAccess.Common.Core.Philosophy;
    using global::ObroRio.EasyAccess.Common.Core.Services;
    using global::ObroRio.EasyAccess.Common.Services;
    using global::ObroRio.EasyAccess.Common.Services.Security;

    using Data.ReadStore.Calendars;

    using Presentation.Common.Commands;

    using Utility.Logging;

    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public class CalendarGridViewModel : ViewModels.CalendarGridViewModel
    {
        public CalendarGridViewModel(ILogger logger, ICalendarManager calendarManager, IComponentsManager componentsManager, IJobManager jobsManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices, IShellCommands shellCommands, ICurrentUserManager currentUserManager, ICalendarGridQuery dataQuery)
            : base(logger, calendarManager, componentsManager, jobsManager, unitOfWork, uiServices, shellCommands, currentUserManager, dataQuery)
        {
        }
    }
}
