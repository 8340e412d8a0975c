/*
 * Connects the IComponentsManager to the generic manipulator and validator contracts for
 * DoorGroup. Creating, validating, saving and reverting a door group each go through one call to
 * the shared components manager. That manager also serves the electronic and mechanical component
 * adapters.
 */
using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Components;

namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    public class DoorGroupsManipulator : IEntityManipulator<DoorGroup, int>,
                                         IEntityValidator<DoorGroup, int>
    {
        private readonly IComponentsManager componentsManager;

        public DoorGroupsManipulator(IComponentsManager componentsManager)
        {
            this.componentsManager = componentsManager;
        }

        public DoorGroup CreateNew()
        {
            return componentsManager.CreateNewDoorGroup();
        }

        /// <summary>
        /// The property is chosen by a lambda expression tree rather than a string. The member name
        /// is therefore checked by the compiler, and the manager can read it from the expression.
        /// </summary>
        public ValidationResult<DoorGroup> ValidateProperty(DoorGroup entity,
                                                            Expression<Func<DoorGroup, object>> propertyDescriptor)
        {
            return componentsManager.ValidateDoorGroupsProperty(entity, propertyDescriptor);
        }

        public ValidationResult<DoorGroup> Validate(DoorGroup entity)
        {
            return componentsManager.ValidateDoorGroup(entity);
        }

        public void InsertOrUpdate(DoorGroup entity)
        {
            componentsManager.InsertOrUpdateDoorGroup(entity);
        }

        /// <summary>
        /// The object goes to the manager uncast. Reverting therefore uses the same
        /// components-manager path as the other component adapters.
        /// </summary>
        public void RevertChanges(object untypedEntity)
        {
            componentsManager.RevertChanges(untypedEntity);
        }
    }
}
