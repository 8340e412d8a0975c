/*
 * Controller for the user role view, resolved by UserBackstageController under the name
 * ServiceName returns and initialized there with a null parameter. It overrides NoTracking to
 * return false, and ControllerBase decides what that flag switches.
 */
namespace ObroRio.EasyAccess.Presentation.Security.Controllers
{
    using ObroRio.EasyAccess.Presentation.Common.Controllers;
    using Data.Model.Security;

    using Presentation.Common.ViewModels;
    using ObroRio.EasyAccess.Presentation.Common.Modularity;

    public class UserRoleController : ControllerBase
    {
        public UserRoleController(ISameScopeManager scopeManager)
            : base(scopeManager)
        {
        }

        public override string ServiceName
        {
            get
            {
                return "UserRole";
            }
        }

        protected override bool NoTracking
        {
            get
            {
                return false;
            }
        }
    }
}
