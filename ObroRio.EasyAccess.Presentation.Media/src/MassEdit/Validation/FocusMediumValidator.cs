/*
 * Validator for FocusMedium entities in mass edit that runs only the shared date checks from
 * MediumValidator and returns a new ValidationResult for each call.
 */
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit.Focus;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.Validation
{
    public class FocusMediumValidator : MediumValidator, IFocusMediumValidator
    {
        public ValidationResult Validate(FocusMedium entity)
        {
            var validationResult = new ValidationResult();

            ValidateDates(entity, validationResult);

            return validationResult;
        }
    }
}
