/*
 * Holds the two view elements shown on the backstage user page, the user detail view and the
 * reset-password view. SetUserDetailViews replaces both, and each setter raises a change
 * notification so the bound content refreshes.
 */
namespace ObroRio.EasyAccess.Presentation.Security.ViewModels
{
    using System.Windows;

    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    public class UserBackstageViewModel : ViewModelBase
    {
        private FrameworkElement userDetailView;

        private FrameworkElement userResetPasswordView;

        /// <summary>
        /// The setter is private, so SetUserDetailViews is the only way to change it.
        /// </summary>
        public FrameworkElement UserDetailView
        {
            get
            {
                return this.userDetailView;
            }

            private set
            {
                this.userDetailView = value;
                this.RaisePropertyChanged(() => this.UserDetailView);
            }
        }

        public FrameworkElement UserResetPasswordView
        {
            get
            {
                return this.userResetPasswordView;
            }

            private set
            {
                this.userResetPasswordView = value;
                this.RaisePropertyChanged(() => this.UserResetPasswordView);
            }
        }

        public void SetUserDetailViews(FrameworkElement userDetail, FrameworkElement resetPassword)
        {
            this.UserDetailView = userDetail;
            this.UserResetPasswordView = resetPassword;
        }
    }
}
