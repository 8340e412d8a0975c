using ObroRio.EasyAccess.Common.Services.Manipulators;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.LockingPlans;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Security;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Logging;
using ObroRio.EasyAccess.Data.Model.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using RoleLocalization = ObroRio.EasyAccess.Common.Localization.Model.Security.Role;
using SystemLogMessage = ObroRio.EasyAccess.Common.Localization.Services.SystemLogMessage;

namespace ObroRio.EasyAccess.Common.Services.Security
{
    /// <summary>
    /// Service behind user administration: account CRUD through the repository, role name caching,
    /// four-eyes checks on locking plan assignment, and system logging of password and role
    /// changes.
    /// </summary>
    public class UserManager : IUserManager
    {
        /// <summary>
        /// A locking plan under a four-eyes rule must keep at least this many qualifying users
        /// after any change.
        /// </summary>
        public const int FourEyeRuleMinimumNumberOfUsers = 2;

        private readonly Utility.Logging.ILogger logger;
        private readonly IUserRepository userRepository;
        private readonly IRoleRepository roleRepository;
        private readonly ILockingplanRepository lockingplanRepository;
        private readonly ICurrentUserManager currentUserManager;
        /// <summary>
        /// Cached result of GetRoleIdsAndNames; null means it is loaded again on next access.
        /// </summary>
        private IDictionary<int, string> preloadedRoles;
        private readonly ILoggingManager loggingManager;

        #region properties
        /// <summary>
        /// Returns the user manipulator.
        /// </summary>
        public IEntityManipulator<User, int> UserManipulator { get; private set; }
        #endregion

        public UserManager(
            Utility.Logging.ILogger logger,
            IUserRepository userRepository,
            IRoleRepository roleRepository,
            ICurrentUserManager currentUserManager,
            ILockingplanRepository lockingplanRepository,
            ILoggingManager loggingManager
            )
        {
            if (logger == null) throw new ArgumentNullException(nameof(logger));
            if (userRepository == null) throw new ArgumentNullException(nameof(userRepository));
            if (lockingplanRepository == null) throw new ArgumentNullException(nameof(lockingplanRepository));
            if (roleRepository == null) throw new ArgumentNullException(nameof(roleRepository));
            if (currentUserManager == null) throw new ArgumentNullException(nameof(currentUserManager));

            this.logger = logger;
            this.userRepository = userRepository;
            this.lockingplanRepository = lockingplanRepository;
            this.roleRepository = roleRepository;
            this.currentUserManager = currentUserManager;
            this.loggingManager = loggingManager;

            // The manipulator receives this instance, so it is created last, after every field is
            // assigned.
            UserManipulator = new UserManipulator(this);
        }

        public User CreateNew()
        {
            return userRepository.CreateNew();
        }

        public void InsertOrUpdateUser(User entity)
        {
            userRepository.InsertOrUpdate(entity);
        }

        public ValidationResult<User> ValidateProperty(User entity, System.Linq.Expressions.Expression<Func<User, object>> propertyDescriptor)
        {
            return userRepository.ValidateProperty(entity, propertyDescriptor);
        }

        public ValidationResult<User> Validate(User user)
        {
            return userRepository.Validate(user);
        }

        /// <summary>
        /// Returns the validation result of whether the current user is allowed to delete a user.
        /// The current user cannot delete a user with the same role or a more privileged one.
        /// </summary>
        /// <param name="entity">The user that is to be deleted.</param>
        /// <returns>Returns the validation result of whether the current user is allowed to delete a user</returns>
        public ValidationResult<User> CanDeleteUser(User entity)
        {
            var currentUserId = currentUserManager.GetCurrentUserId();

            return userRepository.CanDelete(entity, currentUserId);
        }

        /// <summary>
        /// Returns the validation result of whether there is more than one users that can see transactions (role admin or opeator with right to see transactions) assigned to all locking plans or any assigned locking plan with FourEyesRuleOnTransactions rule enabled.
        /// The criteria should stand regardless of the fact that there are cards (access profiles) in the system with locking plans (time profiles) enabled.
        /// </summary>
        /// <param name="entity">The user that is to be deleted.</param>
        /// <returns>Returns the validation result of whether the user can be deleted</returns>
        public ValidationResult<User> ValidateFourEyesRuleForTransaction(User entity)
        {
            return userRepository.IsLessThanTwoOtherUsersForTransactionWithFourEyesRule(entity);
        }

        public void ReloadUser(
            User entity)
        {
            userRepository.Reload(entity);
        }

        public void RevertChanges(object untypedEntity)
        {
            userRepository.RevertChanges(untypedEntity);
        }

        public void DeleteUser(int id)
        {
            userRepository.Delete(id);
        }

        public User GetUserWithDetailsById(int id)
        {
            // Filters in memory after loading every user with details; returns null when no user
            // has this id.
            return userRepository.GetAllUsersWithDetails().FirstOrDefault(user => user.Id == id);
        }

        public User GetUserByLoginName(string loginName)
        {
            return userRepository.GetUserByLoginName(loginName);
        }

        public User GetUserWithAssignedLockingplans(int userId)
        {
            return userRepository.GetUserWithAssignedLockingplans(userId);
        }

        /// <summary>
        /// Retrieves a list that contains all users which are stored in the database.
        /// </summary>
        public IEnumerable<User> GetAllUsers()
        {
            // Materialized so callers enumerate a fixed list rather than re-running the query.
            return userRepository.GetAllUsersWithDetails().ToList();
        }

        /// <summary>
        /// Retrieves a list that contains all users which have locking plans assigned.
        /// </summary>
        /// <returns>Returns a collection with all users</returns>
        public IEnumerable<User> GetUsersWithLockingPlans()
        {
            return userRepository.GetAllUsersWithAssignedLockingplans();
        }

        /// <summary>
        /// Gets user role ids and user role names.
        /// </summary>
        /// <param name="refresh">If true then user role names list is being updated.</param>
        /// <returns>Returns a dictionary of user role ids and their display name strings</returns>
        public IDictionary<int, string> GetRoleIdsAndNames(bool refresh = false)
        {
            // Dropping the cache forces the next line to query the role repository again.
            if (refresh)
            {
                preloadedRoles = null;
            }

            // Loads once and reuses the dictionary until refresh is requested, so later role edits
            // are not seen without refresh.
            return preloadedRoles ?? (preloadedRoles = roleRepository.GetIdsAndNamesDictionary());
        }

        /// <summary>
        /// Decides whether a user can be assigned to or unassigned from a locking plan with a four eyes rule enabled, so that enough users remain assigned to the locking plan.
        /// </summary>
        /// <param name="lockingPlan">The locking plan that the user is assigned.</param>
        /// <param name="user">The user that is unassigned.</param>
        /// <param name="isUnassignment">A flag indicating whether the user is unassgined.</param>
        /// <returns></returns>
        public bool IsValidUnassignment(Lockingplan lockingPlan,
            User user, bool isUnassignment)
        {
            // Reloads the plan so the four-eyes flags reflect stored values, not unsaved edits on
            // this instance.
            lockingplanRepository.Reload(lockingPlan);
            // The transaction rule takes precedence: when it applies, the general four-eyes flag
            // is not checked.
            if (lockingPlan.FourEyesRuleForTransaction && user.CanSeeTransactions)
            {
                // The user being removed is subtracted once. Example: 3 counted, unassignment, 3 -
                // 1 = 2, which still meets the minimum.
                var usersWhoCanSeeTransactions = UsersAssignedTransactionCount(lockingPlan.Id, user) - (isUnassignment ? 1 : 0);
                return usersWhoCanSeeTransactions >= FourEyeRuleMinimumNumberOfUsers;
            }
            if (lockingPlan.FourEyesRuleEnabled)
            {
                return (UsersAssignedCount(lockingPlan.Id) - (isUnassignment ? 1 : 0)) >= FourEyeRuleMinimumNumberOfUsers;
            }
            // Plans with neither rule, or users who cannot see transactions on a general-rule-free
            // plan, are never blocked.
            return true;
        }

        /// <summary>
        /// Returns the count of users that is assigned the locking plan and can see transactions
        /// </summary>
        /// <param name="lockingPlanId">id of the locking plan for which the count is needed</param>
        /// <returns>Returns the count of users which are assigned the locking plan and can see transactions</returns>
        private int UsersAssignedTransactionCount(int lockingPlanId, User user)
        {
            var AllUsers = userRepository.GetAllUsersWithAssignedLockingplans().ToList();
            var usersAssignedNoAllCount = AllUsers.Count(u => u.UnblockedLockingPlans.Any(ul => ul.Id == lockingPlanId) && u.CanSeeTransactions);
            // A user assigned directly and also holding all-plans permission is counted in both
            // terms.
            var usersAssignedAllCount = AllUsers.Count(u => u.HasAllLockingPlanPermission && u.Id != user.Id && u.CanSeeTransactions);

            return usersAssignedNoAllCount + usersAssignedAllCount;
        }

        /// <summary>
        /// Checks if there is a minimum of two users can see transactions (role admin or opeator with right to see transactions) assigned to all locking plans or any assigned locking plan with FourEyesRuleOnTransactions rule enabled.
        /// </summary>
        /// <param name="lockingPlan">The locking plan that the user is assigned.</param>
        /// <returns>Returns a bool indicating whether the user is allowed to be deleted</returns>
        public bool IsValidForFourEyesRuleForTransaction(Lockingplan lockingPlan)
        {
            return userRepository.GetAllUsersWithLockingplan(lockingPlan).Count(u => u.CanSeeTransactions) >= FourEyeRuleMinimumNumberOfUsers;
        }

        public bool IsValidForFourEyesRule(Lockingplan lockingPlan)
        {
            return UsersAssignedCount(lockingPlan.Id) >= FourEyeRuleMinimumNumberOfUsers;
        }

        private int UsersAssignedCount(int lockingplanId)
        {
            var AllUsers = userRepository.GetAllUsersWithAssignedLockingplans().ToList();
            // Role id 5 is excluded from both counts, matching the admin check in
            // UserSettingsActionSet.
            var usersAssignedNoAllCount = AllUsers.Count(u => u.UnblockedLockingPlans.Any(ul => ul.Id == lockingplanId) && u.RoleId != 5);
            // Unlike the transaction count, the given user is not excluded here, so the caller's
            // subtraction covers the unassigned user.
            var usersAssignedAllCount = AllUsers.Count(u => u.HasAllLockingPlanPermission && u.RoleId != 5);

            return usersAssignedNoAllCount + usersAssignedAllCount;
        }

        /// <summary>
        /// Writes system log entries by comparing the edited user with its original state; call
        /// before the changes are saved, while the original is still available.
        /// </summary>
        public void EndEdit(User user)
        {
            var originalUser = userRepository.GetOriginalEntity(user);

            // Ordinal comparison, so any change in the stored password value, including case, is
            // logged.
            if (originalUser != null && !String.Equals(user.Password, originalUser.Password, StringComparison.Ordinal))
            {
                loggingManager.CreateNewSystemLog(LogEvent.PasswordChanges, String.Format(SystemLogMessage.PasswordChanges, user.Login));
            }
            // A null original means a new user, which is logged as a role change with a null
            // previous role name.
            if (originalUser == null || user.RoleId != originalUser.RoleId)
            {
                roleRepository.GetIdsAndNamesDictionary();
                string originalRoleName = originalUser != null ? this.GetRoleLocalization(originalUser.RoleId, RoleLocalization.EnumNames.ResourceManager) : null;
                var roleName = this.GetRoleLocalization(user.RoleId, RoleLocalization.EnumNames.ResourceManager);
                loggingManager.CreateNewSystemLog(LogEvent.UserRoleChanges, String.Format(SystemLogMessage.UserRoleChanges, user.Login, originalRoleName, roleName));
            }
        }
    }
}
