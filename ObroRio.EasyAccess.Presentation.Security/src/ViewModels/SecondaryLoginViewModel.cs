/*
 * Drives a secondary login dialog: the user enters a login name and password, and LoginCommand
 * checks them through the current-user manager. The outcome is reported either as a localized
 * error message or as a messenger broadcast. Which message is sent on success or cancel depends on
 * IsChangeLockingPlanMode, which callers must set before the command runs. SetRequestMsg copies
 * the transaction flag from the incoming request. Credentials are cleared after a successful login
 * or a cancel, but kept after a failure so the user can correct them.
 */
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Localization.Presentation.Login;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Security.ViewModels
{
    public class SecondaryLoginViewModel : ViewModelBase
    {
        private readonly ICurrentUserManager userManager;
        private readonly ILogger logger;
        private string loginName = string.Empty;
        private string password = string.Empty;
        private string errorMessage;
        private ICommand loginCommand;
        private ICommand cancelCommand;
        private bool isChangeLockingPlanMode;
        private bool isForTransactions;

        public string LoginName
        {
            get { return this.loginName; }

            set
            {
                this.loginName = value;

                this.RaisePropertyChanged(() => this.LoginName);
            }
        }

        public string Password
        {
            get { return this.password; }

            set
            {
                this.password = value;

                this.RaisePropertyChanged(() => this.Password);
            }
        }

        public string ErrorMessage
        {
            get { return this.errorMessage; }

            private set
            {
                this.errorMessage = value;

                this.RaisePropertyChanged(() => this.ErrorMessage);
            }
        }

        public bool IsChangeLockingPlanMode
        {
            get { return this.isChangeLockingPlanMode; }
            set
            {
                this.isChangeLockingPlanMode = value;
                this.RaisePropertyChanged(() => this.IsChangeLockingPlanMode);
            }
        }

        public bool IsForTransactions
        {
            get { return this.isForTransactions; }
            private set { this.Set(() => IsForTransactions, ref this.isForTransactions, value); }
        }

        public SecondaryLoginViewModel(ICurrentUserManager userManager, ILogger logger)
        {
            if (userManager == null) throw new System.ArgumentNullException("userManager");

            this.userManager = userManager;
            this.logger = logger;
        }

        public ICommand LoginCommand
        {
            // The command is created once on first read and cached; it can run only while
            // LoginName holds non-whitespace text, as CanExecute checks.
            get { return this.loginCommand ?? (this.loginCommand = new SafeRelayCommand(new System.Action(SecondaryLogin), new System.Func<bool>(CanExecute))); }
        }

        public ICommand CancelCommand
        {
            // Cancel has no execute condition and, unlike LoginCommand, is given the logger.
            get { return cancelCommand ?? (cancelCommand = new SafeRelayCommand(new System.Action(SecondaryLoginCancel), logger)); }
        }

        private void SecondaryLogin()
        {
            var loginResult = this.userManager.SecondaryLogin(this.LoginName, this.Password);

            switch (loginResult)
            {
                case LoginResult.Success:
                    ErrorMessage = string.Empty;
                    // In locking-plan-change mode, success is reported as a change message
                    // carrying true; otherwise a general LoginMessage is broadcast.
                    if (this.isChangeLockingPlanMode)
                    {
                        MessengerInstance.Send(new SecondaryLoginOnLockingPlanChangeMessage(true));
                    }
                    else
                    {
                        MessengerInstance.Send(new LoginMessage());
                    }
                    // Clearing empties LoginName, which also makes the login command unavailable
                    // until a new name is typed.
                    ClearCredentials();
                    break;
                case LoginResult.FailureWrongLogin:
                    ErrorMessage = LoginStrings.LoginFailedIncorrectLoginMessage;
                    break;
                case LoginResult.FailureNoPermissions:
                    ErrorMessage = LoginStrings.LoginFailedNoPermissionsMessage;
                    break;
                // Any other LoginResult value falls back to the unknown-reason text, and the
                // entered credentials are kept.
                default:
                    ErrorMessage = LoginStrings.LoginFailedUnknownReasonMessage;
                    break;
                    
            }
        }

        private void SecondaryLoginCancel()
        {
            this.ErrorMessage = string.Empty;
            if (this.isChangeLockingPlanMode)
            {
                // Cancel mirrors success by sending the same change message type, but with false,
                // so the listener can tell the two outcomes apart.
                MessengerInstance.Send(new SecondaryLoginOnLockingPlanChangeMessage(false));
            }
            else
            {
                MessengerInstance.Send(new CloseSecondaryLoginMessage());
            }


            this.ClearCredentials();
        }

        private bool CanExecute()
        {
            return !string.IsNullOrWhiteSpace(this.LoginName);
        }

        private void ClearCredentials()
        {
            // The chained assignment sets Password first and then LoginName, and each raises its
            // own change notification.
            this.LoginName = this.Password = string.Empty;
        }

        public void SetRequestMsg(SecondaryLoginMessage msg)
        {
            // Set stores the value through the base class helper, which takes care of the change
            // notification for IsForTransactions.
            IsForTransactions = msg.IsForTransactions;
        }
    }
}
