/*
 * Checks an electronic component edited in mass edit and gathers every rule violation into one
 * ValidationResult. Validate runs seven private checks in a fixed order, and each appends
 * PropertyValidationError entries without stopping the others, so one call reports all problems at
 * once. Errors are keyed by ElectronicComponent property names resolved once in the constructor
 * from lambda expressions. The injected firmware source decides which freepass mode values a
 * component type and software version accept, and whether a type supports calendars.
 */
namespace ObroRio.EasyAccess.Presentation.Components.Validators
{
    using System;
    using System.Linq;

    using global::ObroRio.EasyAccess.Common.Core.Firmware;
    using global::ObroRio.EasyAccess.Common.Core.Helpers;

    using Data.DataLayer;
    using Data.DataLayer.Repositories.Validation;
    using Data.Model.Components;
    using Data.Model.Media;

    public class ElectronicComponentsMassEditValidator : IElectronicComponentsMassEditValidator
    {
        /// <summary>
        /// Property names used as error keys. They are computed once in the constructor rather than
        /// on each validation.
        /// </summary>
        private readonly string endDatumActivePropertyName;
        private readonly string startDatumActivePropertyName;
        private readonly string freepassModePropertyName;
        private readonly string componentTimeProfileIdPropertyName;
        private readonly string transactionLimitPropertyName;
        private readonly string calendarIdPropertyName;
        private readonly string operationModeLedPropertyName;

        public ElectronicComponentsMassEditValidator(IComponentsFirmware componentsFirmware)
        {
            Firmware = componentsFirmware;

            startDatumActivePropertyName = PropertyHelper.GetPropertyName<ElectronicComponent, ActivableDate>(em => em.StartDate);
            endDatumActivePropertyName = PropertyHelper.GetPropertyName<ElectronicComponent, ActivableDate>(em => em.EndDate);
            freepassModePropertyName = PropertyHelper.GetPropertyName<ElectronicComponent, int>(em => em.FreepassModeId);
            componentTimeProfileIdPropertyName = PropertyHelper.GetPropertyName<ElectronicComponent, int?>(em => em.ComponentTimeProfileId);
            transactionLimitPropertyName = PropertyHelper.GetPropertyName<ElectronicComponent, int?>(em => em.TransactionLimit);
            calendarIdPropertyName = PropertyHelper.GetPropertyName<ElectronicComponent, int?>(em => em.CalendarId);
            operationModeLedPropertyName = PropertyHelper.GetPropertiesName<ElectronicComponent, bool>(em => em.OperationModeLed);
        }

        /// <summary>
        /// Queried by ValidateFreepassModeValue and ValidateCalendarAssignment. Both use the
        /// component's TypeId, and the first also uses SwVersion.
        /// </summary>
        protected IComponentsFirmware Firmware { get; private set; }

        private void ValidateStartDate(ElectronicComponent entity, ValidationResult returnValue)
        {
            if (entity.StartDate != null && entity.StartDate.Date != null)
            {
                // Dates before the year 2000 are rejected: 1999-12-31 fails and 2000-01-01 passes.
                if (entity.StartDate.Date.Value.Year < 2000)
                {
                    returnValue.PropertyValidationErrors.Add(new PropertyValidationError(startDatumActivePropertyName,
                        ErrorMessages.StartDateIsOutOfBounds));
                }
            }

            // Only checked when both dates carry a value, and equal dates pass because Compare
            // returns zero. ValidateEndDate repeats this test, so one inverted range yields an
            // error on each of the two properties.
            if (entity.StartDate != null && entity.EndDate != null)
            {
                if (entity.StartDate.Date.HasValue && entity.EndDate.Date.HasValue)
                {
                    if (DateTime.Compare(entity.StartDate.Date.Value, entity.EndDate.Date.Value) > 0)
                    {
                        returnValue.PropertyValidationErrors.Add(new PropertyValidationError(startDatumActivePropertyName,
                            ErrorMessages.StartDatumGreaterThenEndDatum));
                    }
                }
            }

            // Without a freepass time profile, a start date object may carry neither a date nor an
            // activation flag.
            if (!entity.FreepassTimeProfileEnabled && entity.StartDate != null)
            {
                if (entity.StartDate.Date.HasValue || entity.StartDate.IsActive.HasValue)
                {
                    returnValue.PropertyValidationErrors.Add(new PropertyValidationError(startDatumActivePropertyName, ErrorMessages.StartDateIsNotAllowed));
                }
            }
        }

        private void ValidateEndDate(ElectronicComponent entity, ValidationResult returnValue)
        {
            if (entity.EndDate != null && entity.EndDate.Date != null)
            {
                // The upper bound is the end of 2050, so a 2051 end date fails.
                if (entity.EndDate.Date.Value.Year > 2050)
                {
                    returnValue.PropertyValidationErrors.Add(new PropertyValidationError(endDatumActivePropertyName,
                        ErrorMessages.EndDateIsOutOfBounds));
                }
            }

            if (entity.StartDate != null && entity.EndDate != null)
            {
                if (entity.StartDate.Date.HasValue && entity.EndDate.Date.HasValue)
                {
                    if (DateTime.Compare(entity.EndDate.Date.Value, entity.StartDate.Date.Value) < 0)
                    {
                        returnValue.PropertyValidationErrors.Add(new PropertyValidationError(endDatumActivePropertyName,
                            ErrorMessages.EndDatumLessThenStartDatum));
                    }
                }
            }

            // Same rule as for the start date, reported under the end date property.
            if (!entity.FreepassTimeProfileEnabled && entity.EndDate != null)
            {
                if (entity.EndDate.Date.HasValue || entity.EndDate.IsActive.HasValue)
                {
                    returnValue.PropertyValidationErrors.Add(new PropertyValidationError(endDatumActivePropertyName,
                        ErrorMessages.EndDateIsNotAllowed));
                }
            }
        }

        private void ValidateFreepassModeValue(ElectronicComponent entity, ValidationResult validationResult)
        {
            // Allowed modes depend on both type and software version, so the same mode can pass
            // for one component and fail for another in the same batch.
            if (!Firmware.AvailableFreepassModeValues(entity.TypeId, entity.SwVersion).Contains(entity.FreepassModeId))
            {
                validationResult.PropertyValidationErrors.Add(new PropertyValidationError(freepassModePropertyName, ErrorMessages.FreepassModeValueNotAllowed));
            }
        }

        private void ValidateComponentTimeProfileAssignment(ElectronicComponent entity, ValidationResult validationResult)
        {
            if (!entity.FreepassTimeProfileEnabled)
            {
                if (entity.ComponentTimeProfileId.HasValue)
                {
                    validationResult.PropertyValidationErrors.Add(new PropertyValidationError(componentTimeProfileIdPropertyName,
                        ErrorMessages.ComponentTimeProfileNotAllowed));
                    // Returning here skips the required check below. A component with a disabled
                    // profile and an assigned id gets only the not-allowed error, even in Time
                    // modes.
                    return;
                }
            }

            // Time and MediumTime modes need an assigned time profile. This is still checked when
            // the profile is disabled and no id is set.
            if (entity.FreepassModeId == FreepassMode.Time ||
                entity.FreepassModeId == FreepassMode.MediumTime)
            {
                if (!entity.ComponentTimeProfileId.HasValue)
                {
                    validationResult.PropertyValidationErrors.Add(new PropertyValidationError(componentTimeProfileIdPropertyName,
                        ErrorMessages.ComponentTimeProfileRequired));
                }
            }
        }

        private void ValidateTransactionCount(ElectronicComponent entity, ValidationResult validationResult)
        {
            // A missing limit is treated as 0, which always passes the lower bound.
            var transactionLimit = entity.TransactionLimit ?? 0;
            // The valid range is 0 to MaxTransactionLimit inclusive. With a maximum of 100, a
            // limit of 100 passes and 101 fails, and the message includes the maximum.
            if (transactionLimit < 0 ||
                transactionLimit > entity.MaxTransactionLimit)
            {
                validationResult.PropertyValidationErrors.Add(new PropertyValidationError(transactionLimitPropertyName,
                    string.Format(ErrorMessages.TransactionLimitMaximumNumber, entity.MaxTransactionLimit)));
            }
        }

        private void ValidateCalendarAssignment(ElectronicComponent entity, ValidationResult validationResult)
        {
            // Calendar assignment is only restricted for types whose firmware lacks calendar
            // support; for other types any CalendarId passes here.
            if (!Firmware.CalendarEnabled(entity.TypeId))
            {
                if (entity.CalendarId != null)
                {
                    validationResult.PropertyValidationErrors.Add(new PropertyValidationError(calendarIdPropertyName, ErrorMessages.CalendarValueNotAllowed));
                }
            }
        }

        private void ValidateOperationMode(ElectronicComponent entity, ValidationResult validationResult)
        {
            // An enabled LED operation mode is only an error when the component lacks that
            // function, and false always passes.
            if (!entity.HasOperationModelLedFunction && entity.OperationModeLed)
            {
                validationResult.PropertyValidationErrors.Add(new PropertyValidationError(operationModeLedPropertyName,
                    ErrorMessages.ElectronicComponentOperationModeLed));
            }
        }

        /// <summary>
        /// Virtual, so a derived validator can extend the checks. Each call builds a fresh result.
        /// </summary>
        public virtual ValidationResult Validate(ElectronicComponent entity)
        {
            var returnValue = new ValidationResult();

            // Start date errors come before end date errors in the result because of this call
            // order.
            ValidateStartDate(entity, returnValue);
            ValidateEndDate(entity, returnValue);
            ValidateFreepassModeValue(entity, returnValue);
            ValidateComponentTimeProfileAssignment(entity, returnValue);
            ValidateTransactionCount(entity, returnValue);
            ValidateCalendarAssignment(entity, returnValue);
            ValidateOperationMode(entity, returnValue);

            return returnValue;
        }
    }
}
