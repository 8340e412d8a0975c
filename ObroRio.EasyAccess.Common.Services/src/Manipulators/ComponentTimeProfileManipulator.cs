/*
 * Forwards the manipulator operations for ComponentTimeProfile to the
 * ComponentTimeProfile-specific methods of an IComponentsManager. Every method that takes an
 * argument, the constructor included, throws ArgumentNullException for a null one before the
 * manager is called. CreateNew takes no argument and delegates directly.
 */
using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;

namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    public class ComponentTimeProfileManipulator : IEntityManipulator<ComponentTimeProfile, int>
    {
        private readonly IComponentsManager componentsManager;

        public ComponentTimeProfileManipulator(IComponentsManager componentsManager)
        {
            if (componentsManager == null)
            {
                throw new ArgumentNullException("componentsManager");
            }

            this.componentsManager = componentsManager;
        }

        #region IEntityManipulator<ComponentTimeProfile,int> Members

        public ComponentTimeProfile CreateNew()
        {
            return this.componentsManager.CreateNewComponentTimeProfile();
        }

        public void InsertOrUpdate(ComponentTimeProfile componentTimeProfile)
        {
            // The guard runs before anything is handed to the manager for saving.
            if (componentTimeProfile == null)
            {
                throw new ArgumentNullException("componentTimeProfile");
            }

            this.componentsManager.InsertOrUpdateComponentTimeProfile(componentTimeProfile);
        }

        public ValidationResult<ComponentTimeProfile> ValidateProperty(ComponentTimeProfile entity, Expression<Func<ComponentTimeProfile, object>> propertyDescriptor)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            // The descriptor is checked after the entity, so when both are null the exception
            // names entity.
            if (propertyDescriptor == null)
            {
                throw new ArgumentNullException("propertyDescriptor");
            }

            return this.componentsManager.ValidateComponentTimeProfileProperty(entity, propertyDescriptor);
        }

        public ValidationResult<ComponentTimeProfile> Validate(ComponentTimeProfile entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            return this.componentsManager.ValidateComponentTimeProfile(entity);
        }

        public void RevertChanges(object untypedEntity)
        {
            if (untypedEntity == null)
            {
                throw new ArgumentNullException("untypedEntity");
            }

            // The null check above rejects only null input; a non-null object of another type
            // becomes null through the as cast and is passed to the manager as null.
            this.componentsManager.RevertComponentTimeProfileChanges(untypedEntity as ComponentTimeProfile);
        }

        #endregion
    }
}
