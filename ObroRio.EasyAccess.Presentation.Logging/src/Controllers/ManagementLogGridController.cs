/*
 * Registers the management log grid with the Autofac-scoped base grid controller under the sealed
 * service name ManagementLogGrid.
 */
using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Controllers;

namespace ObroRio.EasyAccess.Presentation.Logging.Controllers
{
    public class ManagementLogGridController : GridControllerWithChildScope
    {
        public sealed override string ServiceName { get { return "ManagementLogGrid"; } }

        public ManagementLogGridController(ILifetimeScope scope)
            : base(scope)
        { }
    }
}
