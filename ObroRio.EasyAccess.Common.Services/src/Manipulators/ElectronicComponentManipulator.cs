/*
 * Connects the IComponentsManager to the generic manipulator and validator contracts for
 * ElectronicComponent. Validation and reverting pass straight through to the manager. Creation is
 * refused, and saving maps only to the manager's update call. Through this contract, electronic
 * components can only be edited and kept, never added.
 */
using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Components;

namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    public class ElectronicComponentManipulator : IEntityManipulator<ElectronicComponent, int>,
                                                  IEntityValidator<ElectronicComponent, int>
    {
        private readonly IComponentsManager componentsManager;

        public ElectronicComponentManipulator(IComponentsManager componentsManager)
        {
            this.componentsManager = componentsManager;
        }

        /// <summary>
        /// This always throws NotSupportedException, so any generic add path that reaches this type
        /// fails at this point.
        /// </summary>
        public ElectronicComponent CreateNew()
        {
            throw new NotSupportedException("creation of electronic components is forbidden");
        }

        public ValidationResult<ElectronicComponent> ValidateProperty(ElectronicComponent entity,
                                                                      Expression<Func<ElectronicComponent, object>>
                                                                          propertyDescriptor)
        {
            return componentsManager.ValidateElectronicComponentProperty(entity, propertyDescriptor);
        }

        public ValidationResult<ElectronicComponent> Validate(ElectronicComponent entity)
        {
            return componentsManager.ValidateElectronicComponent(entity);
        }

        /// <summary>
        /// Only the update method is called. Because CreateNew never yields a new instance, the
        /// entity reaching this method has to come from some other source, such as one already
        /// loaded.
        /// </summary>
        public void InsertOrUpdate(ElectronicComponent entity)
        {
            componentsManager.UpdateElectronicComponent(entity);
        }

        public void RevertChanges(object untypedEntity)
        {
            componentsManager.RevertChanges(untypedEntity);
        }
    }
}
