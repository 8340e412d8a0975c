/*
 * Validates concept positions on top of the locking-plan repository base. A position must be
 * non-empty and must not match another entry's position. Two places are checked for a match:
 * unsaved entries (Id 0) in the set's Local collection, and stored rows with a different Id.
 * Validate runs both the mandatory and the uniqueness checks, while ValidateProperty adds only the
 * uniqueness check, and only when the Position property is the one being validated.
 */
using System.Globalization;
using System.Linq;
using Autofac;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Components;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    public class ConceptPositionRepository : RepositoryForLockingplan<ConceptPosition, int>, IConceptPositionRepository
    {
        /// <summary>
        /// Cached once in the constructor so property validation can compare names with a plain
        /// string equality.
        /// </summary>
        private readonly string positionPropertyName;

        public ConceptPositionRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
            this.positionPropertyName = GetPropertyName(p => p.Position);
        }

        public override ValidationResult<ConceptPosition> ValidateProperty(
            ConceptPosition entity,
            System.Linq.Expressions.Expression<System.Func<ConceptPosition, object>> propertyDescriptor)
        {
            ValidationResult<ConceptPosition> returnValue = base.ValidateProperty(entity, propertyDescriptor);

            string propertyName = GetPropertyName(propertyDescriptor);
            // Other properties get only the base result, and an empty Position is not reported on
            // this path.
            if (propertyName == this.positionPropertyName)
            {
                ValidatePositionUniqueness(entity, returnValue);
            }

            return returnValue;
        }

        public override ValidationResult<ConceptPosition> Validate(ConceptPosition entity)
        {
            ValidationResult<ConceptPosition> returnValue = base.Validate(entity);
            // The mandatory check and the uniqueness check both add to the same result, so an
            // entity can carry both errors at once.
            ValidatePositionMandatory(entity, returnValue);
            ValidatePositionUniqueness(entity, returnValue);
            return returnValue;
        }

        private void ValidatePositionMandatory(ConceptPosition entity, ValidationResult<ConceptPosition> returnValue)
        {
            if (string.IsNullOrEmpty(entity.Position))
            {
                string message = string.Format(CultureInfo.CurrentUICulture, ErrorMessages.PositionCantBeEmpty);
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(this.positionPropertyName, message));
            }
        }

        private void ValidatePositionUniqueness(ConceptPosition entity, ValidationResult<ConceptPosition> returnValue)
        {
            // Both sides of the non-short-circuit | are always evaluated, so the database query
            // runs even when a local match exists. A null Position gives false on both sides. For
            // example, if a new entity (Id 0) has "A" and another Id-0 entry in Local also has
            // "A", it is a duplicate.
            bool isDuplicate =
                (entity.Position != null
                 && GetDataSet().Local.Any(p => p != entity && p.Id == 0 && p.Position == entity.Position))
                |
                (entity.Position != null
                 && GetDataSet().Any(p => p.Id != entity.Id && p.Id != 0 && p.Position == entity.Position));

            if (isDuplicate)
            {
                string message = string.Format(CultureInfo.CurrentUICulture, ErrorMessages.DuplicatePosition);
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(this.positionPropertyName, message));
            }
        }
    }
}
