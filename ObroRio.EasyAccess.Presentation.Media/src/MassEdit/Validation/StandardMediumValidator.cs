/*
 * Validator for StandardMedium entities in mass edit that runs only the shared date checks from
 * MediumValidator and returns the collected errors in a new ValidationResult.
 */
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit.Standard;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.Validation
{
    public class StandardMediumValidator : MediumValidator, IStandardMediumValidator
    {
        public ValidationResult Validate(StandardMedium entity)
        {
            var validationResult = new ValidationResult();

            ValidateDates(entity, validationResult);

            return validationResult;
        }
    }
}
