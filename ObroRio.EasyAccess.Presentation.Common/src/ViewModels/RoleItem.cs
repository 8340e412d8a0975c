/*
 * Wraps a role id for display. Name is not cached: each read asks the user manager to localize the
 * id with the role names resource manager.
 */
using ObroRio.EasyAccess.Common.Localization.Model.Security;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Utils;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    public class RoleItem : ViewModelBase
    {
        private readonly IUserManager userManager;
        public int Id { get; }
        public string Name { get { return userManager.GetRoleLocalization(this.Id, ObroRio.EasyAccess.Common.Localization.Model.Security.Role.EnumNames.ResourceManager); } }

        public RoleItem(int id, IUserManager userManager)
        {
            this.Id = id;
            this.userManager = userManager;
        }
    }
}
