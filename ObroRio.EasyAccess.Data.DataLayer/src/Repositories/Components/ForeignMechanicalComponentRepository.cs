/*
 * Validates mechanical components for the Foreign philosophy. It runs the inherited validation and
 * then requires ForeignPosition to be filled, collecting all errors in the one result returned to
 * the caller.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.DataLayer.Extensions;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Components;
using Utility.Logging;
using System.Globalization;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    /// <summary>
    /// Foreign variant of the mechanical component repository, which also requires a foreign
    /// position.
    /// </summary>
    [PhilosophySpecific(Philosophy.Foreign)]
    public class ForeignMechanicalComponentRepository : MechanicalComponentRepository, IForeignMechanicalComponentRepository
    {
        private readonly string positionPropertyName;

        public ForeignMechanicalComponentRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
            // The property name is resolved once here and reused as the key of every position
            // error.
            positionPropertyName = this.GetPropertyName<string>(p => p.ForeignPosition);
        }
        public override ValidationResult<MechanicalComponent> Validate(MechanicalComponent entity)
        {
            var validationResult = base.Validate(entity);

            ValidatePositionMandatory(entity, validationResult);
             
            return validationResult;
        }

        private void ValidatePositionMandatory(MechanicalComponent entity, ValidationResult<MechanicalComponent> returnValue)
        {
            // Null and empty strings fail. A value made only of spaces passes, because only
            // IsNullOrEmpty is checked.
            if (string.IsNullOrEmpty(entity.ForeignPosition))
            {
                // The message is formatted with the current UI culture and no arguments.
                var errorMessage = string.Format(CultureInfo.CurrentUICulture, ErrorMessages.PositionCantBeEmpty);
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(positionPropertyName, errorMessage));
            }
        }
    }
}
