/*
 * Connects the manipulator contract for Component to an IComponentsManager, but only for
 * validation, saving and reverting; components cannot be created through this class.
 * InsertOrUpdate maps to the manager's UpdateComponent method, not to an insert-or-update method.
 */
using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Components;

namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    public class ComponentsManipulator : IEntityManipulator<Component, int>
    {
        private readonly IComponentsManager componentsManager;

        public ComponentsManipulator(IComponentsManager componentsManager)
        {
            this.componentsManager = componentsManager;
        }

        #region IEntityManipulator<Component,int> Members

        public Component CreateNew()
        {
            // Throws on every call, so any caller that asks this manipulator for a new entity
            // fails; the message states that components can only be imported.
            throw new InvalidOperationException("Adding new component not allowed! Component can be only imported!");
        }

        public ValidationResult<Component> ValidateProperty(Component entity, Expression<Func<Component, object>> propertyDescriptor)
        {
            return this.componentsManager.ValidateComponentProperty(entity, propertyDescriptor);
        }

        public ValidationResult<Component> Validate(Component entity)
        {
            return this.componentsManager.ValidateComponent(entity);
        }

        public void InsertOrUpdate(Component entity)
        {
            this.componentsManager.UpdateComponent(entity);
        }

        public void RevertChanges(object untypedEntity)
        {
            this.componentsManager.RevertChanges(untypedEntity);
        }

        #endregion
    }
}
