/*
 * Backs the detail view of a user with a list of role items and a check on whether the opened user
 * is the one logged in. InitializeObjects builds the Roles list from the role ids the user manager
 * returns. Validate asks the entity view model about an empty password before running base
 * validation.
 */
namespace ObroRio.EasyAccess.Presentation.Security.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Common.Localization;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Data.Model.Security;
    using ObroRio.EasyAccess.Presentation.Common.Utils;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    using Utility.Logging;

    /// <summary>
    /// A view model for the detail view of an user.
    /// </summary>
    public sealed class UserDetailViewModel : DetailViewModel<UserViewModel, User>
    {
        private readonly IUserManager usersManager;

        private readonly ICurrentUserManager currentUserManager;

        public UserDetailViewModel(
            ILogger logger, 
            IUserManager usersManager, 
            ICurrentUserManager currentUserManager,
            IInfoBarService infobarService,
            IUiServicesFacade uiServices)
            : base(logger, infobarService, uiServices)
        {
            if (usersManager == null)
            {
                throw new System.ArgumentNullException("usersManager");
            }

            this.usersManager = usersManager;
            // Stored without a null check, unlike usersManager, and IsCurrentUserOpened calls it
            // directly.
            this.currentUserManager = currentUserManager;
        }

        /// <summary>
        /// Null until InitializeObjects runs.
        /// </summary>
        public ObservableCollection<RoleItem> Roles { get; private set; }

        public override void InitializeObjects()
        {
            this.InitRoles();
        }

        public override bool Validate()
        {
            // A false answer stops validation at once and returns false without running base
            // validation.
            if (!this.EntityViewModel.ShouldContinueOnEmptyPassword())
            {
                return false;
            }

            return base.Validate();
        }

        public bool IsCurrentUserOpened
        {
            get
            {
                // Compares the entity's id with the logged-in user's id.
                return this.EntityViewModel.Id == this.currentUserManager.GetCurrentUserId();
            }
        }

        private void InitRoles()
        {
            // Only the keys are used below; each RoleItem gets the id and the manager, not the
            // name.
            IDictionary<int, string> roleIds = this.usersManager.GetRoleIdsAndNames(true);

            var currentRoles = new ObservableCollection<RoleItem>();
            foreach (var roleId in roleIds)
            {
                currentRoles.Add(new RoleItem(roleId.Key, this.usersManager));
            }

            // Replaces the whole collection on each call instead of updating the existing one.
            this.Roles = new ObservableCollection<RoleItem>(currentRoles);
        }
    }
}
