/*
 * Satisfies the manipulator contract for InitializationMedium with no dependencies: there are no
 * fields or constructor parameters. CreateNew uses the parameterless constructor, the validations
 * return a ValidationResult built only from the entity, and saving and reverting do nothing.
 */
using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    public class InitializationMediumManipulator : IEntityManipulator<InitializationMedium, int>
    {
        #region IEntityManipulator<InitializationMedium,int> Members

        public InitializationMedium CreateNew()
        {
            return new InitializationMedium();
        }

        public void InsertOrUpdate(InitializationMedium entity)
        {

        }

        public ValidationResult<InitializationMedium> ValidateProperty(InitializationMedium entity, Expression<Func<InitializationMedium, object>> propertyDescriptor)
        {
            // The propertyDescriptor is ignored, so the result does not depend on which property
            // is asked about.
            return new ValidationResult<InitializationMedium>(entity);
        }

        public ValidationResult<InitializationMedium> Validate(InitializationMedium entity)
        {
            return new ValidationResult<InitializationMedium>(entity);
        }

        public void RevertChanges(object untypedEntity)
        {
        }

        #endregion
    }
}
