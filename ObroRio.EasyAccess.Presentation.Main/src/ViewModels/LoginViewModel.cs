/*
 * Backs a login screen. On construction it loads the locking plans the current license allows,
 * preselects one and prefills the last user name. LoginName, Password and SelectedLockingPlanId
 * are bound and raise change notifications. LoginCommand passes them to the user manager and turns
 * the result into a message or an error text. The command stays disabled until a name and a plan
 * are present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Licensing;
using ObroRio.EasyAccess.Common.Localization.Presentation.Login;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Lockingplan.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Main.ViewModels
{
    public class LoginViewModel : ViewModelBase
    {
        private readonly ICurrentUserManager currentUserManager;
        private readonly ILockingplanManager lockingPlanManager;
        private readonly ILicensingManager licensingManager;
        private string password = string.Empty;
        private readonly List<LockingPlanInfoViewModel> lockingPlans;

        private string loginName;

        private int selectedLockingPlanId;
        private string errorMessage;
        private ICommand loginCommand;

        public LoginViewModel(
            ICurrentUserManager currentUserManager,
            ILockingplanManager lockingPlanManager,
            ILicensingManager licensingManager)
        {
            if (currentUserManager == null)
            {
                throw new ArgumentNullException("currentUserManager");
            }

            if (lockingPlanManager == null)
            {
                throw new ArgumentNullException("lockingPlanManager");
            }

            this.currentUserManager = currentUserManager;
            this.lockingPlanManager = lockingPlanManager;
            this.licensingManager = licensingManager;

            // The list must exist before InitLockingPlans runs, because that method appends to it.
            this.lockingPlans = new List<LockingPlanInfoViewModel>();
            this.InitLockingPlans();

            // Assigned to the field rather than the property, so no change notification is raised
            // during construction.
            this.loginName = this.currentUserManager.GetLastLoggedInUser();
        }

        private void InitLockingPlans()
        {
            // The license decides which plans are offered. A missing license is treated as demo.
            ILicenseInfo license = this.licensingManager.GetCurrentLicense();

            // With no license, demoMode is true and mechanicsMode is false. With a license, both
            // flags come straight from it.
            bool demoMode = license == null || license.IsDemo;
            bool mechanicsMode = license != null && license.IsMechanics;

            // The plans are materialised once, so the view-model loop and the two lookups below
            // all work on the same sequence.
            LockingPlanInfo[] visibleLockingPlans = this.lockingPlanManager.GetAllLockingplanInfos(demoMode, mechanicsMode).ToArray();

            foreach (var plan in visibleLockingPlans)
            {
                this.lockingPlans.Add(new LockingPlanInfoViewModel(this.currentUserManager, plan));
            }

            string lastLockingPlanNumber = this.currentUserManager.GetLastUsedLockingPlanNumber();
            // The stored plan number is matched against the visible plans, and the plan's Id
            // becomes the selection.
            var lastLockingPlan = visibleLockingPlans.FirstOrDefault(l => l.LockingPlanNumber == lastLockingPlanNumber);
            if (lastLockingPlan != null)
            {
                this.selectedLockingPlanId = lastLockingPlan.Id;
            }
            else
            {
                // Fallback when the last plan is not visible or none was stored.
                var defaultLockingPlan = visibleLockingPlans.FirstOrDefault(plan => plan.LockingPlanNumber == "80000");
                if (defaultLockingPlan == null)
                {
                    // With neither plan found, selectedLockingPlanId keeps its default of 0.
                    // CanExecute reads 0 as "nothing selected", so login stays disabled until the
                    // user picks a plan.
                    return;
                }

                this.selectedLockingPlanId = defaultLockingPlan.Id;
            }
        }

        public string LoginName
        {
            get
            {
                return this.loginName;
            }

            set
            {
                this.loginName = value;
                this.RaisePropertyChanged(() => this.LoginName);
            }
        }

        public string Password
        {
            get
            {
                return this.password;
            }

            set
            {
                this.password = value;
                this.RaisePropertyChanged(() => this.Password);
            }
        }

        public IEnumerable<LockingPlanInfoViewModel> LockingPlans
        {
            get
            {
                // A new list is returned on each read, so callers cannot change the internal
                // collection.
                return new List<LockingPlanInfoViewModel>(lockingPlans);
            }
        }

        public int SelectedLockingPlanId
        {
            get
            {
                return this.selectedLockingPlanId;
            }

            set
            {
                // Equal values return early and raise no PropertyChanged.
                if (this.selectedLockingPlanId == value)
                {
                    return;
                }

                this.selectedLockingPlanId = value;
                this.RaisePropertyChanged(() => this.SelectedLockingPlanId);
            }
        }

        public string ErrorMessage
        {
            get
            {
                return this.errorMessage;
            }

            set
            {
                this.errorMessage = value;
                this.RaisePropertyChanged(() => this.ErrorMessage);
            }
        }

        public string Version
        {
            get
            {
                return SeaSystemInfo.GetApplicationVersion();
            }
        }

        public ICommand LoginCommand
        {
            get
            {
                // The command is created on first access and then cached, so every binding gets
                // the same instance.
                return loginCommand ?? (loginCommand = new SafeRelayCommand(LoginCommandExecute, CanExecute));
            }
        }

        private void LoginCommandExecute()
        {
            // The selected Id is passed along with the credentials, so the login applies to that
            // plan.
            var result = this.currentUserManager.Login(this.LoginName, this.Password, this.SelectedLockingPlanId);

            switch (result)
            {
                case LoginResult.Success:
                    this.ErrorMessage = string.Empty;
                    // A blank error text is set before the success message is sent, which clears
                    // any earlier failure text.
                    base.MessengerInstance.Send(new LoginMessage());
                    break;
                case LoginResult.SecondaryLoginRequired:
                    // This branch sends its message without touching ErrorMessage, so an earlier
                    // failure text stays visible.
                    base.MessengerInstance.Send(new SecondaryLoginMessage(false, false));
                    break;
                case LoginResult.FailureWrongLogin:
                    this.ErrorMessage = LoginStrings.LoginFailedIncorrectLoginMessage;
                    break;
                case LoginResult.FailureNoPermissions:
                    this.ErrorMessage = LoginStrings.LoginFailedNoPermissionsMessage;
                    break;
                case LoginResult.FailureLockingPlanIsDisabled:
                    this.ErrorMessage = LoginStrings.LoginFailedLockingPlanDisabled;
                    break;
                // Any result value not listed above falls here.
                default:
                    this.ErrorMessage = LoginStrings.LoginFailedUnknownReasonMessage;
                    break;
            }
        }

        private bool CanExecute()
        {
            // A null, empty or whitespace-only name, or a plan Id of 0, keeps the command
            // disabled.
            return !string.IsNullOrWhiteSpace(this.LoginName) && this.SelectedLockingPlanId != 0;
        }
    }
}
