namespace ObroRio.EasyAccess.Common.Services.Security
{
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;

    using ObroRio.EasyAccess.Data.DataLayer.Facades;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
    using ObroRio.EasyAccess.Data.Model.LockingPlans;
    using ObroRio.EasyAccess.Data.Model.Security;

    /// <summary>
    /// Provides management of users.
    /// </summary>
    public interface IUserManager
    {
        /// <summary>
        /// Gets the IEntityManipulator for users.
        /// </summary>
        IEntityManipulator<User, int> UserManipulator { get; }

        /// <summary>
        /// Creates a new user.
        /// </summary>
        User CreateNew();

        /// <summary>
        /// Inserts or updates the specified user.
        /// </summary>
        /// <param name="entity">The user.</param>
        void InsertOrUpdateUser(User entity);

        /// <summary>
        /// Validates a single property of the specified user.
        /// </summary>
        /// <param name="entity">The user.</param>
        /// <param name="propertyDescriptor">The property to validate.</param>
        /// <returns>The validation result.</returns>
        ValidationResult<User> ValidateProperty(User entity, Expression<Func<User, object>> propertyDescriptor);

        /// <summary>
        /// Validates the specified user.
        /// </summary>
        /// <param name="entity">The user.</param>
        /// <returns>The validation result.</returns>
        ValidationResult<User> Validate(User entity);

        /// <summary>
        /// Validates whether the specified user can be deleted.
        /// </summary>
        /// <param name="entity">The user.</param>
        /// <returns>The validation result.</returns>
        ValidationResult<User> CanDeleteUser(User entity);

        /// <summary>
        /// Validates the four eyes rule for transactions of the specified user.
        /// </summary>
        /// <param name="entity">The user.</param>
        /// <returns>The validation result.</returns>
        ValidationResult<User> ValidateFourEyesRuleForTransaction(User entity);

        /// <summary>
        /// Reloads the specified user.
        /// </summary>
        /// <param name="entity">The user.</param>
        void ReloadUser(User entity);

        /// <summary>
        /// Reverts all pending changes of the specified entity.
        /// </summary>
        /// <param name="untypedEntity">The entity.</param>
        void RevertChanges(object untypedEntity);

        /// <summary>
        /// Deletes the user with the specified id.
        /// </summary>
        /// <param name="id">The user id.</param>
        void DeleteUser(int id);

        /// <summary>
        /// Gets the user with its details.
        /// </summary>
        /// <param name="id">The user id.</param>
        User GetUserWithDetailsById(int id);

        /// <summary>
        /// Gets the user with the specified login name.
        /// </summary>
        /// <param name="loginName">The login name.</param>
        User GetUserByLoginName(string loginName);

        /// <summary>
        /// Gets all users.
        /// </summary>
        IEnumerable<User> GetAllUsers();

        /// <summary>
        /// Returns the role ids and their names.
        /// </summary>
        /// <param name="refresh">If true, the cached values are ignored and re-read from the local db.</param>
        IDictionary<int, string> GetRoleIdsAndNames(bool refresh = false);

        /// <summary>
        /// Gets the user with its assigned locking plans.
        /// </summary>
        /// <param name="userId">The user id.</param>
        User GetUserWithAssignedLockingplans(int userId);

        /// <summary>
        /// Gets all users with their locking plans.
        /// </summary>
        IEnumerable<User> GetUsersWithLockingPlans();

        /// <summary>
        /// Checks whether the assignment change of the user to the locking plan is valid.
        /// </summary>
        /// <param name="lockingPlan">The locking plan.</param>
        /// <param name="user">The user.</param>
        /// <param name="isUnassignment">True if the user is being unassigned.</param>
        bool IsValidUnassignment(Lockingplan lockingPlan, User user, bool isUnassignment);

        /// <summary>
        /// Checks whether the locking plan satisfies the four eyes rule.
        /// </summary>
        /// <param name="lockingPlan">The locking plan.</param>
        bool IsValidForFourEyesRule(Lockingplan lockingPlan);

        /// <summary>
        /// Checks whether the locking plan satisfies the four eyes rule for transactions.
        /// </summary>
        /// <param name="lockingPlan">The locking plan.</param>
        bool IsValidForFourEyesRuleForTransaction(Lockingplan lockingPlan);

        /// <summary>
        /// Ends editing of the specified user.
        /// </summary>
        /// <param name="user">The user.</param>
        void EndEdit(User user);
    }
}
