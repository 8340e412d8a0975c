/*
 * Base class for mass-edit medium validators that checks a medium's optional start and end dates
 * and adds property-keyed errors to a ValidationResult supplied by the caller. Derived validators
 * call ValidateDates, which runs the ordering check first and then each date's range check, so one
 * pass can build up several errors.
 */
using System;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.DataLayer;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.Validation
{
    public abstract class MediumValidator
    {
        /// <summary>
        /// Property names used as error keys, resolved once in the static constructor.
        /// </summary>
        private static readonly string StartDateProperty;
        private static readonly string EndDateProperty;

        static MediumValidator()
        {
            StartDateProperty = PropertyHelper.GetPropertyName<ElectronicMedium, DateTime?>(m => m.StartDate);
            EndDateProperty = PropertyHelper.GetPropertyName<ElectronicMedium, DateTime?>(m => m.EndDate);
        }

        protected void ValidateDates(ElectronicMedium medium, ValidationResult validationResult)
        {
            ValidateStartAndEndDate(medium, validationResult);
            ValidateStartDate(medium, validationResult);
            ValidateEndDate(medium, validationResult);
        }

        private void ValidateStartAndEndDate(ElectronicMedium medium, ValidationResult validationResult)
        {
            // An error is raised only when both dates are present and the start is strictly later
            // than the end; equal dates pass.
            if (!medium.StartDate.HasValue || !medium.EndDate.HasValue || DateTime.Compare(medium.StartDate.Value, medium.EndDate.Value) <= 0)
            {
                return;
            }

            // The conflict is reported on both properties. Example: start 2030-05-01 and end
            // 2030-04-01 add both errors; with start 2051-01-01 instead, the range check adds a
            // third.
            validationResult.PropertyValidationErrors.Add(new PropertyValidationError(StartDateProperty, ErrorMessages.StartDatumGreaterThenEndDatum));
            validationResult.PropertyValidationErrors.Add(new PropertyValidationError(EndDateProperty, ErrorMessages.EndDatumLessThenStartDatum));
        }

        private void ValidateStartDate(ElectronicMedium medium, ValidationResult validationResult)
        {
            if (!medium.StartDate.HasValue)
            {
                return;
            }

            // The bounds are 2000-01-01 and 2050-12-31 at midnight, both inclusive, so any later
            // time on 31 December 2050 compares greater and counts as out of bounds.
            if (DateTime.Compare(medium.StartDate.Value, new DateTime(2000, 1, 1)) < 0 || DateTime.Compare(medium.StartDate.Value, new DateTime(2050, 12, 31)) > 0)
            {
                validationResult.PropertyValidationErrors.Add(new PropertyValidationError(StartDateProperty, ErrorMessages.StartDateIsOutOfBounds));
            }
        }

        private void ValidateEndDate(ElectronicMedium medium, ValidationResult validationResult)
        {
            if (!medium.EndDate.HasValue)
            {
                return;
            }

            if (DateTime.Compare(medium.EndDate.Value, new DateTime(2000, 1, 1)) < 0 || DateTime.Compare(medium.EndDate.Value, new DateTime(2050, 12, 31)) > 0)
            {
                validationResult.PropertyValidationErrors.Add(new PropertyValidationError(EndDateProperty, ErrorMessages.EndDateIsOutOfBounds));
            }
        }
    }
}
