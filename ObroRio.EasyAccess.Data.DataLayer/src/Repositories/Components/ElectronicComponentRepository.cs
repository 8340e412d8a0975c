/*
 * Stores electronic components of a locking plan and checks them against the capabilities of their
 * component type and firmware before saving. The constructor reads each checked property's name
 * once from a selector lambda, and every validation error is keyed by one of these names.
 * InsertOrUpdate throws on a duplicate cylinder code. Validate does not throw: it adds every
 * rule's failure to one ValidationResult, so a single call can report many errors. Most rules ask
 * the injected firmware service about the entity's TypeId, SwVersion or SwConfigId. The rest read
 * the entity's own Has…Function flags.
 */
using System;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Components;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    /// <summary>
    /// Rules mostly take the form "feature supported or feature off". Switching a feature off
    /// therefore always passes, and switching it on needs support from the firmware or from the
    /// entity.
    /// </summary>
    public class ElectronicComponentRepository : RepositoryForLockingplan<ElectronicComponent, int>, IElectronicComponentRepository
    {
        /// <summary>
        /// Queried on every validation call with the entity's current TypeId, SwVersion or
        /// SwConfigId, so a change to those values can change which rules pass.
        /// </summary>
        private readonly IComponentsFirmware componentsFirmware;
        /// <summary>
        /// The name fields below are the property keys passed to PropertyValidationError, which tie
        /// each error to the field it concerns.
        /// </summary>
        private readonly string cylinderCodePropertyName;
        private readonly string startDatumActivePropertyName;
        private readonly string endDatumActivePropertyName;
        private readonly string batteryOffStatusIdPropertyName;
        private readonly string transactionLimitPropertyName;
        private readonly string freepassModePropertyName;
        private readonly string calendarIdPropertyName;
        private readonly string componentTimeProfileIdPropertyName;
        private readonly string visualSignalingPropertyName;
        private readonly string soundSignalingPropertyName;
        private readonly string softwareVersionPropertyName;
        private readonly string allowAccessOnErrorPropertyName;
        private readonly string operationModeLedPropertyName;
        private readonly string writeTransactionOnMediumPropertyName;
        private readonly string cylinderCodeOnMediumPropertyName;
        private readonly string numberOfBatteryStatusPropertyName;
        private readonly string numberOfTransactionsPropertyName;
        private readonly string logTransactionsPropertyName;
        private readonly string logBatteryStatusPropertyName;
        private readonly string validationModeIdPropertyName;

        /// <summary>
        /// Only componentsFirmware is checked for null here; unitOfWork and logger go straight to
        /// the base constructor.
        /// </summary>
        public ElectronicComponentRepository(IComponentsFirmware componentsFirmware, IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
            if (componentsFirmware == null)
            {
                throw new ArgumentNullException(nameof(componentsFirmware));
            }

            this.componentsFirmware = componentsFirmware;
            // Each name comes from a selector lambda instead of a string literal, so it follows
            // the model property if that property is renamed.
            this.cylinderCodePropertyName = PropertyHelper.GetPropertyName<ElectronicComponent, int>(
                em => em.CylinderCode);
            this.startDatumActivePropertyName = PropertyHelper.GetPropertyName<ElectronicComponent, Model.Media.ActivableDate>(
                em => em.StartDate);
            this.endDatumActivePropertyName = PropertyHelper.GetPropertyName<ElectronicComponent, Model.Media.ActivableDate>(
                em => em.EndDate);
            this.freepassModePropertyName = PropertyHelper.GetPropertyName<ElectronicComponent, int>(
                em => em.FreepassModeId);
            this.batteryOffStatusIdPropertyName = PropertyHelper.GetPropertyName<ElectronicComponent, int>(
                em => em.BatteryOffStatusId);
            this.transactionLimitPropertyName = PropertyHelper.GetPropertyName<ElectronicComponent, int?>(
                em => em.TransactionLimit);
            this.calendarIdPropertyName = PropertyHelper.GetPropertyName<ElectronicComponent, int?>(
                                              em => em.CalendarId);
            this.componentTimeProfileIdPropertyName = PropertyHelper.GetPropertyName<ElectronicComponent, int?>(
                em => em.ComponentTimeProfileId);
            this.visualSignalingPropertyName = PropertyHelper.GetPropertyName<ElectronicComponent, bool>(
                em => em.VisualSignaling);
            this.soundSignalingPropertyName = PropertyHelper.GetPropertyName<ElectronicComponent, bool>(
                em => em.SoundSignaling);
            this.softwareVersionPropertyName = PropertyHelper.GetPropertyName<ElectronicComponent, string>(
                em => em.SwVersion);
            this.allowAccessOnErrorPropertyName = PropertyHelper.GetPropertiesName<ElectronicComponent, bool>(
                em => em.AllowAccessOnError);
            this.cylinderCodeOnMediumPropertyName = PropertyHelper.GetPropertiesName<ElectronicComponent, bool>(
                em => em.CylinderCodeListOnMedium);
            this.writeTransactionOnMediumPropertyName = PropertyHelper.GetPropertiesName<ElectronicComponent, bool>(
                em => em.WriteTransactionOnMedium);
            this.operationModeLedPropertyName = PropertyHelper.GetPropertiesName<ElectronicComponent, bool>(
                em => em.OperationModeLed);
            this.numberOfBatteryStatusPropertyName = PropertyHelper.GetPropertiesName<ElectronicComponent, int>(
                em => em.LogBatteryStatusCount);
            this.numberOfTransactionsPropertyName = PropertyHelper.GetPropertiesName<ElectronicComponent, int>(
                em => em.LogTransactionsCount);
            this.logBatteryStatusPropertyName = PropertyHelper.GetPropertiesName<ElectronicComponent, bool>(
                em => em.LogBatteryStatus);
            this.logTransactionsPropertyName = PropertyHelper.GetPropertiesName<ElectronicComponent, bool>(
                em => em.LogTransactions);
            this.validationModeIdPropertyName = PropertyHelper.GetPropertiesName<ElectronicComponent, int?>(
                em => em.ValidationModeId);
        }

        /// <summary>
        /// Null input throws ArgumentNullException and a duplicate code throws
        /// InvalidOperationException, so neither case ever reaches base.InsertOrUpdate.
        /// </summary>
        public override void InsertOrUpdate(ElectronicComponent entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException(nameof(entity));
            }

            if (this.IsCodeDuplicate(entity))
            {
                // The message is formatted with the UI culture and the clashing code. For example,
                // a second component with CylinderCode 17 in the same locking plan yields the
                // DuplicateCylinderCode text filled with 17.
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentUICulture, ErrorMessages.DuplicateCylinderCode, entity.CylinderCode));
            }

            base.InsertOrUpdate(entity);
        }

        /// <summary>
        /// A code counts as a duplicate only within the same LockingplanId, so equal codes in
        /// different plans pass. The check has two stages: unsaved entities tracked in memory, then
        /// saved rows in the store.
        /// </summary>
        private bool IsCodeDuplicate(ElectronicComponent electronicComponent)
        {
            // Both lookups run inside a scope built from the context configuration that is named
            // to turn off change detection. In Entity Framework, reading Local would otherwise
            // trigger a DetectChanges pass.
            using (new DetectChangesDisabler(this.Context.Configuration))
            {
                // Only other unsaved instances (Id 0) in the local set are compared, and the
                // entity itself is excluded by reference. This catches two new components with the
                // same code that were added before any save.
                var isDuplicate = this.GetDataSet().Local.Any(c => c != electronicComponent && c.Id == 0 && c.CylinderCode == electronicComponent.CylinderCode && c.LockingplanId == electronicComponent.LockingplanId);

                // The store query runs only when the local check found nothing. Because
                // isDuplicate is false at that point, the |= acts as a plain assignment.
                if (!isDuplicate)
                {
                    // Excluding the entity's own Id lets a saved component, say Id 5 with code 17,
                    // keep its own code. A new entity has Id 0, so the filter then compares it
                    // against every stored row. Being a store query, it compares stored values,
                    // not pending edits to tracked rows.
                    isDuplicate |= this.GetDataSet().Any(c => c.Id != 0 && c.Id != electronicComponent.Id && c.CylinderCode == electronicComponent.CylinderCode && c.LockingplanId == electronicComponent.LockingplanId);
                }

                return isDuplicate;
            }
        }

        /// <summary>
        /// Runs four independent checks, and each failing one adds its own error under the
        /// StartDate key, so several can pile up for one entity.
        /// </summary>
        private void ValidateStartDate(ElectronicComponent entity, ValidationResult<ElectronicComponent> returnValue)
        {
            // Any start date before the year 2000 is out of bounds.
            if (entity.StartDate != null && entity.StartDate.Date.HasValue && entity.StartDate.Date.Value.Year < 2000)
            {
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(this.startDatumActivePropertyName, ErrorMessages.StartDateIsOutOfBounds));
            }

            // Example: a start of 2030-05-02 with an end of 2030-05-01 compares greater than 0 and
            // fails. ValidateEndDate makes the mirror check, so an inverted range gives one error
            // on each date property.
            if (entity.StartDate != null && entity.EndDate != null && entity.StartDate.Date.HasValue && entity.EndDate.Date.HasValue && DateTime.Compare(entity.StartDate.Date.Value, entity.EndDate.Date.Value) > 0)
            {
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(this.startDatumActivePropertyName, ErrorMessages.StartDatumGreaterThenEndDatum));
            }

            // An active start needs a date. When StartDate itself is null, IsActive reads as null
            // rather than true, so this check adds no error.
            if ((entity.StartDate?.Date == null) && (entity.StartDate?.IsActive == true))
            {
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(this.startDatumActivePropertyName, ErrorMessages.StartDateMustBeSelectedWhenActive));
            }

            // When the time-profile flag is off, a date is rejected, and so is any StartDate
            // object whose IsActive is non-null, even if it is false.
            if (!this.ComponentTimeProfileEnabled(entity) && (entity.StartDate?.Date != null || entity.StartDate?.IsActive != null))
            {
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(this.startDatumActivePropertyName, ErrorMessages.StartDateIsNotAllowed));
            }
        }

        /// <summary>
        /// Mirrors ValidateStartDate, with an upper bound instead: any end date after the year 2050
        /// is out of bounds.
        /// </summary>
        private void ValidateEndDate(ElectronicComponent entity, ValidationResult<ElectronicComponent> returnValue)
        {
            if (entity.EndDate != null && entity.EndDate.Date.HasValue && entity.EndDate.Date.Value.Year > 2050)
            {
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(this.endDatumActivePropertyName, ErrorMessages.EndDateIsOutOfBounds));
            }

            // Catches the same inverted range as the start check, reported here under the EndDate
            // key.
            if (entity.StartDate != null && entity.EndDate != null && entity.StartDate.Date.HasValue && entity.EndDate.Date.HasValue && DateTime.Compare(entity.EndDate.Date.Value, entity.StartDate.Date.Value) < 0)
            {
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(this.endDatumActivePropertyName, ErrorMessages.EndDatumLessThenStartDatum));
            }

            if ((entity.EndDate?.Date == null) && (entity.EndDate?.IsActive == true))
            {
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(this.endDatumActivePropertyName, ErrorMessages.EndDateMustBeSelectedWhenActive));
            }

            // As with the start date, even an inactive EndDate object with no date is rejected
            // while the time-profile flag is off.
            if (!this.ComponentTimeProfileEnabled(entity) && (entity.EndDate?.Date != null || entity.EndDate?.IsActive != null))
            {
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(this.endDatumActivePropertyName, ErrorMessages.EndDateIsNotAllowed));
            }
        }

        /// <summary>
        /// The order of the steps below sets the order of errors in the result list. Unlike
        /// InsertOrUpdate, a duplicate code here is reported rather than thrown.
        /// </summary>
        public override ValidationResult<ElectronicComponent> Validate(ElectronicComponent entity)
        {
            ValidationResult<ElectronicComponent> returnValue = base.Validate(entity);

            this.ValidateStartDate(entity, returnValue);
            this.ValidateEndDate(entity, returnValue);

            // 1. if code is duplicate
            if (this.IsCodeDuplicate(entity))
            {
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(this.cylinderCodePropertyName, ErrorMessages.ElectronicComponentDuplicateCodeInLockingPlan));
            }

            // 2. Freepass mode value allowed
            if (!this.ValidateFreepassModeValue(entity))
            {
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(this.freepassModePropertyName, ErrorMessages.FreepassModeValueNotAllowed));
            }

            // 3. If Freepass mode is 3 or 4 profil is required
            this.ValidateComponentTimeProfileAssignment(entity, returnValue);

            // 4. Battery off status allowed
            if (!this.ValidateBatteryOffStatus(entity))
            {
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(this.batteryOffStatusIdPropertyName, ErrorMessages.BatterStatusValueNotAllowed));
            }

            // 5. Transaction count valid
            this.ValidateTransactionCount(entity, returnValue);

            // 6. Calendar assignment allowed
            if (!this.ValidateCalendarAssignment(entity))
            {
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(this.calendarIdPropertyName, ErrorMessages.CalendarValueNotAllowed));
            }

            // 7. Visual signaling allowed
            if (!this.ValidateVisualSignaling(entity))
            {
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(this.visualSignalingPropertyName, ErrorMessages.VisualSignalingNotAllowed));
            }

            // 8. Sound signaling allowed
            if (!this.ValidateSoundSignaling(entity))
            {
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(this.soundSignalingPropertyName, ErrorMessages.SoundSignalingNotAllowed));
            }

            // 9.SW Version sntax
            if (!this.ValidateSoftwareVersion(entity))
            {
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(this.softwareVersionPropertyName, ErrorMessages.SoftwareVersionWrongPattern));
            }

            // 10. Allow access on error
            if (!this.ValidateAllowAccessOnError(entity))
            {
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(this.allowAccessOnErrorPropertyName, ErrorMessages.ElectronicComponentAllowAccessOnError));
            }

            // 11. Operation mode led
            if (!this.ValidateOperationMode(entity))
            {
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(this.operationModeLedPropertyName, ErrorMessages.ElectronicComponentOperationModeLed));
            }

            // 12. Write transaction on medium mode
            if (!this.ValidateWriteTransactionOnMedium(entity))
            {
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(this.writeTransactionOnMediumPropertyName, ErrorMessages.ElectronicComponentWriteTransactionOnMedium));
            }

            // 13. CylinderCodeListOnMedium mode
            if (!this.ValidateCylinderCodeListOnMedium(entity))
            {
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(this.cylinderCodeOnMediumPropertyName, ErrorMessages.ElectronicComponentCyliderCodeListOnMedium));
            }

            // 14. LogBatteryStatus mode
            if (!this.ValidateLogBatteryStatus(entity))
            {
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(this.logBatteryStatusPropertyName, ErrorMessages.ElectronicalComponentLogBatteryStatus));
            }

            // 15. LogTransactions mode
            if (!this.ValidateLogTransactions(entity))
            {
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(this.logTransactionsPropertyName, ErrorMessages.ElectronicalComponentLogTransactions));
            }

            // 16. Validation Mode
            if (!this.ValidateValidationMode(entity))
            {
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(this.validationModeIdPropertyName, ErrorMessages.OfflineValidationNotAllowed));
            }

            // These range checks run last and add errors only when the matching logging flag is
            // on.
            this.ValidateNumberOfBatteryStatus(entity, returnValue);
            this.ValidateNumberOfTransactions(entity, returnValue);

            return returnValue;
        }

        /// <summary>
        /// This one entity flag gates both the start and end date checks and whether a time profile
        /// may be assigned.
        /// </summary>
        private bool ComponentTimeProfileEnabled(ElectronicComponent entity)
        {
            return entity.FreepassTimeProfileEnabled;
        }

        private bool ComponentTimeProfileRequired(ElectronicComponent entity)
        {
            // Only the Time and MediumTime freepass modes make a time profile mandatory.
            return entity.FreepassModeId == FreepassMode.Time || entity.FreepassModeId == FreepassMode.MediumTime;
        }

        /// <summary>
        /// When the flag is off and a profile is set, this adds NotAllowed and returns early, so a
        /// Required error is never added alongside it. When the flag is off and no profile is set,
        /// the code falls through: a Time-mode entity then gets a Required error instead.
        /// </summary>
        private void ValidateComponentTimeProfileAssignment(ElectronicComponent entity, ValidationResult<ElectronicComponent> validationResult)
        {
            if (!this.ComponentTimeProfileEnabled(entity))
            {
                if (entity.ComponentTimeProfileId.HasValue)
                {
                    validationResult.PropertyValidationErrors.Add(new PropertyValidationError(this.componentTimeProfileIdPropertyName, ErrorMessages.ComponentTimeProfileNotAllowed));

                    return;
                }
            }

            if (this.ComponentTimeProfileRequired(entity))
            {
                if (!entity.ComponentTimeProfileId.HasValue)
                {
                    validationResult.PropertyValidationErrors.Add(new PropertyValidationError(this.componentTimeProfileIdPropertyName, ErrorMessages.ComponentTimeProfileRequired));
                }
            }
        }

        /// <summary>
        /// Support is looked up by TypeId alone, not by SwVersion. A component whose type lacks
        /// calendar support passes only when CalendarId is empty.
        /// </summary>
        private bool ValidateCalendarAssignment(ElectronicComponent entity)
        {
            if (!this.componentsFirmware.CalendarEnabled(entity.TypeId))
            {
                return !entity.CalendarId.HasValue;
            }

            return true;
        }

        private bool ValidateFreepassModeValue(ElectronicComponent entity)
        {
            // The mode must appear in the firmware's list for this type and version. If that list
            // is empty, every mode fails.
            return this.componentsFirmware.AvailableFreepassModeValues(entity.TypeId, entity.SwVersion).Contains(entity.FreepassModeId);
        }

        private bool ValidateBatteryOffStatus(ElectronicComponent entity)
        {
            // When the firmware lacks the battery-off function, only a BatteryOffStatusId of
            // exactly 3 passes.
            return this.componentsFirmware.HasBatteryOffStatusFunction(entity.TypeId, entity.SwVersion) || entity.BatteryOffStatusId == 3;
        }

        private void ValidateTransactionCount(ElectronicComponent entity, ValidationResult<ElectronicComponent> validationResult)
        {
            // A null limit is treated as 0, which passes whenever MaxTransactionLimit is
            // non-negative.
            var transactionLimit = entity.TransactionLimit ?? 0;

            // Example: with MaxTransactionLimit 500, a limit of 600 fails, and so does -1. The
            // message is formatted with 500.
            if (transactionLimit < 0 || transactionLimit > entity.MaxTransactionLimit)
            {
                validationResult.PropertyValidationErrors.Add(new PropertyValidationError(this.transactionLimitPropertyName, string.Format(ErrorMessages.TransactionLimitMaximumNumber, entity.MaxTransactionLimit)));
            }
        }

        private bool ValidateVisualSignaling(ElectronicComponent entity)
        {
            return this.componentsFirmware.HasVisualSignalingFunction(entity.TypeId, entity.SwVersion) || !entity.VisualSignaling;
        }

        /// <summary>
        /// If the type supports validation modes, any value passes. Otherwise only null or 1
        /// passes, and any other id fails.
        /// </summary>
        private bool ValidateValidationMode(ElectronicComponent entity)
        {
            if (!this.componentsFirmware.SupportsValidationMode(entity.TypeId))
            {
                if (entity.ValidationModeId != null)
                {
                    return entity.ValidationModeId.Value == 1;
                }
            }

            return true;
        }

        private bool ValidateSoundSignaling(ElectronicComponent entity)
        {
            return this.componentsFirmware.HasSoundSignalingFunction(entity.TypeId, entity.SwVersion) || !entity.SoundSignaling;
        }

        /// <summary>
        /// An empty or whitespace version passes. Otherwise it must be two letters, a space or
        /// underscore, then three digits (e.g. "AB_123" or "AB 123"), or three letters followed by
        /// three digits (e.g. "ABC123"). Both patterns are anchored at both ends, so extra
        /// characters fail.
        /// </summary>
        private bool ValidateSoftwareVersion(ElectronicComponent entity)
        {
            Regex rgEvolio = new Regex("^[a-zA-Z]{2}[ _][0-9]{3}$");
            Regex rgArcus = new Regex("^[a-zA-Z]{3}[0-9]{3}$");
            return string.IsNullOrWhiteSpace(entity.SwVersion) ||
                   rgEvolio.IsMatch(entity.SwVersion) ||
                   rgArcus.IsMatch(entity.SwVersion);
        }

        private bool ValidateAllowAccessOnError(ElectronicComponent entity)
        {
            // This capability is looked up by SwVersion and SwConfigId, not by TypeId.
            return this.componentsFirmware.AllowAccessOnError(entity.SwVersion, entity.SwConfigId) || !entity.AllowAccessOnError;
        }

        /// <summary>
        /// This check and the log and medium checks below read the entity's own Has…Function flags
        /// and do not consult the firmware service.
        /// </summary>
        private bool ValidateOperationMode(ElectronicComponent entity)
        {
            return entity.HasOperationModelLedFunction || !entity.OperationModeLed;
        }

        private bool ValidateWriteTransactionOnMedium(ElectronicComponent entity)
        {
            return entity.HasWriteTransactionOnMediumFunction || !entity.WriteTransactionOnMedium;
        }

        private bool ValidateCylinderCodeListOnMedium(ElectronicComponent entity)
        {
            return entity.HasCylinderCodeListOnMediumFunction || !entity.CylinderCodeListOnMedium;
        }

        private bool ValidateLogBatteryStatus(ElectronicComponent entity)
        {
            return entity.HasLogBatteryStatusFunction || !entity.LogBatteryStatus;
        }

        /// <summary>
        /// When battery logging is off, the count is not checked at all.
        /// </summary>
        private void ValidateNumberOfBatteryStatus(ElectronicComponent entity, ValidationResult<ElectronicComponent> validationResult)
        {
            if (!entity.LogBatteryStatus)
            {
                return;
            }

            var batteryLogCount = entity.LogBatteryStatusCount;
            // The maximum comes from the injected firmware service for this entity. The minimum
            // comes from a static ComponentsFirmware constant, raised to 0 if that constant is
            // negative.
            var maxBatteryLogCount = this.componentsFirmware.MaxBatteryLogCount(entity);

            var minBatteryLogCount = Math.Max(ComponentsFirmware.MinBatteryLog, 0);
            
            // Both bounds are inclusive. For example, with a minimum of 1 and a firmware maximum
            // of 50, a count of 60 fails, and the message names 1 and 50.
            if (batteryLogCount < minBatteryLogCount || batteryLogCount > maxBatteryLogCount)
            {
                validationResult.PropertyValidationErrors.Add(new PropertyValidationError(this.numberOfBatteryStatusPropertyName, string.Format(ErrorMessages.NumberOfBatteryStatusesOutOfRange, minBatteryLogCount, maxBatteryLogCount)));
            }
        }

        /// <summary>
        /// Same scheme as ValidateNumberOfBatteryStatus, applied to the transaction log count and
        /// its own minimum and maximum.
        /// </summary>
        private void ValidateNumberOfTransactions(ElectronicComponent entity, ValidationResult<ElectronicComponent> validationResult)
        {
            if (!entity.LogTransactions)
            {
                return;
            }

            var transactionCount = entity.LogTransactionsCount;
            var maxTransactionLogCount = this.componentsFirmware.MaxTransactionLogCount(entity);

            var minTransactionLogCount = Math.Max(ComponentsFirmware.MinTransactionLog, 0);

            if (transactionCount < minTransactionLogCount || transactionCount > maxTransactionLogCount)
            {
                validationResult.PropertyValidationErrors.Add(new PropertyValidationError(this.numberOfTransactionsPropertyName, string.Format(ErrorMessages.NumberOfTransactionsOutOfRange, minTransactionLogCount, maxTransactionLogCount)));
            }
        }

        private bool ValidateLogTransactions(ElectronicComponent entity)
        {
            return entity.HasLogTransactionsFunction || !entity.LogTransactions;
        }

        /// <summary>
        /// Returns the stored Timestamp of the component with the given id, or null when no row
        /// matches, because FirstOrDefault on a byte array sequence yields null.
        /// </summary>
        public byte[] GetEntityCurrentTimeStamp(int entityId)
        {
            return this.All.Where(c => c.Id == entityId).Select(c => c.Timestamp).FirstOrDefault();
        }
    }
}
