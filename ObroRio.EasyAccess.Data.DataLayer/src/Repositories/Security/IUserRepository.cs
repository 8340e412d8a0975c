/*
 * Declares user data access: lookup by login name or id, users loaded with their assigned locking
 * plans, users filtered by one locking plan, and reloading an entity.
 */
using System.Linq;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Security;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Security
{
    public interface IUserRepository : IRepository<User, int>
    {
        User GetUserByLoginName(string login);
        User GetUserById(int id);
        User GetUserWithAssignedLockingplans(int userId);

        IQueryable<User> GetAllUsersWithAssignedLockingplans();

        IQueryable<User> GetAllUsersWithLockingplan(Lockingplan lockingPlan);

        void ReloadEntity(User user);
        IQueryable<User> GetAllUsersWithDetails();

        /// <summary>
        /// The current user's id is passed alongside the entity, so the deletion check can take the
        /// calling user into account.
        /// </summary>
        ValidationResult<User> CanDelete(User entity, int currentuserid);

        /// <summary>
        /// Reports its outcome as a ValidationResult for the given user rather than as a bool.
        /// </summary>
        ValidationResult<User> IsLessThanTwoOtherUsersForTransactionWithFourEyesRule(User entity);
    }
}
