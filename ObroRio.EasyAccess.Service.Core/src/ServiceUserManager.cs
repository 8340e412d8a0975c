namespace ObroRio.EasyAccess.Service.Core
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Common.Licensing;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Common.Services.Security.Data;
    using ObroRio.EasyAccess.Common.Services.Security.Data.ActionSets;
    using ObroRio.EasyAccess.Data.DataLayer.ModelExtensions;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Licensing;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.LockingPlans;
    using ObroRio.EasyAccess.Data.Model.LockingPlans;
    using ObroRio.EasyAccess.Data.Model.Security;
    using ObroRio.EasyAccess.Data.Model.UserPreferences;

    #endregion

    /// <summary>
    /// The service user manager.
    /// </summary>
    public class ServiceUserManager : ICurrentUserManager
    {
        #region Fields

        private readonly ILockingplanRepository lockingplanRepository;

        private readonly IClientIdStore clientIdStore;

        private readonly ILicenseKeyProvider licenseKeyProvider;

        private readonly ILicenseRepository licenseRepository;

        private Lockingplan lockingplan;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Create a new service user manager.
        /// </summary>
        /// <param name="lockingplanRepository">
        /// The lockingplan repository.
        /// </param>
        /// <param name="clientIdStore">
        /// The  client store.
        /// </param>
        /// <param name="licenseKeyProvider">
        /// The  license key provider.
        /// </param>
        /// <param name="licenseRepository">
        /// The  license repository.
        /// </param>
        public ServiceUserManager(
            ILockingplanRepository lockingplanRepository,
            IClientIdStore clientIdStore,
            ILicenseKeyProvider licenseKeyProvider,
            ILicenseRepository licenseRepository)
        {
            this.lockingplanRepository = lockingplanRepository;
            this.clientIdStore = clientIdStore;
            this.licenseKeyProvider = licenseKeyProvider;
            this.licenseRepository = licenseRepository;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the permitted action sets.
        /// </summary>
        public IList<PermittedActionSet> PermittedActionSets =>
            new PermittedActionSet[] { new AdminActionSet() };

        /// <summary>
        /// Gets the current locking events conservation time.
        /// </summary>
        public int CurrentLockingEventsConservationTime => this.GetCurrentLockingPlan().EventsConservationTime;

        /// <summary>
        /// Gets a value indicating whether current locking events conservation time enabled.
        /// </summary>
        public bool CurrentLockingEventsConservationTimeEnabled =>
            this.GetCurrentLockingPlan().EventsConservationTimeEnabled;

        /// <summary>
        /// Gets a value indicating whether is restore restart.
        /// </summary>
        public bool IsRestoreRestart
        {
            get
            {
                // The service never treats a start as a restart after restore.
                return false;
            }
        }

        /// <summary>
        /// Gets the current license.
        /// </summary>
        public ILicenseInfo CurrentLicense { get; private set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Gets the current locking plan id.
        /// </summary>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        public int GetCurrentLockingplanId()
        {
            return this.GetCurrentLockingPlan().Id;
        }

        /// <summary>
        /// The is current locking plan sea net.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool IsCurrentLockingPlanSeaNet()
        {
            return this.GetCurrentLockingPlan().Vinet;
        }

        /// <summary>
        /// Gets the current user application settings.
        /// </summary>
        /// <returns>
        /// The <see cref="UserApplicationSettings"/>.
        /// </returns>
        /// <exception cref="NotSupportedException">
        /// The <see cref="NotSupportedException"/>.
        /// </exception>
        public UserApplicationSettings GetCurrentUserApplicationSettings()
        {
            // The service has no per-user settings; callers must not ask for them.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the current locking plan philosophy.
        /// </summary>
        /// <returns>
        /// The <see cref="Philosophy"/>.
        /// </returns>
        public Philosophy GetCurrentLockingPlanPhilosophy()
        {
            return this.GetCurrentLockingPlan().GetPhilosophy();
        }

        /// <summary>
        /// The get current user id.
        /// </summary>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        public int GetCurrentUserId()
        {
            // The service user has no id; 0 is returned for both the current and the secondary
            // user.
            return 0;
        }

        /// <summary>
        /// The get secondary user id.
        /// </summary>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        public int GetSecondaryUserId()
        {
            return 0;
        }

        /// <summary>
        /// Gets the current user group name.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string GetCurrentUserGroupName()
        {
            return string.Empty;
        }

        /// <summary>
        /// Gets the current locking plan company code.
        /// </summary>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        public int GetCurrentLockingPlanCompanyCode()
        {
            return this.GetCurrentLockingPlan().CompanyCode;
        }

        /// <summary>
        /// Gets the current user login.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string GetCurrentUserLogin()
        {
            // A fixed login name that marks actions performed by the service.
            return "<Service>";
        }

        /// <summary>
        /// Gets the secondary user login.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string GetSecondaryUserLogin()
        {
            // There is never a secondary user, so callers must accept null here.
            return null;
        }

        /// <summary>
        /// Gets the current user first name.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string GetCurrentUserFirstName()
        {
            return string.Empty;
        }

        /// <summary>
        /// The get current user last name.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string GetCurrentUserLastName()
        {
            return string.Empty;
        }

        /// <summary>
        /// The get current locking plan number.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string GetCurrentLockingPlanNumber()
        {
            return this.GetCurrentLockingPlan().LockingplanNumber;
        }

        /// <summary>
        /// The get current locking plan name.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string GetCurrentLockingPlanName()
        {
            return this.GetCurrentLockingPlan().Name;
        }

        /// <summary>
        /// The is current user an admin.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool IsCurrentUserAAdmin()
        {
            // Returns false although CanExecute allows every permission; permission checks go
            // through CanExecute.
            return false;
        }

        /// <summary>
        /// The get current has all locking plans permission.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool GetCurrentHasAllLockingPlansPermission()
        {
            return false;
        }

        /// <summary>
        /// The can current user see transactions.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool CanCurrentUserSeeTransactions()
        {
            return false;
        }

        /// <summary>
        /// The can secondary user see transactions.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool CanSecondaryUserSeeTransactions()
        {
            return false;
        }

        /// <summary>
        /// The login.
        /// </summary>
        /// <param name="loginName">
        /// The login name.
        /// </param>
        /// <param name="password">
        /// The password.
        /// </param>
        /// <param name="lockingplanId">
        /// The lockingplan id.
        /// </param>
        /// <returns>
        /// The <see cref="LoginResult"/>.
        /// </returns>
        /// <exception cref="NotSupportedException">
        /// The <see cref="NotSupportedException"/>.
        /// </exception>
        public LoginResult Login(string loginName, string password, int lockingplanId)
        {
            // The service has no login; the plan comes from settings.
            throw new NotSupportedException();
        }

        /// <summary>
        /// The log out.
        /// </summary>
        public void LogOut()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The secondary login.
        /// </summary>
        /// <param name="loginName">
        /// The login name.
        /// </param>
        /// <param name="password">
        /// The password.
        /// </param>
        /// <returns>
        /// The <see cref="LoginResult"/>.
        /// </returns>
        /// <exception cref="NotSupportedException">
        /// The <see cref="NotSupportedException"/>.
        /// </exception>
        public LoginResult SecondaryLogin(string loginName, string password)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The switch lockingplan.
        /// </summary>
        /// <param name="newLockingplanId">
        /// The new lockingplan id.
        /// </param>
        /// <param name="logAction">
        /// The log action.
        /// </param>
        /// <param name="isNewLockingplan">
        /// The is new lockingplan.
        /// </param>
        /// <returns>
        /// The <see cref="LoginResult"/>.
        /// </returns>
        /// <exception cref="NotSupportedException">
        /// The <see cref="NotSupportedException"/>.
        /// </exception>
        public LoginResult SwitchLockingplan(int newLockingplanId, bool logAction = true, bool isNewLockingplan = false)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The can execute.
        /// </summary>
        /// <param name="permission">
        /// The permission.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool CanExecute(int permission)
        {
            // Every permission is granted to the service.
            return true;
        }

        /// <summary>
        /// The reload lockingplan.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <exception cref="NotSupportedException">
        /// The <see cref="NotSupportedException"/>.
        /// </exception>
        public void RefreshLockingplan(int id)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Change password for current user
        /// </summary>
        /// <param name="oldPassword">
        /// The old password.
        /// </param>
        /// <param name="newPassword">
        /// The new password.
        /// </param>
        /// <returns>
        /// The <see cref="ChangePasswordResult"/>.
        /// </returns>
        public ChangePasswordResult ChangeUserPassword(string oldPassword, string newPassword)
        {
            return ChangePasswordResult.NotSupported;
        }

        /// <summary>
        /// Translate user role into permission set
        /// </summary>
        /// <param name="role">
        /// The user role.
        /// </param>
        /// <returns>
        /// The <see cref="PermittedActionSet"/>.
        /// </returns>
        public PermittedActionSet GetActionSetForRole(Role role)
        {
            // Role ids map to fixed action sets; any unlisted id yields an empty set with no
            // rights.
            switch (role.Id)
            {
                case Role.Reader:
                    return new ReaderActionSet();
                case Role.Administrator:
                    return new AdminActionSet();
                case Role.MediaManager:
                    return new MediaManagerActionSet();
                case Role.LockingPlanManager:
                    return new LockingPlanManagerActionSet();
                case Role.PersonsManager:
                    return new PersonsManagerActionSet();
                default:
                    return new EmptyActionSet();
            }
        }

        /// <summary>
        /// The set restore restart.
        /// </summary>
        /// <exception cref="NotSupportedException">
        /// The <see cref="NotSupportedException"/>.
        /// </exception>
        public void SetRestoreRestart()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The save current user application settings.
        /// </summary>
        /// <param name="currentUserAppSettings">
        /// The current user app settings.
        /// </param>
        /// <exception cref="NotSupportedException">
        /// The <see cref="NotSupportedException"/>.
        /// </exception>
        public void SaveCurrentUserApplicationSettings(UserApplicationSettings currentUserAppSettings)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Get last logged in user password. User for locking plans with unknown passwords.
        /// </summary>
        /// <returns>The last logged in user.</returns>
        public string GetLastLoggedInUser()
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// The reload license info.
        /// </summary>
        public void ReloadLicenseInfo()
        {
            // Starts from an empty licence so a missing licence record leaves a default
            // LicenseInfo rather than the previous one.
            this.CurrentLicense = new LicenseInfo();

            Guid clientId = this.clientIdStore.GetClientId();
            // The licence is looked up by this installation's client id; no matching record leaves
            // the default set above.
            var license = this.licenseRepository.GetLicenseByClientId(clientId);
            if (license == null)
            {
                return;
            }

            LicenseInfo licenseInfo = this.licenseKeyProvider.GetLicenseInfo(license.LicenseKey);
            this.CurrentLicense = licenseInfo;
        }

        /// <summary>
        /// Gets the last used lp(LockingPlan) number.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string GetLastUsedLockingPlanNumber()
        {
            // Reads the same setting GetCurrentLockingPlan uses to choose the plan.
            return Properties.Settings.Default.LockingPlanNumber;
        }

        /// <summary>
        /// Reloads the lockingplan.
        /// </summary>
        /// <exception cref="System.NotSupportedException"></exception>
        public void ReloadLockingplan()
        {
            throw new NotSupportedException();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Loads the plan once and caches it for the life of this single instance. Nothing is
        /// cached when a check throws, so each later call loads and checks again.
        /// </summary>
        private Lockingplan GetCurrentLockingPlan()
        {
            if (this.lockingplan != null)
            {
                return this.lockingplan;
            }

            // The licence must be reloaded before the plan checks below, which read
            // CurrentLicense.
            this.ReloadLicenseInfo();

            // All plans are loaded and the first whose number matches the setting is taken;
            // duplicate numbers resolve to the first one returned.
            Lockingplan currentLockingplan = this.lockingplanRepository.GetAllLockingPlans()
                .FirstOrDefault(lp => lp.LockingplanNumber == Properties.Settings.Default.LockingPlanNumber);

            if (currentLockingplan == null)
            {
                throw new KeyNotFoundException(
                    $"Locking plan {Properties.Settings.Default.LockingPlanNumber} doesn't exist");
            }

            // Without a licence, or with a demo licence, only demo plans may be used.
            if ((this.CurrentLicense == null || this.CurrentLicense.IsDemo) && currentLockingplan.IsDemoPlan == false)
            {
                throw new KeyNotFoundException(
                    $"Locking plan {Properties.Settings.Default.LockingPlanNumber} is not a demo plan");
            }

            // A mechanics licence only allows imported plans.
            if (this.CurrentLicense != null && this.CurrentLicense.IsMechanics && !currentLockingplan.Imported)
            {
                throw new KeyNotFoundException(
                    $"Locking plan {Properties.Settings.Default.LockingPlanNumber} is not a mechanical plan");
            }

            this.lockingplan = currentLockingplan;
            return this.lockingplan;
        }

        #endregion
    }
}
