using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using ObroRio.EasyAccess.Common.Core.Helpers;

using ObroRio.EasyAccess.Data.DataLayer.Repositories.LockingPlans;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Security;

using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Security
{
    /// <summary>
    /// The default repository for Security.
    /// </summary>
    public class UserRepository : Repository<User, int>, IUserRepository
    {
        #region Fields

        /// <summary>
        /// The name of the login property.
        /// </summary>
        private readonly string userLoginPropertyName;

        /// <summary>
        /// The locking plan repository.
        /// </summary>
        private readonly ILockingplanRepository lockingplanRepository;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new UserRepository.
        /// </summary>
        /// <param name="unitOfWork">
        /// The unit Of Work.
        /// </param>
        /// <param name="logger">
        /// The logger.
        /// </param>
        /// <param name="lockingplanRepository">The locking plan repository</param>
        public UserRepository(IUnitOfWork unitOfWork, ILogger logger, ILockingplanRepository lockingplanRepository)
            : base(unitOfWork, logger)
        {
            // The property name is resolved once here so ValidateProperty and the uniqueness error
            // both use the same key for the login field.
            this.userLoginPropertyName = this.GetPropertyName<string>(u => u.Login);
            this.lockingplanRepository = lockingplanRepository;
        }

        #endregion
        
        #region Methods

        /// <summary>
        /// Validates the property descriptor for given entity.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        /// <param name="propertyDescriptor">
        /// The property descriptor.
        /// </param>
        /// <returns>
        /// A validation result
        /// </returns>
        public override ValidationResult<User> ValidateProperty(User entity, System.Linq.Expressions.Expression<Func<User, object>> propertyDescriptor)
        {
            var validationResult = base.ValidateProperty(entity, propertyDescriptor);

            // Uniqueness needs a database query, so it runs only when the login property itself is
            // being validated, not for every field.
            if (this.GetPropertyName(propertyDescriptor) == this.userLoginPropertyName)
            {
                this.ValidateLoginnameUniqueness(entity, validationResult);
            }

            return validationResult;
        }

        /// <summary>
        /// Validates the given entity.
        /// </summary>
        /// <param name="entity">
        /// The entity to validate.
        /// </param>
        /// <returns>
        /// A validation result.
        /// </returns>
        public override ValidationResult<User> Validate(User entity)
        {
            var returnValue = base.Validate(entity);

            // An administrator must cover every locking plan; a restricted admin is rejected
            // rather than widened silently.
            if (entity.RoleId == Role.Administrator)
            {
                if (!entity.HasAllLockingPlanPermission)
                {
                    returnValue.EntityValidationErrors.Add(ErrorMessages.UserAdminMustHaveAccessToAllLockingPlans);
                }
            }

            // Full permission and a list of unblocked plans contradict each other, so the
            // combination is an error even for non-administrators.
            if (entity.HasAllLockingPlanPermission && entity.UnblockedLockingPlans != null && entity.UnblockedLockingPlans.Count > 0)
            {
                returnValue.EntityValidationErrors.Add(ErrorMessages.UserAllLockingPlanWithLimitationError);
            }

            this.ValidateLoginnameUniqueness(entity, returnValue);

            return returnValue;                                    
        }

        /// <summary>
        /// Validates the login name uniqueness.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="returnValue">The return value.</param>
        private void ValidateLoginnameUniqueness(User entity, ValidationResult<User> returnValue)
        {
            // A null login skips the query entirely. The own Id is excluded so saving an unchanged
            // existing user does not report itself as a duplicate.
            if (entity.Login != null && this.All.Any(u => u.Id != entity.Id && u.Login == entity.Login))
            {
                var createMessage = string.Format(System.Globalization.CultureInfo.CurrentUICulture, ErrorMessages.DuplicatePersonalId, entity.Login);
                returnValue.PropertyValidationErrors.Add(new Repositories.Validation.PropertyValidationError(this.userLoginPropertyName, createMessage));
            }
        }

        /// <summary>
        /// A user cannot delete himself and there must be at least one admin left, and he must not be the last
        /// user with two-eyes-rule-locking-plan to delete
        /// </summary>
        /// <param name="entity">user for delete</param>
        /// <param name="currentuserid">userid from current logged in user</param>
        /// <returns>A validation result.</returns>
        public ValidationResult<User> CanDelete(User entity, int currentuserid)
        {
            var returnValue = base.CanDelete(entity);

            // Self-deletion is checked first and the branches are exclusive, so an administrator
            // deleting himself gets only this one error.
            if (entity.Id == currentuserid)
            {
                returnValue.EntityValidationErrors.Add(ErrorMessages.UserCannotDeleteItself);
            }
            else if (entity.RoleId == Role.Administrator)
            {
                // has another user the admin role
                bool hasOtherAdmins = All.Any(u => u.RoleId == Role.Administrator && u.Id != entity.Id);
                // Only other administrators count; with one admin left, deleting him would leave
                // no one holding the role.
                if (!hasOtherAdmins)
                {
                    returnValue.EntityValidationErrors.Add(ErrorMessages.UserAdminLastAdminCannotBeDeleted);
                }
            }
            else
            {
                // check for user with assigned lockingplans use the 4-eye rule
                int userId = entity.Id;
                // The query is kept as an IQueryable so the nested count below is translated into
                // one database query instead of loading every user.
                var allUsers = All;
                var allLockingplan = this.lockingplanRepository.GetAllLockingPlans(asNoTracking: false);
                // A plan fails the rule when four-eyes is on and fewer than two other non-admin
                // users can open it. An empty UnblockedLockingPlans list is counted as access to
                // every plan. For example, with users A, B and C all on the plan, deleting A
                // leaves 2 and is allowed, while deleting B when only B and C exist leaves 1 and
                // is blocked.
                Expression<Func<Lockingplan, bool>> isLockingplanValid4EyesRule =
                    lp => lp.FourEyesRuleEnabled && allUsers.Count(otherUser =>
                          ((otherUser.UnblockedLockingPlans.Contains(lp)
                            || otherUser.UnblockedLockingPlans.Count == 0)
                           && otherUser.Id != userId
                           && otherUser.RoleId != Role.Administrator)) < 2;
                // A user with an empty list is treated as covering all plans, so every plan is
                // tested for him; otherwise only his own plans are tested.
                bool isUserGettingToDeleteHasValidLockingplans = allUsers.Where(u => u.Id == userId &&
                      ((u.UnblockedLockingPlans.Count > 0 && u.UnblockedLockingPlans.AsQueryable().Any(isLockingplanValid4EyesRule)) ||
                       (u.UnblockedLockingPlans.Count == 0 && allLockingplan.Any(isLockingplanValid4EyesRule))))
                    .Any();

                if (isUserGettingToDeleteHasValidLockingplans)
                {
                    returnValue.EntityValidationErrors.Add(ErrorMessages.UserAssociatedWithLockingPlanFourEyesRuleThatHasLessThanTwoOtherUsersCannotBeDeleted);
                }

                // check for user with assigned lockingplans use the 4-eye rule for transaction
                if (entity.CanSeeTransactions) // check only if the user has the right to see the transaction, otherwise a user cant be deleted if he has no the transaction right
                {
                    // Transaction errors are appended to the four-eyes result, so one call can
                    // report both reasons.
                    var validationResult = IsLessThanTwoOtherUsersForTransactionWithFourEyesRule(entity);
                    if (!validationResult.IsValid)
                    {
                        foreach (var err in validationResult.EntityValidationErrors)
                        {
                            returnValue.EntityValidationErrors.Add(err);
                        }
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Validates if in the case a user should be deleted there are not sufficient users left. 
        /// One requirement for a locking plan is, to have at minimum 2 eyes. In the case it is less the other approach
        /// to unlock a lockingplan isn't possible anymore.
        /// </summary>
        public ValidationResult<User> IsLessThanTwoOtherUsersForTransactionWithFourEyesRule(User entity)
        {
            var validationResult = new ValidationResult<User>(entity);
            int userId = entity.Id;
            // Locking plans are included so the loop below can check membership without loading
            // them per user.
            var allUsers = GetAllUsersWithAssignedLockingplans();
            var allLockingplans = lockingplanRepository.GetAllLockingPlans(asNoTracking: false);

            var hasLockingplan4EyesRuleTransaction = false;
            int transactionCapableUsersCount = 0;
            foreach (var lockingPlan in allLockingplans.Where(lp => lp.FourEyesRuleForTransaction))
            {
                foreach (var user in allUsers)
                {
                    // A user with HasAllLockingPlanPermission, or with a null list, is counted for
                    // every plan; only a restricted user must list the plan.
                    if (user.UnblockedLockingPlans != null && !user.HasAllLockingPlanPermission)
                    {
                        if (!user.UnblockedLockingPlans.Any(lp => lp.Id == lockingPlan.Id))
                        {
                            continue;
                        }
                    }
                    if (user.Id != userId && user.CanSeeTransactions)
                    {
                        transactionCapableUsersCount++;
                    }
                }
                // Two other users who can see transactions are required per plan. The first plan
                // below that threshold decides the result, so only one error is added.
                if (transactionCapableUsersCount < 2)
                {
                    hasLockingplan4EyesRuleTransaction = true;
                    break;
                }
                // The counter is reset here because it is declared outside the loop; without the
                // reset, counts from earlier plans would add up.
                transactionCapableUsersCount = 0;
            }
            if (hasLockingplan4EyesRuleTransaction)
            {
                validationResult.EntityValidationErrors.Add(ErrorMessages.UserAssociatedWithFourEyesRuleForTansactionThatHasLessThanTwoOtherUsersCannotBeDeleted);
            }

            return validationResult;
        }

        /// <summary>
        /// Gets the user by login name.
        /// </summary>
        /// <param name="login">
        /// The login.
        /// </param>
        /// <returns>
        /// The user by login name.
        /// </returns>
        public User GetUserByLoginName(string login)
        {
            // Only active users are found, so a deactivated account cannot be looked up by login.
            // Role and plans are eager-loaded for the caller.
            return this.AllIncluding(u => u.Role, u=> u.UnblockedLockingPlans).FirstOrDefault(u => u.Login == login && u.IsActive);
        }

        /// <summary>
        /// Gets the user by id.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <returns>
        /// The realUser with corresponding id
        /// </returns>
        public User GetUserById(int id)
        {
            // Returns null for inactive users as well as for unknown ids.
            return All.FirstOrDefault(u => u.Id == id && u.IsActive);
        }

        /// <summary>
        /// Returns the user with assigned lockingplans of the given user identification.
        /// </summary>
        /// <param name="userId">
        /// The user id.
        /// </param>
        /// <returns>
        /// The user with assigned lockingplans.
        /// </returns>
        public User GetUserWithAssignedLockingplans(int userId)
        {
            // Unlike GetUserById, this returns inactive users too.
            return this.AllIncluding(u => u.UnblockedLockingPlans).FirstOrDefault(u => u.Id == userId);
        }

        /// <summary>
        /// Get all users with assigned locking plan.
        /// </summary>
        /// <param name="lockingPlan">Your assigned locking plan.</param>
        /// <returns>The users that have access to the locking plan.</returns>
        public IQueryable<User> GetAllUsersWithLockingplan(Lockingplan lockingPlan)
        {
            // Users with HasAllLockingPlanPermission match even when their list does not contain
            // the plan.
            return this.AllIncluding(u => u.UnblockedLockingPlans).Where(u => u.UnblockedLockingPlans.Any(lp => lp.Id == lockingPlan.Id) || u.HasAllLockingPlanPermission);
        }

        /// <summary>
        /// Reloads the user.
        /// </summary>
        /// <param name="user">
        /// The user.
        /// </param>
        public void ReloadEntity(User user)
        {
            if (user == null)
            {
                // The check comes before Reload so a null argument fails with a clear parameter
                // name.
                throw new ArgumentNullException("user");
            }

            this.Reload(user);
        }

        /// <summary>
        /// Get all RealUsers including the role property
        /// </summary>
        /// <returns>The users including their role.</returns>
        public IQueryable<User> GetAllUsersWithDetails()
        {
            return this.AllIncluding(u => u.Role);
        }

        public IQueryable<User> GetAllUsersWithAssignedLockingplans()
        {
            return this.AllIncluding(u => u.UnblockedLockingPlans);
        }

        /// <summary>
        /// Creates a new user with default values.
        /// </summary>
        public override User CreateNew()
        {
            // Create is used instead of new so that Entity Framework can supply its proxy type for
            // the entity.
            var newUser = this.GetDataSet().Create();

            // The defaults satisfy Validate: full permission together with an empty plan list does
            // not trigger the limitation error.
            newUser.HasAllLockingPlanPermission = true;
            newUser.UnblockedLockingPlans = new List<Lockingplan>();
            newUser.RoleId = Role.Reader;

            return newUser;
        }

        #endregion
    }
}
