/*
 * Fulfils the manipulator contract for AbstractDevice without any manager or data access. Creation
 * calls the parameterless constructor. Both validation methods wrap the entity in a new
 * ValidationResult without checking any rule. Saving and reverting return without doing any work.
 */
using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Devices;

namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    public class AbstractDeviceManipulator : IEntityManipulator<AbstractDevice, int>
    {
        public AbstractDeviceManipulator()
        {
        }

        /// <summary>
        /// Each call builds a separate instance, and this class keeps no reference to it.
        /// </summary>
        public AbstractDevice CreateNew()
        {
            return new AbstractDevice();
        }

        public void InsertOrUpdate(AbstractDevice entity)
        {

        }

        public ValidationResult<AbstractDevice> ValidateProperty(AbstractDevice entity, Expression<Func<AbstractDevice, object>> propertyDescriptor)
        {
            return new ValidationResult<AbstractDevice>(entity);
        }

        public ValidationResult<AbstractDevice> Validate(AbstractDevice entity)
        {
            return new ValidationResult<AbstractDevice>(entity);
        }

        public void RevertChanges(object untypedEntity)
        {
        }
    }
}
