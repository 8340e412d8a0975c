/*
 * Detail controller for a User entity shown through UserViewModel. All other behaviour comes from
 * DetailControllerBase; this class only supplies the service name UserBackstageController uses
 * both to resolve it and to address its open message.
 */
namespace ObroRio.EasyAccess.Presentation.Security.Controllers
{
    using ObroRio.EasyAccess.Presentation.Common.Controllers;
    using ObroRio.EasyAccess.Data.Model.Security;
    using ObroRio.EasyAccess.Presentation.Security.ViewModels;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;
    using ObroRio.EasyAccess.Presentation.Common.Modularity;

    public class UserBackstageDetailController : DetailControllerBase<UserViewModel, User>
    {
        public UserBackstageDetailController(ISameScopeManager scopeManager)
            : base(scopeManager)
        {
        }

        public override string ServiceName
        {
            get { return "UserBackstageDetail"; }
        }
    }
}
