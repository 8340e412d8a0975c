/*
 * Routes the manipulator operations for ComponentStatus to the ComponentStatus-specific methods of
 * an IComponentsManager, which must be non-null at construction. Apart from that check, the only
 * logic here is the cast in RevertChanges, which narrows the untyped argument before delegating.
 */
using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Components;

namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    public class ComponentStatusManipulator : IEntityManipulator<ComponentStatus, int>
    {
        private readonly IComponentsManager componentsManager;

        public ComponentStatusManipulator(IComponentsManager componentsManager)
        {
            // Rejecting null here makes the failure happen at construction, not at the first
            // delegated call.
            if (componentsManager == null)
            {
                throw new ArgumentNullException("componentsManager");
            }

            this.componentsManager = componentsManager;
        }

        #region IEntityManipulator<ComponentStatus,int> Members

        public ComponentStatus CreateNew()
        {
            return this.componentsManager.CreateNewComponentStatus();
        }

        public void InsertOrUpdate(ComponentStatus status)
        {
            this.componentsManager.InsertOrUpdateComponentStatus(status);
        }

        public ValidationResult<ComponentStatus> ValidateProperty(ComponentStatus entity, Expression<Func<ComponentStatus, object>> propertyDescriptor)
        {
            return this.componentsManager.ValidateComponentStatusProperty(entity, propertyDescriptor);
        }

        public ValidationResult<ComponentStatus> Validate(ComponentStatus entity)
        {
            return this.componentsManager.ValidateComponentStatus(entity);
        }

        public void RevertChanges(object untypedEntity)
        {
            // This is a direct cast, so an object of another type throws InvalidCastException
            // here, while null passes through the cast and reaches the manager as null.
            this.componentsManager.RevertChangesOnComponentStatus((ComponentStatus)untypedEntity);
        }

        #endregion
    }
}
