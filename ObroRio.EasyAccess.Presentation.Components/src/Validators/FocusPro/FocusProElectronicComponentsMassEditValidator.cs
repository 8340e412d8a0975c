/*
 * Checks mass-edited components of one type. The shared base rules run first, then property errors
 * are appended for signaling, validation mode and battery-off settings that this type's firmware
 * does not support. The constructor reads the property names used as error keys once. Each check
 * only reads the entity and appends to the result it is given, so none can remove an earlier
 * error.
 */
using System.Linq.Expressions;
using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.DataLayer;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;

namespace ObroRio.EasyAccess.Presentation.Components.Validators.FocusPro
{
    public class FocusProElectronicComponentsMassEditValidator : ElectronicComponentsMassEditValidator, IFocusProElectronicComponentsMassEditValidator
    {
        private readonly string validationModeIdPropertyName;

        private readonly string visualSignalingPropertyName;

        private readonly string soundSignalingPropertyName;

        private readonly string batteryOffStatusIdPropertyName;

        public FocusProElectronicComponentsMassEditValidator(IComponentsFirmware componentsFirmware)
            : base(componentsFirmware)
        {
            // Each name is taken from a lambda, so the error key follows the model property; these
            // four strings are the keys the checks below report under.
            this.validationModeIdPropertyName = PropertyHelper.GetPropertiesName<ElectronicComponent, int?>(em => em.ValidationModeId);
            this.visualSignalingPropertyName = PropertyHelper.GetPropertyName<ElectronicComponent, bool>(em => em.VisualSignaling);
            this.soundSignalingPropertyName = PropertyHelper.GetPropertyName<ElectronicComponent, bool>(em => em.SoundSignaling);
            this.batteryOffStatusIdPropertyName = PropertyHelper.GetPropertyName<ElectronicComponent, int>(em => em.BatteryOffStatusId);
        }

        /// <summary>
        /// Support is looked up by type id alone, without the software version the other checks
        /// pass. For a type without support, Regular or null passes and any other mode id adds one
        /// error.
        /// </summary>
        private void ValidateValidationMode(ElectronicComponent entity, ValidationResult validationResult)
        {
            // A null mode and Online are always accepted; any other mode fails when the type does
            // not support validation modes.
            if (!Firmware.SupportsValidationMode(entity.TypeId) && entity.ValidationModeId != ValidationMode.Regular && entity.ValidationModeId != null)
            {
                validationResult.PropertyValidationErrors.Add(
                        new PropertyValidationError(this.validationModeIdPropertyName, ErrorMessages.OfflineValidationNotAllowed));
            }
        }

        /// <summary>
        /// Only an enabled flag is rejected when the firmware for this type and version lacks
        /// visual signaling, so switching it off always passes.
        /// </summary>
        private void ValidateVisualSignaling(ElectronicComponent entity, ValidationResult validationResult)
        {
            if (!Firmware.HasVisualSignalingFunction(entity.TypeId, entity.SwVersion) && entity.VisualSignaling)
            {
                validationResult.PropertyValidationErrors.Add(
                    new PropertyValidationError(this.visualSignalingPropertyName, ErrorMessages.VisualSignalingNotAllowed));
            }
        }

        /// <summary>
        /// Same rule as visual signaling, applied to the sound signaling flag and capability.
        /// </summary>
        private void ValidateSoundSignaling(ElectronicComponent entity, ValidationResult validationResult)
        {
            if (!Firmware.HasSoundSignalingFunction(entity.TypeId, entity.SwVersion) && entity.SoundSignaling)
            {
                validationResult.PropertyValidationErrors.Add(
                    new PropertyValidationError(this.soundSignalingPropertyName, ErrorMessages.SoundSignalingNotAllowed));
            }
        }

        /// <summary>
        /// This check tests a value rather than a flag. It runs only when the function is missing,
        /// and then every status id other than Disabled adds one error.
        /// </summary>
        private void ValidateBatteryOffStatus(ElectronicComponent entity, ValidationResult validationResult)
        {
            // Without the battery-off function, Disabled (the firmware's only value then) is the only accepted status.
            if (!Firmware.HasBatteryOffStatusFunction(entity.TypeId, entity.SwVersion) && entity.BatteryOffStatusId != BatteryOffStatus.Disabled)
            {
                validationResult.PropertyValidationErrors.Add(
                    new PropertyValidationError(this.batteryOffStatusIdPropertyName, ErrorMessages.BatterStatusValueNotAllowed));
            }
        }

        /// <summary>
        /// The base result may already hold errors; they are kept, and these checks add at most one
        /// error per property.
        /// </summary>
        public override ValidationResult Validate(ElectronicComponent entity)
        {
            // Each check runs independently, so their order decides only the order in which errors
            // are listed.
            ValidationResult validationResult = base.Validate(entity);
            
            this.ValidateVisualSignaling(entity, validationResult);
            this.ValidateSoundSignaling(entity, validationResult);
            this.ValidateValidationMode(entity, validationResult);
            this.ValidateBatteryOffStatus(entity, validationResult);

            return validationResult;
        }
    }
}
