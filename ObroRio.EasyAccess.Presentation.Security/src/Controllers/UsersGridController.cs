/*
 * Grid controller registered under the service name UsersGrid. It passes its lifetime scope
 * unchanged to GridControllerWithChildScope, which provides all other behaviour.
 */
namespace ObroRio.EasyAccess.Presentation.Security.Controllers
{
    using Autofac;
    using ObroRio.EasyAccess.Presentation.Common.Controllers;

    public class UsersGridController : GridControllerWithChildScope
    {
        public UsersGridController(ILifetimeScope scope)
            : base(scope)
        {
        }

        public override string ServiceName
        {
            get
            {
                return "UsersGrid";
            }
        }
    }
}
