/*
 * Extends the general electronic components mass-edit validation with extra checks. Validate lets
 * the base class build the ValidationResult and then runs each extra check against that same
 * result, so errors accumulate and no check stops the others. Flag checks reject an option that is
 * switched on while the component or its firmware lacks the matching function. Count checks keep
 * log sizes within firmware limits, and the access profile check requires a single component-owned
 * profile holding a single component. Property names for the error entries are resolved once in
 * the constructor from lambda expressions.
 */
using System;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.DataLayer;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;

namespace ObroRio.EasyAccess.Presentation.Components.Validators.Focus
{
    public class FocusElectronicComponentsMassEditValidator : ElectronicComponentsMassEditValidator, IFocusElectronicComponentsMassEditValidator
    {
        /// <summary>
        /// These are the property names attached to PropertyValidationError entries. They are
        /// resolved once in the constructor, so each validation call reuses the same strings.
        /// </summary>
        private readonly string allowAccessOnErrorPropertyName;

        private readonly string writeTransactionOnMediumPropertyName;

        private readonly string cylinderCodeOnMediumPropertyName;

        private readonly string logBatteryStatusPropertyName;

        private readonly string logTransactionsPropertyName;

        private readonly string numberOfBatteryStatusPropertyName;

        private readonly string numberOfTransactionsPropertyName;

        public FocusElectronicComponentsMassEditValidator(IComponentsFirmware componentsFirmware)
            : base(componentsFirmware)
        {
            this.allowAccessOnErrorPropertyName = PropertyHelper.GetPropertiesName<ElectronicComponent, bool>(em => em.AllowAccessOnError);
            this.writeTransactionOnMediumPropertyName = PropertyHelper.GetPropertiesName<ElectronicComponent, bool>(em => em.WriteTransactionOnMedium);
            // The field name differs from the property: this one holds the name of
            // CylinderCodeListOnMedium.
            this.cylinderCodeOnMediumPropertyName = PropertyHelper.GetPropertiesName<ElectronicComponent, bool>(em => em.CylinderCodeListOnMedium);
            this.logBatteryStatusPropertyName = PropertyHelper.GetPropertiesName<ElectronicComponent, bool>(em => em.LogBatteryStatus);
            this.logTransactionsPropertyName = PropertyHelper.GetPropertiesName<ElectronicComponent, bool>(em => em.LogTransactions);
            this.numberOfBatteryStatusPropertyName = PropertyHelper.GetPropertiesName<ElectronicComponent, int>(em => em.LogBatteryStatusCount);
            this.numberOfTransactionsPropertyName = PropertyHelper.GetPropertiesName<ElectronicComponent, int>(em => em.LogTransactionsCount);
        }

        private void ValidateAllowAccessOnError(ElectronicComponent entity, ValidationResult validationResult)
        {
            // Unlike the other flag checks, support for this option is asked of the base class's
            // Firmware using the software version and configuration id, rather than read from a
            // Has property on the entity. An error is added only when the flag is on and the
            // option is unsupported.
            if (!this.Firmware.AllowAccessOnError(entity.SwVersion, entity.SwConfigId) && entity.AllowAccessOnError)
            {
                validationResult.PropertyValidationErrors.Add(
                    new PropertyValidationError(this.allowAccessOnErrorPropertyName, ErrorMessages.ElectronicComponentAllowAccessOnError));
            }
        }

        private void ValidateWriteTransactionOnMedium(ElectronicComponent entity, ValidationResult validationResult)
        {
            // The flag being set while the component lacks the write-transaction function is an
            // error. Clearing the flag always passes, whatever the capability.
            if (!entity.HasWriteTransactionOnMediumFunction && entity.WriteTransactionOnMedium)
            {
                validationResult.PropertyValidationErrors.Add(
                    new PropertyValidationError(this.writeTransactionOnMediumPropertyName, ErrorMessages.ElectronicComponentWriteTransactionOnMedium));
            }
        }

        private void ValidateCylinderCodeListOnMedium(ElectronicComponent entity, ValidationResult validationResult)
        {
            if (!entity.HasCylinderCodeListOnMediumFunction && entity.CylinderCodeListOnMedium)
            {
                validationResult.PropertyValidationErrors.Add(
                    new PropertyValidationError(this.cylinderCodeOnMediumPropertyName, ErrorMessages.ElectronicComponentCyliderCodeListOnMedium));
            }
        }

        private void ValidateLogBatteryStatus(ElectronicComponent entity, ValidationResult validationResult)
        {
            if (!entity.HasLogBatteryStatusFunction && entity.LogBatteryStatus)
            {
                validationResult.PropertyValidationErrors.Add(
                    new PropertyValidationError(this.logBatteryStatusPropertyName, ErrorMessages.ElectronicalComponentLogBatteryStatus));
            }
        }

        private void ValidateLogTransactions(ElectronicComponent entity, ValidationResult validationResult)
        {
            if (!entity.HasLogTransactionsFunction && entity.LogTransactions)
            {
                validationResult.PropertyValidationErrors.Add(
                    new PropertyValidationError(this.logTransactionsPropertyName, ErrorMessages.ElectronicalComponentLogTransactions));
            }
        }

        private void ValidateNumberOfBatteryStatus(ElectronicComponent entity, ValidationResult validationResult)
        {
            // The count is checked only when battery logging is on, so with logging off any stored
            // count passes.
            if (entity.LogBatteryStatus)
            {
                int host = entity.LogBatteryStatusCount;
                int max = Firmware.MaxBatteryLogCount(entity);
                // The lower bound is clamped to zero, so a negative firmware minimum still rejects
                // negative counts. For example, with min 0 and a firmware max of 200, a count of
                // 250 adds an error whose message is formatted with 0 and 200. If the firmware
                // maximum were below the minimum, every count would fail.
                int min = Math.Max(ComponentsFirmware.MinBatteryLog, 0);

                if ((host < min || host > max))
                {
                    validationResult.PropertyValidationErrors.Add(
                        new PropertyValidationError(this.numberOfBatteryStatusPropertyName, string.Format(ErrorMessages.NumberOfBatteryStatusesOutOfRange, min, max)));
                }
            }
        }

        private void ValidateNumberOfTransactions(ElectronicComponent entity, ValidationResult validationResult)
        {
            if (entity.LogTransactions)
            {
                int host = entity.LogTransactionsCount;
                int max = Firmware.MaxTransactionLogCount(entity);
                // This is the same clamped range check as for battery statuses, using the
                // transaction limits.
                int min = Math.Max(ComponentsFirmware.MinTransactionLog, 0);

                if ((host < min || host > max))
                {
                    validationResult.PropertyValidationErrors.Add(
                        new PropertyValidationError(this.numberOfTransactionsPropertyName, string.Format(ErrorMessages.NumberOfTransactionsOutOfRange, min, max)));
                }
            }
        }

        private void ValidateAccessProfile(ElectronicComponent entity, ValidationResult validationResult)
        {
            // A null profile collection skips both checks, so the entity passes this rule.
            if (entity.AllowedAccessProfiles != null)
            {
                // Exactly one profile must be owned by the component, and zero or several add an
                // entity error. The return also prevents the Single call below from running, since
                // Single throws for any count other than one.
                if (entity.AllowedAccessProfiles.Count(ap => ap.OwnerTypeId == AccessProfileOwnerType.Component) != 1)
                {
                    validationResult.EntityValidationErrors.Add(ErrorMessages.FocusAndStandardComponentAccessProfileError);
                    return;
                }

                // That profile must list exactly one allowed component, so an empty list fails as
                // well as a list with several.
                if (entity.AllowedAccessProfiles.Single(ap => ap.OwnerTypeId == AccessProfileOwnerType.Component).AllowedComponents.Count != 1)
                {
                    validationResult.EntityValidationErrors.Add(ErrorMessages.FocusAndStandardComponentsAccessProfileContainsMoreComponents);
                }
            }
        }

        public override ValidationResult Validate(ElectronicComponent entity)
        {
            // Base results come first, and the checks below only append to the same
            // ValidationResult. Base errors are therefore kept, and every check runs regardless of
            // earlier failures.
            ValidationResult validationResult = base.Validate(entity);
            
            this.ValidateAllowAccessOnError(entity, validationResult);
            this.ValidateWriteTransactionOnMedium(entity, validationResult);
            this.ValidateCylinderCodeListOnMedium(entity, validationResult);
            this.ValidateLogBatteryStatus(entity, validationResult);
            this.ValidateLogTransactions(entity, validationResult);
            this.ValidateNumberOfBatteryStatus(entity, validationResult);
            this.ValidateNumberOfTransactions(entity, validationResult);
            this.ValidateAccessProfile(entity, validationResult);

            return validationResult;
        }
    }
}
