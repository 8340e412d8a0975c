/*
 * Adapts an IAccessProfileManager to the generic entity manipulator contract for AccessProfile, so
 * every operation is forwarded to the single manager given at construction. Only creation adds
 * logic of its own: after the manager builds the profile, its start and end dates are replaced
 * with fresh inactive ActivableDate objects before it is returned.
 */
using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    public class AccessProfileManipulator : IEntityManipulator<AccessProfile, int>
    {
        /// <summary>
        /// Set once in the constructor with no null check, so a null manager fails only on the
        /// first call, with a NullReferenceException.
        /// </summary>
        private readonly IAccessProfileManager accessProfileManager;

        public AccessProfileManipulator(IAccessProfileManager accessProfileManager)
        {
            this.accessProfileManager = accessProfileManager;
        }

        #region IEntityManipulator<AccessProfile,int> Members

        public AccessProfile CreateNew()
        {
            var entity = this.accessProfileManager.CreateNew();

            // These assignments overwrite whatever dates the manager set, so a new profile starts
            // with both date bounds inactive.
            entity.StartDate = new ActivableDate { IsActive = false };
            entity.EndDate = new ActivableDate { IsActive = false };
            return entity;
        }

        public void InsertOrUpdate(AccessProfile entity)
        {
            this.accessProfileManager.InsertOrUpdateAccessProfile(entity);
        }

        #endregion

        #region IEntityValidator<AccessProfile,int> Members

        public ValidationResult<AccessProfile> Validate(AccessProfile entity)
        {
            return this.accessProfileManager.Validate(entity);
        }

        public ValidationResult<AccessProfile> ValidateProperty(AccessProfile entity, Expression<Func<AccessProfile, object>> propertyDescriptor)
        {
            return this.accessProfileManager.ValidateProperty(entity, propertyDescriptor);
        }

        public void RevertChanges(object untypedEntity)
        {
            this.accessProfileManager.RevertChanges(untypedEntity);
        }

        #endregion
    }
}
