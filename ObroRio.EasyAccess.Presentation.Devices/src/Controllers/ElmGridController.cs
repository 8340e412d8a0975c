/*
 * Registers the ELM grid controller under the service name "ElmGrid" and passes its lifetime scope
 * to the shared grid base.
 */
using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Controllers;

namespace ObroRio.EasyAccess.Presentation.Devices.Controllers
{
    public class ElmGridController : GridControllerWithChildScope
    {
        public ElmGridController(ILifetimeScope scope)
            : base(scope)
        {
        }

        public override string ServiceName => "ElmGrid";
    }
}
