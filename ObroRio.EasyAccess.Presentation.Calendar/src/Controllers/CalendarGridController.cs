/*
 * Builds on the shared grid controller for the calendar grid and adds only its service name. That
 * name is sealed, so derived classes cannot replace it.
 */
namespace ObroRio.EasyAccess.Presentation.Calendar.Controllers
{
    using Autofac;

    using global::ObroRio.EasyAccess.Common.Core.Philosophy;

    using Presentation.Common.Controllers;
    using Presentation.Common.Modularity;

    [PhilosophySpecific]
    public class CalendarGridController : GridControllerBase
    {
        public override sealed string ServiceName
        {
            get
            {
                return "CalendarGrid";
            }
        }

        public CalendarGridController(IChildScopeManager scopeManager) : base(scopeManager)
        {
        }
    }
}
