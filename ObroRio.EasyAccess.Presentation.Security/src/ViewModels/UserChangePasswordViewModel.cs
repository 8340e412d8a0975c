namespace ObroRio.EasyAccess.Presentation.Security.ViewModels
{
    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Presentation.Common.Messages;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    using Utility.Logging;

    public class UserChangePasswordViewModel : UserRoleViewModel
    {
        public UserChangePasswordViewModel(
            IMessageBoxService messageBoxService, 
            ICurrentUserManager currentUserManager, 
            IInfoBarService infobarService, 
            ILogger logger)
            : base(messageBoxService, currentUserManager, infobarService, logger)
        {
            // The dialog opens directly in edit mode, since changing a password is its only
            // purpose.
            this.IsInEditMode = true;
        }

        /// <summary>
        /// Called when changing the password has finished. The view is closed.
        /// </summary>
        /// <param name="successful">
        /// True if successful.
        /// </param>
        protected override void OnChangingPasswordFinished(bool successful)
        {
            base.OnChangingPasswordFinished(successful);
            // The close message goes out whether or not the change succeeded.
            this.MessengerInstance.Send(new CloseChangePasswordMessage());

            // Exit edit mode, because the entity has been re-set, so return the the get mode.
            this.IsInEditMode = false;
        }
    }
}
