/*
 * Validates electronic components for the Standard philosophy and adds two rules to the base
 * electronic component checks. First, a non-null AllowedAccessProfiles collection must hold
 * exactly one component-owned profile, and that profile must allow exactly one component. Second,
 * the component must have no denied media. All errors go into the single result built by the base
 * validation.
 */
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    /// <summary>
    /// Registered only for the Standard philosophy.
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard)]
    public class StandardComponentRepository : ElectronicComponentRepository, IStandardComponentRepository
    {
        public StandardComponentRepository(IComponentsFirmware componentsFirmware, IUnitOfWork unitOfWork, ILogger logger) : base(componentsFirmware, unitOfWork, logger)
        {
        }

        public override ValidationResult<ElectronicComponent> Validate(ElectronicComponent entity)
        {
            var validationResult = base.Validate(entity);

            ValidateAccessProfile(entity, validationResult);

            // standardní zámek nesmí obsahovat zakázane media
            if (entity.DeniedMedia != null && entity.DeniedMedia.Count > 0)
            {
                // A null DeniedMedia collection is treated the same as an empty one and passes.
                validationResult.EntityValidationErrors.Add(ErrorMessages.StandardComponentContainsDeniedMedia);
            }

            return validationResult;
        }

        private void ValidateAccessProfile(ElectronicComponent entity, ValidationResult<ElectronicComponent> validationResult)
        {
            if (entity.AllowedAccessProfiles == null)
            {
                return;
            }

            // Je exaktně jeden profil pro FOCUSy/Standardní komponenty
            if (entity.AllowedAccessProfiles.Count(ap => ap.OwnerTypeId == AccessProfileOwnerType.Component) != 1)
            {
                validationResult.EntityValidationErrors.Add(ErrorMessages.FocusAndStandardComponentAccessProfileError);
                // Returning here keeps the Single call below from throwing when there are zero or
                // several component-owned profiles.
                return;
            }

            // V profilu je pouze jeden FOCUS/Standardní zámek
            if (entity.AllowedAccessProfiles.Single(ap => ap.OwnerTypeId == AccessProfileOwnerType.Component).AllowedComponents.Count != 1)
            {
                // Example: one component-owned profile that allows two components gives a count of
                // 2 and this error.
                validationResult.EntityValidationErrors.Add(ErrorMessages.FocusAndStandardComponentsAccessProfileContainsMoreComponents);
            }

            // standardní zámek nesmí obsahovat zakázane media
            if (entity.DeniedMedia != null && entity.DeniedMedia.Count > 0)
            {
                validationResult.EntityValidationErrors.Add(ErrorMessages.FocusAndStandardComponentsAccessProfileContainsMoreComponents);
            }
        }
    }
}
