/*
 * Extends the shared mass-edit checks for standard devices. Validate calls the base rules first,
 * then runs nine more checks that add errors to the same ValidationResult. Property errors are
 * keyed by names resolved once in the constructor; the access-profile and denied-media checks add
 * entity-level errors instead. Firmware limits come from the inherited Firmware property, while
 * several flag checks read the entity's own Has...Function properties. No check stops a later one,
 * so one entity can collect several errors at once.
 */
namespace ObroRio.EasyAccess.Presentation.Components.Validators.Standard
{
    using System;
    using System.Linq;

    using global::ObroRio.EasyAccess.Common.Core.Firmware;
    using global::ObroRio.EasyAccess.Common.Core.Helpers;

    using Data.DataLayer;
    using Data.DataLayer.Repositories.Validation;
    using Data.Model.AccessProfiles;
    using Data.Model.Components;

    /// <summary>
    /// Adds checks specific to standard devices on top of the shared rules.
    /// </summary>
    public class StandardElectronicComponentsMassEditValidator : ElectronicComponentsMassEditValidator, IStandardElectronicComponentsMassEditValidator
    {
        /// <summary>
        /// Error keys for the standard-device properties, each resolved once from a member
        /// expression on ElectronicComponent so reported keys follow the model's property names.
        /// </summary>
        private readonly string allowAccessOnErrorPropertyName;
        private readonly string writeTransactionOnMediumPropertyName;
        private readonly string cylinderCodeOnMediumPropertyName;
        private readonly string logBatteryStatusPropertyName;
        private readonly string logTransactionsPropertyName;
        private readonly string numberOfBatteryStatusPropertyName;
        private readonly string numberOfTransactionsPropertyName;

        /// <summary>
        /// The base constructor stores the firmware and resolves the shared keys before these
        /// standard-device keys are set.
        /// </summary>
        public StandardElectronicComponentsMassEditValidator(IComponentsFirmware componentsFirmware) : base(componentsFirmware)
        {
            allowAccessOnErrorPropertyName = PropertyHelper.GetPropertiesName<ElectronicComponent, bool>(em => em.AllowAccessOnError);
            writeTransactionOnMediumPropertyName = PropertyHelper.GetPropertiesName<ElectronicComponent, bool>(em => em.WriteTransactionOnMedium);
            cylinderCodeOnMediumPropertyName = PropertyHelper.GetPropertiesName<ElectronicComponent, bool>(em => em.CylinderCodeListOnMedium);
            logBatteryStatusPropertyName = PropertyHelper.GetPropertiesName<ElectronicComponent, bool>(em => em.LogBatteryStatus);
            logTransactionsPropertyName = PropertyHelper.GetPropertiesName<ElectronicComponent, bool>(em => em.LogTransactions);
            numberOfBatteryStatusPropertyName = PropertyHelper.GetPropertiesName<ElectronicComponent, int>(em => em.LogBatteryStatusCount);
            numberOfTransactionsPropertyName = PropertyHelper.GetPropertiesName<ElectronicComponent, int>(em => em.LogTransactionsCount);
        }

        private void ValidateAllowAccessOnError(ElectronicComponent entity, ValidationResult validationResult)
        {
            // Whether access on error is allowed depends on software version and configuration,
            // not on the device type.
            if (!Firmware.AllowAccessOnError(entity.SwVersion, entity.SwConfigId))
            {
                // A flag that is off passes even when the firmware disallows the feature; only
                // switching it on is an error.
                if (entity.AllowAccessOnError)
                {
                    validationResult.PropertyValidationErrors.Add(new PropertyValidationError(allowAccessOnErrorPropertyName,
                        ErrorMessages.ElectronicComponentAllowAccessOnError));
                }
            }
        }

        /// <summary>
        /// The next four checks share one pattern: an error comes only when the entity lacks the
        /// function and the flag is set; every other combination passes.
        /// </summary>
        private void ValidateWriteTransactionOnMedium(ElectronicComponent entity, ValidationResult validationResult)
        {
            if (!entity.HasWriteTransactionOnMediumFunction && entity.WriteTransactionOnMedium)
            {
                validationResult.PropertyValidationErrors.Add(new PropertyValidationError(writeTransactionOnMediumPropertyName,
                    ErrorMessages.ElectronicComponentWriteTransactionOnMedium));
            }
        }

        private void ValidateCylinderCodeListOnMedium(ElectronicComponent entity, ValidationResult validationResult)
        {
            if (!entity.HasCylinderCodeListOnMediumFunction && entity.CylinderCodeListOnMedium)
            {
                validationResult.PropertyValidationErrors.Add(new PropertyValidationError(cylinderCodeOnMediumPropertyName, ErrorMessages.ElectronicComponentCyliderCodeListOnMedium));
            }
        }

        /// <summary>
        /// With LogBatteryStatus set but unsupported, this error is added and
        /// ValidateNumberOfBatteryStatus still range-checks the count, so two errors are possible.
        /// </summary>
        private void ValidateLogBatteryStatus(ElectronicComponent entity, ValidationResult validationResult)
        {
            if (!entity.HasLogBatteryStatusFunction && entity.LogBatteryStatus)
            {
                validationResult.PropertyValidationErrors.Add(new PropertyValidationError(logBatteryStatusPropertyName,
                    ErrorMessages.ElectronicalComponentLogBatteryStatus));
            }
        }

        private void ValidateLogTransactions(ElectronicComponent entity, ValidationResult validationResult)
        {
            if (!entity.HasLogTransactionsFunction && entity.LogTransactions)
            {
                validationResult.PropertyValidationErrors.Add(new PropertyValidationError(logTransactionsPropertyName,
                    ErrorMessages.ElectronicalComponentLogTransactions));
            }
        }

        private void ValidateNumberOfBatteryStatus(ElectronicComponent entity, ValidationResult validationResult)
        {
            // Counts are checked only while logging is on, so an out-of-range count with logging
            // off is accepted.
            if (entity.LogBatteryStatus)
            {
                var numberOfBatteryStatusLogs = entity.LogBatteryStatusCount;
                // The maximum is looked up per entity, so the allowed upper bound can differ
                // between components in one mass edit.
                var maxCount = Firmware.MaxBatteryLogCount(entity);
                // A negative firmware minimum is clamped to 0. The error message reports the
                // clamped value.
                var minCount = Math.Max(ComponentsFirmware.MinBatteryLog, 0);
                // Both bounds are inclusive. For example, with minCount 0 and maxCount 100, counts
                // 0 and 100 pass while -1 and 101 fail.
                if (numberOfBatteryStatusLogs < minCount || numberOfBatteryStatusLogs > maxCount)
                {
                    // The message is formatted with the minimum as its first argument and the
                    // maximum as its second.
                    validationResult.PropertyValidationErrors.Add(new PropertyValidationError(numberOfBatteryStatusPropertyName,
                        string.Format(ErrorMessages.NumberOfBatteryStatusesOutOfRange, minCount, maxCount)));
                }
            }
        }

        /// <summary>
        /// Same rule as battery logs: the count must lie within [max(MinTransactionLog, 0),
        /// firmware maximum].
        /// </summary>
        private void ValidateNumberOfTransactions(ElectronicComponent entity, ValidationResult validationResult)
        {
            // With transaction logging off, LogTransactionsCount is not checked at all, even if it
            // lies outside the firmware range.
            if (entity.LogTransactions)
            {
                var numberOfLogTransactions = entity.LogTransactionsCount;
                // As with battery logs, the maximum comes from the firmware for this specific
                // entity.
                var maxCount = Firmware.MaxTransactionLogCount(entity);
                var minCount = Math.Max(ComponentsFirmware.MinTransactionLog, 0);
                if (numberOfLogTransactions < minCount || numberOfLogTransactions > maxCount)
                {
                    validationResult.PropertyValidationErrors.Add(new PropertyValidationError(numberOfTransactionsPropertyName,
                        string.Format(ErrorMessages.NumberOfTransactionsOutOfRange, minCount, maxCount)));
                }
            }
        }

        /// <summary>
        /// A null AllowedAccessProfiles skips every access-profile check.
        /// </summary>
        private void ValidateAccessProfile(ElectronicComponent entity, ValidationResult validationResult)
        {
            if (entity.AllowedAccessProfiles != null)
            {
                // Exactly one profile with OwnerTypeId 2 is required. Returning early keeps the
                // Single call below from throwing when there are zero or several.
                if (entity.AllowedAccessProfiles.Count(ap => ap.OwnerTypeId == AccessProfileOwnerType.Component) != 1)
                {
                    // Reported at entity level because the rule concerns the profile collection as
                    // a whole, not a single editable field.
                    validationResult.EntityValidationErrors.Add(ErrorMessages.FocusAndStandardComponentAccessProfileError);
                    return;
                }

                // The profile must list exactly one component; an empty AllowedComponents list
                // fails just as a longer one does.
                if (entity.AllowedAccessProfiles.Single(ap => ap.OwnerTypeId == AccessProfileOwnerType.Component).AllowedComponents.Count != 1)
                {
                    // No return follows here, so the denied-media condition below is still
                    // evaluated.
                    validationResult.EntityValidationErrors.Add(ErrorMessages.FocusAndStandardComponentsAccessProfileContainsMoreComponents);
                }

                // With a profile present, denied media trigger this error as well as the one from
                // ValidateDeniedMedia.
                if (entity.DeniedMedia != null && entity.DeniedMedia.Count > 0)
                {
                    validationResult.EntityValidationErrors.Add(ErrorMessages.FocusAndStandardComponentsAccessProfileContainsMoreComponents);
                }
            }
        }

        private void ValidateDeniedMedia(ElectronicComponent entity, ValidationResult validationResult)
        {
            // Runs independently of ValidateAccessProfile, so denied media add this error even
            // when AllowedAccessProfiles is null.
            if (entity.DeniedMedia != null && entity.DeniedMedia.Count > 0)
            {
                validationResult.EntityValidationErrors.Add(ErrorMessages.StandardComponentContainsDeniedMedia);
            }
        }

        /// <summary>
        /// Base rules run first, and the standard-device errors are appended to the same result.
        /// </summary>
        public override ValidationResult Validate(ElectronicComponent entity)
        {
            // Base errors therefore come first in both error lists, ahead of the standard-device
            // errors.
            var returnValue = base.Validate(entity);

            // Each check only adds to the result and none reads it, so this order sets only the
            // order in which errors appear.
            ValidateAllowAccessOnError(entity, returnValue);
            ValidateWriteTransactionOnMedium(entity, returnValue);
            ValidateCylinderCodeListOnMedium(entity, returnValue);
            ValidateLogBatteryStatus(entity, returnValue);
            ValidateLogTransactions(entity, returnValue);
            ValidateNumberOfBatteryStatus(entity, returnValue);
            ValidateNumberOfTransactions(entity, returnValue);
            // Because it runs before ValidateDeniedMedia, an entity with a profile and denied
            // media shows the profile error first, then StandardComponentContainsDeniedMedia.
            ValidateAccessProfile(entity, returnValue);
            ValidateDeniedMedia(entity, returnValue);

            // The same instance created by base.Validate, now holding the shared and the
            // standard-device errors.
            return returnValue;
        }
    }
}
