/*
 * Stores UIU devices on top of the lockingplan repository and adds device-specific checks. New
 * devices cannot be created through this repository, and every delete check fails. Validate
 * collects the six component slots in a fixed order that matches the property-name array built in
 * the constructor, so index i in both arrays refers to the same slot. Uniqueness,
 * disabled-interface and per-component errors are all added to the one ValidationResult returned
 * by the base call.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.GarbeRia
{
    using System;
    using System.Linq;

    using Common.Core.Helpers;
    using Data.Model.GarbeRia;
    using DataLayer.Repositories.Validation;
    using Utility.Logging;

    /// <summary>
    /// Represents the storage repository for UIUs.
    /// </summary>
    public class UiuDeviceRepository : RepositoryForLockingplan<UiuDevice, int>, IUiuDeviceRepository
    {
        /// <summary>
        /// The UIU validator.
        /// </summary>
        private readonly UiuComponentValidator uiuValidator = new UiuComponentValidator();

        /// <summary>
        /// The array with names of the UIU components.
        /// </summary>
        private readonly string[] uiuComponentsPropertyNames;

        /// <summary>
        /// The name of the electronic component identifier property of a UIU component.
        /// </summary>
        private readonly string componentIdPropertyName;

        /// <summary>
        /// Initializes a new instance of the <see cref="UiuDeviceRepository"/> class.
        /// </summary>
        /// <param name="unitOfWork">The unit of work of the data source which operations are performed on.</param>
        /// <param name="logger">The logger</param>
        public UiuDeviceRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
            // The order here must stay in step with the component array in Validate, because index
            // i picks the property name used to label errors for slot i.
            this.uiuComponentsPropertyNames = new[]
                                         {
                                             this.GetPropertyName<UiuComponent>(d => d.UiuComponent1),
                                             this.GetPropertyName<UiuComponent>(d => d.UiuComponent2),
                                             this.GetPropertyName<UiuComponent>(d => d.UiuComponent3),
                                             this.GetPropertyName<UiuComponent>(d => d.UiuComponent4),
                                             this.GetPropertyName<UiuComponent>(d => d.UiuComponent5),
                                             this.GetPropertyName<UiuComponent>(d => d.UiuComponent6)
                                         };

            // Appended after a dot to a slot's property name to key the duplicate-component error
            // on that slot's id property.
            this.componentIdPropertyName = PropertyHelper.GetPropertyName<UiuComponent, int?>(c => c.ElectronicComponentId);
        }

        /// <inheritdoc />
        public override UiuDevice CreateNew<TDerivedEntity>()
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public override UiuDevice CreateNew()
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public override ValidationResult<UiuDevice> Validate(UiuDevice entity)
        {
            var returnValue = base.Validate(entity);

            var uiuComponents = new[]
                             {
                                 entity.UiuComponent1,
                                 entity.UiuComponent2,
                                 entity.UiuComponent3,
                                 entity.UiuComponent4,
                                 entity.UiuComponent5,
                                 entity.UiuComponent6
                             };

            // Runs before the per-slot loop, so duplicate errors come first among the property
            // errors this method adds.
            this.ValidateUiuInterfaceComponentsUniqueness(uiuComponents, returnValue);

            for (var i = 0; i < uiuComponents.Length; i++)
            {
                // Slots at or beyond MaxComponentCount count as disabled. For example, with
                // MaxComponentCount 4, indexes 4 and 5 fail if Status is set, and the message
                // reports interfaces 5 and 6 because it uses i + 1.
                if (entity.MaxComponentCount - 1 < i && uiuComponents[i].Status)
                {
                    returnValue.EntityValidationErrors.Add(string.Format(ErrorMessages.UiuDisabledInterfaceHasAssignedComponentError, i + 1));
                }

                // Every slot, disabled or not, is still passed to the component validator along
                // with its matching property name.
                this.uiuValidator.Validate(uiuComponents[i], this.uiuComponentsPropertyNames[i], returnValue);
            }

            return returnValue;
        }

        /// <inheritdoc />
        public override ValidationResult<UiuDevice> CanDelete(UiuDevice entity)
        {
            var returnValue = base.CanDelete(entity);

            // Added whatever the base result holds, so a UIU device can never pass the delete
            // check.
            returnValue.EntityValidationErrors.Add("Entity cannot be deleted.");

            return returnValue;
        }

        /// <summary>
        /// Validates whether the UIU interface components are not assigned multiple time.
        /// </summary>
        /// <param name="uiuComponents">The UIU components.</param>
        /// <param name="validationResult">The validation result.</param>
        private void ValidateUiuInterfaceComponentsUniqueness(UiuComponent[] uiuComponents, ValidationResult<UiuDevice> validationResult)
        {
            for (var i = 0; i < uiuComponents.Length; i++)
            {
                var uiu = uiuComponents[i];

                var hasComponentSet = uiu.ElectronicComponentId != null;
                // Compares by reference so that a slot does not match itself. If two slots both
                // hold id 7, each one gets its own error. Null ids match each other here but are
                // excluded by hasComponentSet.
                var isComponentAssignedMultipleTimes = uiuComponents.Count(u => u != uiu && u.ElectronicComponentId == uiu.ElectronicComponentId) > 0;
                if (hasComponentSet && isComponentAssignedMultipleTimes)
                {
                    // The error key joins the slot's property name and the id property name with a
                    // dot, so the error points at the id of that exact slot.
                    validationResult.PropertyValidationErrors.Add(
                        new PropertyValidationError(
                            uiuComponentsPropertyNames[i] + "." + componentIdPropertyName,
                            string.Format(ErrorMessages.UiuComponentAssignedMultipleTimes, uiu.CylinderCode)));
                }
            }
        }
    }
}
