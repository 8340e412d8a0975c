/*
 * Keeps the session state of the signed-in user: who is logged in, which locking plan is open, an
 * optional second user, the permitted action sets and the license. Login checks the login name and
 * password, reloads the license and passes to the private SwitchLockingplan. SwitchLockingplan
 * checks plan access and status, then either stops with SecondaryLoginRequired or calls
 * PrepareCurrentUser. PrepareCurrentUser fills the user and plan fields, rebuilds permissions,
 * stores the login in the registry and runs the cleanup managers. Getters return these cached
 * fields, which default to 0, null or empty strings before any login. Writes open their own
 * editing scope and resolve a repository and unit of work from it.
 */
namespace ObroRio.EasyAccess.Common.Services.Security
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Data;
    using Data.ActionSets;
    using ObroRio.EasyAccess.Data.DataLayer.ModelExtensions;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Application;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Licensing;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.LockingPlans;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Logging;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Security;
    using ObroRio.EasyAccess.Common.Core.LifeTimeScope;
    using ObroRio.EasyAccess.Common.Core.WindowsRegistry;
    using ObroRio.EasyAccess.Common.Licensing;
    using ObroRio.EasyAccess.Data.Model.Licensing;
    using ObroRio.EasyAccess.Data.Model.LockingPlans;
    using ObroRio.EasyAccess.Data.Model.Logging;
    using ObroRio.EasyAccess.Data.Model.Security;
    using ObroRio.EasyAccess.Data.Model.UserPreferences;
    using Localization.Services;
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Common.Core.Helpers;

    
    public class CurrentUserManager : ICurrentUserManager
    {
        private const string LastUserRegistryKey = "LastUser";
        private const string DefaultUserName = "sea";
        /// <summary>
        /// Role id used for admin rights. GetActionSetForRole maps the same id to AdminActionSet,
        /// and administrators skip both the plan access check and the four-eyes second login.
        /// </summary>
        private const int AdministratorRoleId = 5;

        private readonly IClientIdStore clientIdStore;
        private readonly ILicenseKeyProvider licenseKeyProvider;
        private readonly ILicenseRepository licenseRepository;
        private readonly IEditingScopeProvider scopeProvider;
        private readonly ILastUsedLockingPlanSettings lastUsedLockingPlanSettings;

        private readonly IUserRepository userRepository;
        private readonly ILockingplanRepository lockingPlanRepository;
        private readonly IUserApplicationSettingsRepository settingsRepository;
        private readonly ITransactionCleanUpManager transactionCleanUpManager;
        private readonly IJobCleanUpManager jobCleanUpManager;
        private readonly UserRegistrySettings userRegistrySettings;

        /// <summary>
        /// Starts as an empty read-only list, so CanExecute returns false for every permission
        /// until a session is set up. PrepareCurrentUser then replaces it with a new read-only
        /// wrapper instead of changing it in place.
        /// </summary>
        private IList<PermittedActionSet> permittedActionSets;

        private User currentUser;
        private int currentLockingPlanId;
        private bool currentLockingPlanIsSeaNet;

        /// <summary>
        /// primaryUser and primaryLockingPlanId hold a pending login. SwitchLockingplan sets them
        /// when a plan needs a second user, SecondaryLogin reads them, and PrepareCurrentUser
        /// clears them once the session is set up.
        /// </summary>
        private User primaryUser;
        private int primaryLockingPlanId;
        /// <summary>
        /// Set only through SecondaryLogin; a plain plan switch resets it to null.
        /// </summary>
        private User secondaryUser;

        /// <summary>
        /// This field and the ones below are copied from the open plan by
        /// RefreshCurrentLockingplanCache, so the getters need no repository call.
        /// </summary>
        private Philosophy currentLockingPlanPhilosophy;
        private int currentCompanyCode;
        private string currentLockingPlanName;
        private string currentLockingPlanNumber;

        public IList<PermittedActionSet> PermittedActionSets
        {
            get { return this.permittedActionSets; }
        }

        public int CurrentLockingEventsConservationTime { get; private set; }

        public bool CurrentLockingEventsConservationTimeEnabled { get; private set; }

        public bool IsRestoreRestart { get; private set; }

        public ILicenseInfo CurrentLicense { get; private set; }
        
        public CurrentUserManager(
            IUserRepository userRepository,
            ILockingplanRepository lockingPlanRepository,
            IUserApplicationSettingsRepository settingsRepository,
            ITransactionCleanUpManager transactionCleanUpManager,
            IJobCleanUpManager jobCleanUpManager,
            IClientIdStore clientIdStore,
            ILicenseKeyProvider licenseKeyProvider,
            ILicenseRepository licenseRepository,
            IEditingScopeProvider scopeProvider,
            ILastUsedLockingPlanSettings lastUsedLockingPlanSettings)
        {
            this.userRepository = userRepository;
            this.lockingPlanRepository = lockingPlanRepository;
            this.settingsRepository = settingsRepository;
            this.transactionCleanUpManager = transactionCleanUpManager;
            this.jobCleanUpManager = jobCleanUpManager;
            this.clientIdStore = clientIdStore;
            this.licenseKeyProvider = licenseKeyProvider;
            this.licenseRepository = licenseRepository;
            this.scopeProvider = scopeProvider;
            this.lastUsedLockingPlanSettings = lastUsedLockingPlanSettings;
            // Used only for the last-user value, which is read by GetLastLoggedInUser and written
            // on each session setup.
            this.userRegistrySettings = new UserRegistrySettings(null);

            this.permittedActionSets = new ReadOnlyCollection<PermittedActionSet>(new List<PermittedActionSet>());
        }
        
        public int GetCurrentLockingplanId()
        {
            return currentLockingPlanId;
        }

        public bool IsCurrentLockingPlanSeaNet()
        {
            return currentLockingPlanIsSeaNet;
        }

        public UserApplicationSettings GetCurrentUserApplicationSettings()
        {
            int currentUserId = GetCurrentUserId();
            // When the user has no stored settings, a default object is built but not saved; it is
            // stored only if the caller passes it to SaveCurrentUserApplicationSettings. Before
            // login the user id used here is 0.
            var currentUserSettings = settingsRepository.FindForUser(currentUserId);

            return currentUserSettings ?? CreateNewApplicationSettings(currentUserId);
        }

        public void SaveCurrentUserApplicationSettings(UserApplicationSettings currentUserAppSettings)
        {
            // The save goes through the repository and unit of work resolved from this working
            // scope, not through the injected settingsRepository; the scope is disposed when the
            // block exits.
            using (scopeProvider.BeginWorkingScope())
            {
                var saveUnitOfWork = scopeProvider.Resolve<IUnitOfWork>();
                var saveSettingsRepository = scopeProvider.Resolve<IUserApplicationSettingsRepository>();

                saveSettingsRepository.InsertOrUpdate(currentUserAppSettings);
                saveUnitOfWork.SaveChanges();
            }
        }

        private UserApplicationSettings CreateNewApplicationSettings(int userId)
        {
            // Defaults for a user with no stored settings; the user id is the only value taken
            // from the argument.
            return new UserApplicationSettings
                {
                    CultureId = 1,
                    UserId = userId,
                    DefaultTemplateLanguageOptionId = 1,
                    DefaultTemplatePrintOperationId = 2,
                    DefaultTemplateTextVersionId = 1
                };
        }

        public Philosophy GetCurrentLockingPlanPhilosophy()
        {
            return currentLockingPlanPhilosophy;
        }

        public int GetCurrentUserId()
        {
            return currentUser != null ? currentUser.Id : 0;
        }

        public int GetSecondaryUserId()
        {
            return secondaryUser != null ? secondaryUser.Id : 0;
        }

        public string GetCurrentUserGroupName()
        {
            return currentUser != null ? currentUser.Role.LocKeyCode : string.Empty;
        }

        public int GetCurrentLockingPlanCompanyCode()
        {
            return currentCompanyCode;
        }

        public string GetCurrentUserLogin()
        {
            return currentUser != null ? currentUser.Login : string.Empty;
        }

        public string GetSecondaryUserLogin()
        {
            return secondaryUser != null ? secondaryUser.Login : string.Empty;
        }

        public string GetCurrentUserFirstName()
        {
            return currentUser != null ? currentUser.FirstName : string.Empty;
        }

        public string GetCurrentUserLastName()
        {
            return currentUser != null ? currentUser.LastName : string.Empty;
        }

        public string GetCurrentLockingPlanNumber()
        {
            return currentLockingPlanNumber ?? string.Empty;
        }

        public string GetCurrentLockingPlanName()
        {
            return currentLockingPlanName ?? string.Empty;
        }

        /// <summary>
        /// Unlike the getters above, this method and the next two read currentUser without a null
        /// check, so they may only be called after a successful login.
        /// </summary>
        public bool IsCurrentUserAAdmin()
        {
            return currentUser.RoleId == AdministratorRoleId;
        }

        public bool GetCurrentHasAllLockingPlansPermission()
        {
            return currentUser.HasAllLockingPlanPermission;
        }

        public bool CanCurrentUserSeeTransactions()
        {
            return currentUser.CanSeeTransactions;
        }

        public bool CanSecondaryUserSeeTransactions()
        {
            return secondaryUser != null ? secondaryUser.CanSeeTransactions : false;
        }

        public bool CanExecute(int permission)
        {
            // Checks the permission against the action sets built at the last session setup; one
            // set granting it is enough.
            return this.CanExecute(permission, this.permittedActionSets);
        }

        public LoginResult Login(string loginName, string password, int lockingplanId)
        {
            if (loginName == null)
                throw new ArgumentNullException("loginName");

            if (password == null)
                throw new ArgumentNullException("password");

            // An unknown login and a wrong password write the same access-attempt entry and return
            // the same result, so the caller cannot tell the two apart.
            var user = userRepository.GetUserByLoginName(loginName);

            if (user == null)
            {
                this.SaveLogEntry(loginName, LogEvent.AccessAttempts, string.Format(SystemLogMessage.AccessAttempts, loginName));
                return LoginResult.FailureWrongLogin;
            }

            if (!PasswordHelper.ValidatePassword(user, password))
            {
                this.SaveLogEntry(loginName, LogEvent.AccessAttempts, string.Format(SystemLogMessage.AccessAttempts, loginName));
                return LoginResult.FailureWrongLogin;
            }

            // The license is reloaded before the plan switch, so it is refreshed even when the
            // switch then fails on permissions or plan status.
            this.ReloadLicenseInfo();

            // The public overload is not used because currentUser does not yet hold this user.
            return this.SwitchLockingplan(user, lockingplanId);
        }

        public void LogOut()
        {
            // Stores the open plan number, or an empty string when none is open, for
            // GetLastUsedLockingPlanNumber. The user and plan fields stay set after logout.
            this.lastUsedLockingPlanSettings.SaveLastUsedLockingPlanNumber(GetCurrentLockingPlanNumber());
            this.SaveLogEntry(this.GetCurrentUserLogin(), LogEvent.LogOutOfUser, string.Format(SystemLogMessage.LogOutOfUser, currentLockingPlanNumber));
        }

        public LoginResult SwitchLockingplan(int newLockingplanId, bool logAction = true, bool isNewLockingplan = false)
        {
            // Runs the same checks as Login for the user already logged in; isNewLockingplan skips
            // only the access check, not the disabled-status check.
            return this.SwitchLockingplan(currentUser, newLockingplanId, logAction, isNewLockingplan);
        }

        public LoginResult SecondaryLogin(string loginName, string password)
        {
            if (loginName == null)
                throw new ArgumentNullException("loginName");

            if (password == null)
                throw new ArgumentNullException("password");

            // With no login pending from SwitchLockingplan, the open session becomes the primary
            // one, so a second user can join the current plan. This method therefore needs either
            // a pending login or a logged-in user.
            if (primaryUser == null)
            {
                primaryUser = currentUser;
                primaryLockingPlanId = currentLockingPlanId;
            }
            
            var user = userRepository.GetUserByLoginName(loginName);

            if (user == null)
            {
                this.SaveLogEntry(loginName, LogEvent.AccessAttempts, string.Format(SystemLogMessage.AccessAttempts, loginName));
                return LoginResult.FailureWrongLogin;
            }

            if (!PasswordHelper.ValidatePassword(user, password))
            {
                this.SaveLogEntry(loginName, LogEvent.AccessAttempts, string.Format(SystemLogMessage.AccessAttempts, loginName));
                return LoginResult.FailureWrongLogin;
            }

            // The second user must be a different account; entering the primary user's own
            // credentials is logged and rejected like a wrong password.
            if (primaryUser.Id == user.Id)
            {
                this.SaveLogEntry(loginName, LogEvent.AccessAttempts, string.Format(SystemLogMessage.AccessAttempts, loginName));
                return LoginResult.FailureWrongLogin;
            }

            // Only the second user's access is checked here; the plan's disabled status is not
            // checked again.
            if (!HasAccessToLockingPlan(user, primaryLockingPlanId))
            {
                return LoginResult.FailureNoPermissions;
            }

            var lockingplan = lockingPlanRepository.Find(primaryLockingPlanId);
            // The primary user stays the current user and the second user becomes secondaryUser.
            // Unlike SwitchLockingplan, no login log entry is written on success.
            PrepareCurrentUser(primaryUser, lockingplan, user);

            return LoginResult.Success;
        }

        public void RefreshLockingplan(int id)
        {
            // Finds the plan by id and asks the repository to reload it. ReloadLockingplan calls
            // this before re-reading the cached plan fields.
            lockingPlanRepository.Reload(lockingPlanRepository.Find(id));
        }

        public ChangePasswordResult ChangeUserPassword(string oldPassword, string newPassword)
        {
            if (oldPassword == null)
                throw new ArgumentNullException("oldPassword");

            if (newPassword == null)
                throw new ArgumentNullException("newPassword");

            // An empty new password passes this check, and any other value shorter than 6
            // characters is rejected. Example: "abc12" (5 characters) fails, "abc123" (6) passes.
            if (newPassword != string.Empty && newPassword.Length < 6)
            {
                return ChangePasswordResult.FailureFormatNotValid;
            }

            // Reusing the old password is refused only while the reset flag is set; the comparison
            // is ordinal, so a difference in case counts as a different password.
            if (currentUser.IsPasswordResetOn && newPassword.Equals(oldPassword, StringComparison.Ordinal))
            {
                return ChangePasswordResult.FailureTheSameOldAndNewPassword;
            }
            
            // The old-password check and the update both work on the user the repository returns
            // for the current id.
            var user = userRepository.Find(currentUser.Id);

            if (!PasswordHelper.ValidatePassword(user, oldPassword))
            {
                return ChangePasswordResult.FailureIncorrectOldPassword;
            }

            using (scopeProvider.BeginWorkingScope())
            {
                var saveUserRepository = scopeProvider.Resolve<IUserRepository>();
                var saveUnitOfWork = scopeProvider.Resolve<IUnitOfWork>();

                // The new password is set and the reset flag cleared on that entity, which is then
                // saved through the scope's repository and unit of work.
                PasswordHelper.EncryptPassword(user, newPassword);
                user.IsPasswordResetOn = false;

                saveUserRepository.InsertOrUpdate(user);
                saveUnitOfWork.SaveChanges();
            }

            this.SaveLogEntry(GetCurrentUserLogin(), LogEvent.PasswordChanges,
                string.Format(SystemLogMessage.PasswordChanges, user.Login));

            // After the save and the log entry, currentUser is replaced by a new lookup by login,
            // so later checks such as the reset-flag test above use that lookup and not the object
            // from login.
            currentUser = userRepository.GetUserByLoginName(currentUser.Login);
            return ChangePasswordResult.Success;
        }

        public void SetRestoreRestart()
        {
            IsRestoreRestart = true;
        }

        public void ReloadLicenseInfo()
        {
            // Reset first so that, when no license is stored for this client id, CurrentLicense is
            // an empty LicenseInfo and not the previous license.
            CurrentLicense = new LicenseInfo();

            var clientId = this.clientIdStore.GetClientId();

            License license = this.licenseRepository.GetLicenseByClientId(clientId);
            if (license == null)
            {
                return;
            }

            var licenseInfo = this.licenseKeyProvider.GetLicenseInfo(license.LicenseKey);
            CurrentLicense = licenseInfo;
        }

        public string GetLastUsedLockingPlanNumber()
        {
            return this.lastUsedLockingPlanSettings.GetLastUsedLockingPlanNumber();
        }

        public void ReloadLockingplan()
        {
            // Id 0 is the value before any plan is opened, so there is nothing to reload.
            if (currentLockingPlanId == 0)
            {
                return;
            }

            RefreshLockingplan(currentLockingPlanId);
            RefreshCurrentLockingplanCache(lockingPlanRepository.Find(currentLockingPlanId));
        }

        private LoginResult SwitchLockingplan(User user, int newLockingplanId, bool logAction = true, bool isLockingplanNew = false)
        {
            // Access is checked first, then plan status. isLockingplanNew lets a user open a plan
            // they have no access entry for, but a disabled plan is refused either way.
            if (!HasAccessToLockingPlan(user, newLockingplanId) && !isLockingplanNew)
            {
                return LoginResult.FailureNoPermissions;
            }

            if (this.LockingPlanIsDisabled(newLockingplanId))
            {
                return LoginResult.FailureLockingPlanIsDisabled;
            }

            // Any pending two-user login is dropped before the new plan is examined.
            primaryUser = null;
            primaryLockingPlanId = 0;

            var newLockingplan = lockingPlanRepository.Find(newLockingplanId);

            // logowanie do nowej planki gdzie 4-oczy sa wlaczone, taki uzytkownik musi sie zalogowac na secondaryUser´owi
            if (newLockingplan.FourEyesRuleEnabled && user.RoleId != AdministratorRoleId)
            {
                // Example: a user with role id 3 opens a plan with FourEyesRuleEnabled. The result
                // is SecondaryLoginRequired, and primaryUser and primaryLockingPlanId hold that
                // user and plan. The session fields keep describing the previous plan until
                // SecondaryLogin succeeds.
                primaryUser = user;
                primaryLockingPlanId = newLockingplan.Id;

                return LoginResult.SecondaryLoginRequired;
            }

            PrepareCurrentUser(user, newLockingplan);

            if (logAction)
            {
                this.SaveLogEntry(user.Login, LogEvent.LogInOfUser, string.Format(SystemLogMessage.LogInOfUser, newLockingplan.LockingplanNumber)); 
            }

            return LoginResult.Success;
        }

        private void PrepareCurrentUser(User user, Lockingplan lockingplan, User secondUser = null)
        {
            // Sets the session fields, rebuilds permissions, records the login in the registry and
            // runs transaction and job cleanup for the plan, then clears the pending two-user
            // state. secondUser defaults to null, so a plain plan switch removes any earlier
            // second user.
            currentUser = user;
            currentLockingPlanId = lockingplan.Id;
            this.RefreshCurrentLockingplanCache(lockingplan);
            secondaryUser = secondUser;
            this.CurrentLockingEventsConservationTimeEnabled = lockingplan.EventsConservationTimeEnabled;
            this.CurrentLockingEventsConservationTime = lockingplan.EventsConservationTime;
            permittedActionSets = new ReadOnlyCollection<PermittedActionSet>(InitializeActionSet(user));
            SaveLastLoggedInUser(user.Login);

            this.CleanUpAfterSwitchLockingplan(lockingplan);

            primaryUser = null;
            primaryLockingPlanId = 0;
        }

        private void RefreshCurrentLockingplanCache(Lockingplan lockingplan)
        {
            // The plan's Vinet value backs IsCurrentLockingPlanSeaNet.
            currentLockingPlanIsSeaNet = lockingplan.Vinet;
            currentLockingPlanPhilosophy = lockingplan.GetPhilosophy();
            currentCompanyCode = lockingplan.CompanyCode;
            currentLockingPlanName = lockingplan.Name;
            currentLockingPlanNumber = lockingplan.LockingplanNumber;
        }
        
        private List<PermittedActionSet> InitializeActionSet(User user)
        {
            // CanExecute checks the role set and the per-user settings set together, so a
            // permission from either one is granted.
            return new List<PermittedActionSet>()
            {
                this.GetActionSetForRole(user.Role),
                new UserSettingsActionSet(user.Role, user.CanSeeLogs, user.CanSeeTransactions)
            };
        }

        public PermittedActionSet GetActionSetForRole(Role role)
        {
            // Any role id not listed gets EmptyActionSet, which leaves only the
            // UserSettingsActionSet to grant permissions.
            switch (role.Id)
            {
                case 1:
                    return new ReaderActionSet();
                case 5:
                    return new AdminActionSet();
                case 2:
                    return new MediaManagerActionSet();
                case 4:
                    return new LockingPlanManagerActionSet();
                case 3:
                    return new PersonsManagerActionSet();
                default:
                    return new EmptyActionSet();
            }
        }

        public string GetLastLoggedInUser()
        {
            string lastLoggedInUser = userRegistrySettings.GetRegistryValue(LastUserRegistryKey);

            // A missing, empty or whitespace-only registry value falls back to DefaultUserName.
            if (!string.IsNullOrWhiteSpace(lastLoggedInUser))
            {
                return lastLoggedInUser;
            }

            return DefaultUserName;
        }
        
        private void SaveLastLoggedInUser(string lastLoggedInUserName)
        {
            userRegistrySettings.SetRegistryValue(LastUserRegistryKey, lastLoggedInUserName);
        }

        private bool CanExecute(int permission, IEnumerable<PermittedActionSet> permissionSet)
        {
            // A null collection gives false instead of throwing, and an empty one also gives
            // false.
            return permissionSet != null && permissionSet.Any(actionSet => actionSet.HasAction(permission));
        }
        
        private void CleanUpAfterSwitchLockingplan(Lockingplan lockingplan)
        {
            this.transactionCleanUpManager.CleanUpTransactions(lockingplan);
            this.jobCleanUpManager.CleanUpJobs(lockingplan);
        }

        private bool HasAccessToLockingPlan(User user, int lockingPlanId)
        {
            // Any one of three conditions grants access: the administrator role, the all-plans
            // flag, or the plan id appearing in UnblockedLockingPlans. Example: role id 3, no
            // all-plans flag, unblocked plans with ids 7 and 9: plan 9 is allowed, plan 8 is not.
            // A null list counts as no plans.
            return user.RoleId == AdministratorRoleId ||
                   user.HasAllLockingPlanPermission ||
                   (user.UnblockedLockingPlans != null && user.UnblockedLockingPlans.Any(l => l.Id == lockingPlanId));
        }

        private bool LockingPlanIsDisabled(int lockingPlanId)
        {
            var loadedLockingPlanState = lockingPlanRepository.GetLockingPlanState(lockingPlanId);
            // A status of 0 or Active counts as enabled, and any other status blocks the switch.
            return loadedLockingPlanState.Status != 0 && loadedLockingPlanState.Status != LockingPlanStatus.Active;
        }

        private void SaveLogEntry(string userName, int eventId, string content)
        {
            // Each log entry is created and saved through a repository and unit of work resolved
            // from a fresh working scope.
            using (scopeProvider.BeginWorkingScope())
            {
                var logRepository = scopeProvider.Resolve<ILogEntryRepository>();
                var unitOfWork = scopeProvider.Resolve<IUnitOfWork>();

                var logEntry = logRepository.CreateNew();
                logEntry.Username = userName;
                logEntry.LogTypeId = LogType.SystemLog;
                // The time stamp is the local time of this machine, from DateTime.Now.
                logEntry.TimeStamp = DateTime.Now;
                logEntry.EventId = eventId;
                logEntry.Content = content;

                logRepository.InsertOrUpdate(logEntry);
                unitOfWork.SaveChanges();
            }
        }
    }
}
