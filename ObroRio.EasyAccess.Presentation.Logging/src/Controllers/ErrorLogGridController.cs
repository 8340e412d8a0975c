/*
 * Registers the error log grid with the Autofac-scoped base grid controller under the sealed
 * service name ErrorLogGrid.
 */
using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Controllers;

namespace ObroRio.EasyAccess.Presentation.Logging.Controllers
{
    public class ErrorLogGridController : GridControllerWithChildScope
    {
        public sealed override string ServiceName { get { return "ErrorLogGrid"; } }

        public ErrorLogGridController(ILifetimeScope scope)
            : base(scope)
        { }
    }
}
