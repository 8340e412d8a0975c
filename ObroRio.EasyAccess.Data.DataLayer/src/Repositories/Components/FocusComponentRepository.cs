/*
 * Validates electronic components for the Focus philosophy. The base electronic component checks
 * run first, and an access-profile rule is then added to the same result. A null
 * AllowedAccessProfiles collection passes this rule. Otherwise the component must have exactly one
 * component-owned profile, and that profile must allow exactly one component.
 */
using System;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.DataLayer.Extensions;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    /// <summary>
    /// Registered only for the Focus philosophy.
    /// </summary>
    [PhilosophySpecific(Philosophy.Focus)]
    public class FocusComponentRepository : ElectronicComponentRepository, IFocusComponentRepository
    {
        public FocusComponentRepository(IComponentsFirmware componentsFirmware, IUnitOfWork unitOfWork, ILogger logger) : base(componentsFirmware, unitOfWork, logger)
        {
        }

        public override ValidationResult<ElectronicComponent> Validate(ElectronicComponent entity)
        {
            var validationResult = base.Validate(entity);

            ValidateAccessProfile(entity, validationResult);

            return validationResult;
        }

        private void ValidateAccessProfile(ElectronicComponent entity, ValidationResult<ElectronicComponent> validationResult)
        {
            if (entity.AllowedAccessProfiles == null)
            {
                return;
            }

            // The return after this error matters because the Single call below throws unless the
            // count is 1. Example: two component-owned profiles give a count of 2, one error, and
            // no further check.
            if (entity.AllowedAccessProfiles.Count(ap => ap.OwnerTypeId == AccessProfileOwnerType.Component) != 1)
            {
                validationResult.EntityValidationErrors.Add(ErrorMessages.FocusAndStandardComponentAccessProfileError);
                return;
            }

            if (entity.AllowedAccessProfiles.Single(ap => ap.OwnerTypeId == AccessProfileOwnerType.Component).AllowedComponents.Count != 1)
            {
                validationResult.EntityValidationErrors.Add(ErrorMessages.FocusAndStandardComponentsAccessProfileContainsMoreComponents);
            }
        }
    }
}
