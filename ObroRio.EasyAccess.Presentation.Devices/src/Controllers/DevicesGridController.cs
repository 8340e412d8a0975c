/*
 * Registers the devices grid controller under the service name "DevicesGrid" and passes its
 * lifetime scope to the shared grid base.
 */
using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Controllers;


namespace ObroRio.EasyAccess.Presentation.Devices.Controllers
{
    public class DevicesGridController : GridControllerWithChildScope
    {
        public override string ServiceName => "DevicesGrid";

        public DevicesGridController(ILifetimeScope scope) : base(scope)
        {
        }
    }

}
