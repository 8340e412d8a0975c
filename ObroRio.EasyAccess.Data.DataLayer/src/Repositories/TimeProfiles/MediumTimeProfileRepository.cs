/*
 * Repository base for medium time profiles that decides whether a profile may be deleted or is
 * valid, and reloads its related collections. Validate runs the base checks, then a data-set-wide
 * name check within the locking plan, then the profile validator supplied by the subclass.
 * ValidateProperty only rechecks the name, and only against the Local collection. CanDelete and
 * Validate both start from the base result and append errors to it, so callers see every problem
 * at once.
 */
using System;
using System.Globalization;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Localization.Presentation.Time.Days;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles.Validators;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles
{
    /// <summary>
    /// Specifies methods to access and modify medium time profiles.
    /// </summary>
    public abstract class MediumTimeProfileRepository : RepositoryForLockingplan<MediumTimeProfile, int>, IMediumTimeProfileRepository
    {
        protected MediumTimeProfileRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
        }

        /// <summary>
        /// Supplied by each subclass; Validate hands the whole profile to it after the name check,
        /// so the concrete validator decides which time zone rules apply.
        /// </summary>
        protected abstract TimeProfileValidator<MediumTimeProfile> TimeProfileValidator
        {
            get;
        }

        /// <summary>
        /// Gets a value indicating whether the entity can be deleted.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns>The validation result for the deletion.</returns>
        public override ValidationResult<MediumTimeProfile> CanDelete(MediumTimeProfile entity)
        {
            var returnValue = base.CanDelete(entity);

            // A profile still referenced by any access profile through MediumTimeProfileId cannot
            // be deleted; the error is added but checking continues.
            var isMediumTimeProfileDefaultTimeProfileOfBest = Context.AccessProfiles.Where(ap => ap.MediumTimeProfileId == entity.Id).Any();

            if (isMediumTimeProfileDefaultTimeProfileOfBest)
            {
                returnValue.EntityValidationErrors.Add(ErrorMessages.MediumTimeProfileIsAssignedToAccessProfile);
            }

            // Changes of type id 501 match on EntityId, while type id 102 carries the profile id
            // as text in OriginalValue or NewValue, so it is compared as a string; either match
            // adds the same single error.
            var isTimeProfileTransferredOrPendingCreateEntityChangesWithProfile = GetPendingOrTransferredEntityChanges()
                    .Any(ch =>
                        ch.ChangeTypeId == 501 &&
                        ch.EntityId == entity.Id);
            // Invariant culture keeps the text independent of the current culture, e.g. id 42
            // becomes "42".
            var entityIdString = entity.Id.ToString(CultureInfo.InvariantCulture);
            var isTimeProfileTransferredOrPendingJobWithProfile = GetPendingOrTransferredEntityChanges()
                    .Any(ch => ch.ChangeTypeId == 102 &&
                        (ch.OriginalValue == entityIdString || ch.NewValue == entityIdString));

            if (isTimeProfileTransferredOrPendingCreateEntityChangesWithProfile ||
                isTimeProfileTransferredOrPendingJobWithProfile)
            {
                returnValue.EntityValidationErrors.Add(ErrorMessages.MediumTimeProfileIsUsedInPendingOrTransferredJob);
            }

            return returnValue;
        }

        public override ValidationResult<MediumTimeProfile> ValidateProperty(MediumTimeProfile entity,
            System.Linq.Expressions.Expression<System.Func<MediumTimeProfile, object>> propertyDescriptor)
        {
            ValidationResult<MediumTimeProfile> returnValue = base.ValidateProperty(entity, propertyDescriptor);
            if (GetPropertyName(propertyDescriptor) == GetPropertyName(p => p.Name))
            {
                ValidateNameUniqueness(entity, returnValue);
            }

            return returnValue;
        }


        public override ValidationResult<MediumTimeProfile> Validate(MediumTimeProfile entity)
        {
            var returnValue = base.Validate(entity);

            ValidateNameUniqueness(entity, returnValue, true);

            TimeProfileValidator.Validate(entity, returnValue);

            return returnValue;
        }

        /// <summary>
        /// Adds a Name property error when another profile in the same locking plan has the same
        /// name ignoring case; the flag is true exactly when such a duplicate exists. With
        /// alwaysFresh the data set is queried and the entity is excluded by Id, otherwise only
        /// GetDataSet().Local is searched and the entity is excluded by reference. Example: "Night"
        /// and "night" in the same locking plan collide in both paths.
        /// </summary>
        private void ValidateNameUniqueness(MediumTimeProfile entity,
            ValidationResult<MediumTimeProfile> result, bool alwaysFresh = false)
        {
            bool isNameUnique;
            if (alwaysFresh)
            {
                isNameUnique = GetDataSet().Any(p =>
                    p.LockingplanId == entity.LockingplanId
                    && p.Id != entity.Id
                    && p.Name.ToLower() == entity.Name.ToLower());
            }
            else
            {
                isNameUnique = GetDataSet().Local.Where(ap => ap.LockingplanId == entity.LockingplanId)
                    .Any(p => p != entity && String.Equals(p.Name, entity.Name, StringComparison.OrdinalIgnoreCase));
            }
            
            if (isNameUnique == true)
            {
                result.PropertyValidationErrors.Add(
                    new PropertyValidationError(GetPropertyName(p => p.Name),
                        ErrorMessages.MediumTimeProfileHasToHaveUniqueNamePerLockingPlan));
            }
        }

        /// <summary>
        /// Refreshes the tracked time zones and access profiles, then replaces AccessProfiles with
        /// a fresh query on MediumTimeProfileId so the list matches the stored assignments.
        /// </summary>
        protected override void OnReloadEntity(MediumTimeProfile entity)
        {
            base.OnReloadEntity(entity);

            RefreshContext(entity.TimeZones);
            RefreshContext(entity.AccessProfiles);
            entity.AccessProfiles =
                Context.AccessProfiles.Where(p => p.MediumTimeProfileId == entity.Id).ToList();
        }
    }
}
