/*
 * Exposes an IUserManager through the manipulator contract for User. Creation, saving, both
 * validations and reverting are forwarded unchanged to the manager, and the constructor's null
 * check is the only logic of its own.
 */
using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Security;

namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    public class UserManipulator : IEntityManipulator<User, int>
    {
        private readonly IUserManager userManager;

        public UserManipulator(IUserManager userManager)
        {
            // Failing here means a missing manager is reported at construction rather than on the
            // first forwarded call.
            if (userManager == null)
            {
                throw new ArgumentNullException("userManager");
            }

            this.userManager = userManager;
        }

        #region IEntityManipulator<User,int> Members

        public User CreateNew()
        {
            return this.userManager.CreateNew();
        }

        public void InsertOrUpdate(User entity)
        {
            this.userManager.InsertOrUpdateUser(entity);
        }

        public ValidationResult<User> ValidateProperty(User entity, Expression<Func<User, object>> propertyDescriptor)
        {
            return this.userManager.ValidateProperty(entity, propertyDescriptor);
        }

        public ValidationResult<User> Validate(User entity)
        {
            return this.userManager.Validate(entity);
        }

        public void RevertChanges(object untypedEntity)
        {
            // The untyped object goes to the manager as it is, without a cast or type check in
            // this class.
            this.userManager.RevertChanges(untypedEntity);
        }

        #endregion
    }
}
