/*
 * Binds the generic assignment-detail controller base to the user locking-plan assignment view
 * model, the user view model and the User entity, and publishes it under the service name
 * UserAssignLockingplansDetail; the class adds only the constructor and this name.
 */
using Autofac;
using ObroRio.EasyAccess.Data.Model.Security;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Security.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Security.Controllers
{
    public class UserAssignLockingplansDetailController : AssignmentDetailControllerBase<UserAssignLockingplansViewModel, UserViewModel, User>
    {
        public UserAssignLockingplansDetailController(IChildScopeManager scopeManager)
            : base(scopeManager)
        {
        }

        public override string ServiceName
        {
            get { return "UserAssignLockingplansDetail"; }
        }
    }
}
