/*
 * Connects the IComponentsManager to the generic manipulator and validator contracts for
 * MechanicalComponent. Each member makes one call to the shared components manager. All members
 * except reverting are virtual, so a derived manipulator can change how components are created,
 * saved or validated while still inheriting this default routing.
 */
using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Components;

namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    public class MechanicalComponentManipulator : IEntityManipulator<MechanicalComponent, int>,
                                                  IEntityValidator<MechanicalComponent, int>
    {
        private readonly IComponentsManager componentsManager;

        public MechanicalComponentManipulator(IComponentsManager componentsManager)
        {
            this.componentsManager = componentsManager;
        }

        /// <summary>
        /// This is virtual, so a subclass can replace how a new component is produced. By default
        /// the manager supplies it.
        /// </summary>
        public virtual MechanicalComponent CreateNew()
        {
            return componentsManager.CreateNewMechanicalComponent();
        }

        public virtual void InsertOrUpdate(MechanicalComponent entity)
        {
            componentsManager.InsertOrUpdateMechanicalComponent(entity);
        }

        public virtual ValidationResult<MechanicalComponent> ValidateProperty(MechanicalComponent entity,
                                                                              Expression<Func<MechanicalComponent, object>
                                                                                  > propertyDescriptor)
        {
            return componentsManager.ValidateMechanicalComponentProperty(entity, propertyDescriptor);
        }

        public virtual ValidationResult<MechanicalComponent> Validate(MechanicalComponent entity)
        {
            return componentsManager.ValidateMechanicalComponent(entity);
        }

        /// <summary>
        /// Unlike the other members, this is not virtual. Subclasses keep this exact revert path
        /// even when they override creation, saving or validation.
        /// </summary>
        public void RevertChanges(object untypedEntity)
        {
            componentsManager.RevertChanges(untypedEntity);
        }
    }
}
