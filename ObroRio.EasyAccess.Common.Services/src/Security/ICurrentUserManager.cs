namespace ObroRio.EasyAccess.Common.Services.Security
{
    using System.Collections.Generic;

    using ObroRio.EasyAccess.Common.Licensing;
    using ObroRio.EasyAccess.Common.Services.Security.Data;
    using ObroRio.EasyAccess.Common.Services.Security.Data.ActionSets;
    using ObroRio.EasyAccess.Data.Model.Security;
    using ObroRio.EasyAccess.Data.Model.UserPreferences;
    using ObroRio.EasyAccess.Common.Core.Philosophy;

    /// <summary>
    /// Provides information about the logged in user and the current locking plan.
    /// </summary>
    public interface ICurrentUserManager
    {
        /// <summary>
        /// Gets the id of the current locking plan.
        /// </summary>
        int GetCurrentLockingplanId();

        /// <summary>
        /// Returns true if the current locking plan is a SeaNet locking plan.
        /// </summary>
        bool IsCurrentLockingPlanSeaNet();

        /// <summary>
        /// Gets the application settings of the current user.
        /// </summary>
        UserApplicationSettings GetCurrentUserApplicationSettings();

        /// <summary>
        /// Gets the philosophy of the current locking plan.
        /// </summary>
        Philosophy GetCurrentLockingPlanPhilosophy();

        /// <summary>
        /// Gets the id of the current user.
        /// </summary>
        int GetCurrentUserId();

        /// <summary>
        /// Gets the id of the secondary user.
        /// </summary>
        int GetSecondaryUserId();

        /// <summary>
        /// Gets the group name of the current user.
        /// </summary>
        string GetCurrentUserGroupName();

        /// <summary>
        /// Gets the company code of the current locking plan.
        /// </summary>
        int GetCurrentLockingPlanCompanyCode();

        /// <summary>
        /// Gets the login of the current user.
        /// </summary>
        string GetCurrentUserLogin();

        /// <summary>
        /// Gets the login of the secondary user.
        /// </summary>
        string GetSecondaryUserLogin();

        /// <summary>
        /// Gets the first name of the current user.
        /// </summary>
        string GetCurrentUserFirstName();

        /// <summary>
        /// Gets the last name of the current user.
        /// </summary>
        string GetCurrentUserLastName();

        /// <summary>
        /// Gets the number of the current locking plan.
        /// </summary>
        string GetCurrentLockingPlanNumber();

        /// <summary>
        /// Gets the name of the current locking plan.
        /// </summary>
        string GetCurrentLockingPlanName();

        /// <summary>
        /// Returns true if the current user is an administrator.
        /// </summary>
        bool IsCurrentUserAAdmin();

        /// <summary>
        /// Returns true if the current user has permission for all locking plans.
        /// </summary>
        bool GetCurrentHasAllLockingPlansPermission();

        /// <summary>
        /// Returns true if the current user can see transactions.
        /// </summary>
        bool CanCurrentUserSeeTransactions();

        /// <summary>
        /// Returns true if the secondary user can see transactions.
        /// </summary>
        bool CanSecondaryUserSeeTransactions();

        /// <summary>
        /// Logs in the user into the specified locking plan.
        /// </summary>
        /// <param name="loginName">The login name.</param>
        /// <param name="password">The password.</param>
        /// <param name="lockingplanId">The locking plan id.</param>
        /// <returns>The result of the login attempt.</returns>
        LoginResult Login(string loginName, string password, int lockingplanId);

        /// <summary>
        /// Logs out the current user.
        /// </summary>
        void LogOut();

        /// <summary>
        /// Logs in the secondary user.
        /// </summary>
        /// <param name="loginName">The login name.</param>
        /// <param name="password">The password.</param>
        /// <returns>The result of the login attempt.</returns>
        LoginResult SecondaryLogin(string loginName, string password);

        /// <summary>
        /// Switches to another locking plan.
        /// </summary>
        /// <param name="newLockingplanId">The id of the locking plan to switch to.</param>
        /// <param name="logAction">If true, the switch is logged.</param>
        /// <param name="isNewLockingplan">If true, the locking plan has just been created.</param>
        /// <returns>The result of the switch.</returns>
        LoginResult SwitchLockingplan(int newLockingplanId, bool logAction = true, bool isNewLockingplan = false);

        /// <summary>
        /// Returns true if the current user is allowed to execute the specified action.
        /// </summary>
        /// <param name="permission">The action constant.</param>
        bool CanExecute(int permission);

        /// <summary>
        /// Refreshes the locking plan with the specified id.
        /// </summary>
        /// <param name="id">The locking plan id.</param>
        void RefreshLockingplan(int id);

        /// <summary>
        /// Changes the password of the current user.
        /// </summary>
        /// <param name="oldPassword">The old password.</param>
        /// <param name="newPassword">The new password.</param>
        /// <returns>The result of the password change.</returns>
        ChangePasswordResult ChangeUserPassword(string oldPassword, string newPassword);

        /// <summary>
        /// Gets the permitted action set for the specified role.
        /// </summary>
        /// <param name="role">The role.</param>
        PermittedActionSet GetActionSetForRole(Role role);

        /// <summary>
        /// Marks that the application restarts after a restore.
        /// </summary>
        void SetRestoreRestart();

        /// <summary>
        /// Saves the application settings of the current user.
        /// </summary>
        /// <param name="currentUserAppSettings">The settings to save.</param>
        void SaveCurrentUserApplicationSettings(UserApplicationSettings currentUserAppSettings);

        /// <summary>
        /// Gets the login of the last logged in user.
        /// </summary>
        string GetLastLoggedInUser();

        /// <summary>
        /// Gets the permitted action sets.
        /// </summary>
        IList<PermittedActionSet> PermittedActionSets { get; }

        /// <summary>
        /// Gets the conservation time of locking events in the current locking plan.
        /// </summary>
        int CurrentLockingEventsConservationTime { get; }

        /// <summary>
        /// Gets a value indicating whether the conservation time of locking events is enabled.
        /// </summary>
        bool CurrentLockingEventsConservationTimeEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether the application restarts after a restore.
        /// </summary>
        bool IsRestoreRestart { get; }

        /// <summary>
        /// Gets the current license.
        /// </summary>
        ILicenseInfo CurrentLicense { get; }

        /// <summary>
        /// Reloads the license information.
        /// </summary>
        void ReloadLicenseInfo();

        /// <summary>
        /// Gets the number of the last used locking plan.
        /// </summary>
        string GetLastUsedLockingPlanNumber();

        /// <summary>
        /// Reloads the current locking plan.
        /// </summary>
        void ReloadLockingplan();
    }
}
