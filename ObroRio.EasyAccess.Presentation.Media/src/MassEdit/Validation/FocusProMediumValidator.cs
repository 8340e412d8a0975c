/*
 * Validator for FocusProMedium entities in mass edit that runs the shared date checks from
 * MediumValidator, then checks the optional auto-update distance, and collects every error in one
 * ValidationResult.
 */
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.DataLayer;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit.FocusPro;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.Validation
{
    public class FocusProMediumValidator : MediumValidator, IFocusProMediumValidator
    {
        private static readonly string AutoUpdateDistance;

        static FocusProMediumValidator()
        {
            // The property name is resolved once for the type from the expression and reused as
            // the key of the error.
            AutoUpdateDistance = PropertyHelper.GetPropertyName<FocusProMedium, int?>(m => m.AutoUpdateDistance);
        }

        public ValidationResult Validate(FocusProMedium entity)
        {
            var validationResult = new ValidationResult();

            ValidateDates(entity, validationResult);
            ValidateAutoUpdateDistance(entity, validationResult);

            return validationResult;
        }

        private void ValidateAutoUpdateDistance(FocusProMedium entity, ValidationResult validationResult)
        {
            if (!entity.AutoUpdateDistance.HasValue)
            {
                return;
            }

            // A missing value is valid; otherwise the valid range is 1 to 500 inclusive, so 1 and
            // 500 pass while 0 or 501 add an error.
            if (entity.AutoUpdateDistance >= 1 && entity.AutoUpdateDistance <= 500)
            {
                return;
            }

            validationResult.PropertyValidationErrors.Add(
                new PropertyValidationError(AutoUpdateDistance, ErrorMessages.AutoUpdateDistanceIsNotBetween1and500));
        }
    }
}
