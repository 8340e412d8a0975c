/*
 * Checks one UiuComponent against its device's rules and appends any property errors to a
 * ValidationResult owned by the caller, returning nothing. Property names are resolved once in the
 * constructor from lambda expressions, and Validate joins each one to the caller's prefix to key
 * its errors.
 */
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.GarbeRia;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.GarbeRia
{
    /// <summary>
    /// The uiu component validator.
    /// </summary>
    public class UiuComponentValidator
    {
        /// <summary>
        /// The component id property.
        /// </summary>
        private readonly string componentIdProperty;

        /// <summary>
        /// The lock timeout property.
        /// </summary>
        private readonly string lockTimeoutProperty;

        /// <summary>
        /// The open timeout property.
        /// </summary>
        private readonly string openTimeoutProperty;

        /// <summary>
        /// Resolves the three property names once per instance so that each Validate call reuses
        /// them.
        /// </summary>
        public UiuComponentValidator()
        {
            this.componentIdProperty = PropertyHelper.GetPropertiesName<UiuComponent, int?>(c => c.ElectronicComponentId);
            this.lockTimeoutProperty = PropertyHelper.GetPropertiesName<UiuComponent, int>(c => c.LockTimeout);
            this.openTimeoutProperty = PropertyHelper.GetPropertiesName<UiuComponent, int>(c => c.OpenTimeout);
        }

        /// <summary>
        /// Errors are only added, never cleared, so one result can collect errors for several
        /// components.
        /// </summary>
        public void Validate(UiuComponent uiuComponent, string propertyPrefix, ValidationResult<UiuDevice> validationResult)
        {
            // A component ID is required only while Status is on; an inactive component may have
            // none.
            if (uiuComponent.Status)
            {
                if (!uiuComponent.ElectronicComponentId.HasValue)
                {
                    validationResult.PropertyValidationErrors.Add(new PropertyValidationError(propertyPrefix + "." + this.componentIdProperty, ErrorMessages.UiuComponentStateIsOnButNoComponentAssigned));
                }                
            }

            // Both bounds are inclusive: 0 and 250 pass, while -1 or 251 fail.
            const int MinTimeout = 0;
            const int MaxTimeout = 250;
            if (uiuComponent.OpenTimeout < MinTimeout || uiuComponent.OpenTimeout > MaxTimeout)
            {
                validationResult.PropertyValidationErrors.Add(new PropertyValidationError(propertyPrefix + "." + this.openTimeoutProperty, string.Format(ErrorMessages.OpenTimeoutOutOfRange, MinTimeout, MaxTimeout)));
            }

            // This check is separate from the open timeout check, so a single component can add
            // two timeout errors.
            if (uiuComponent.LockTimeout < MinTimeout || uiuComponent.LockTimeout > MaxTimeout)
            {
                validationResult.PropertyValidationErrors.Add(new PropertyValidationError(propertyPrefix + "." + this.lockTimeoutProperty, string.Format(ErrorMessages.LockTimeoutOutOfRange, MinTimeout, MaxTimeout)));
            }
        }
    }
}
