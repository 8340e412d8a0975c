/*
 * Provides the locking-plan-scoped store for component time profiles, adding its own checks on top
 * of the base repository. Validate and ValidateProperty both use ValidateNameUniqueness: Validate
 * checks against the database and ValidateProperty against entities already tracked in memory.
 * Validate then passes the same result to the validator supplied by the concrete subclass.
 * CanDelete gathers every blocking reason, from assigned electronic components and from pending or
 * transferred job changes, into one result instead of stopping at the first. OnReloadEntity
 * extends the base reload so the dependent time zones and components are refreshed along with the
 * profile.
 */
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using System;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles.Validators;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles
{
    public abstract class ComponentTimeProfileRepository : RepositoryForLockingplan<ComponentTimeProfile, int>,
                                                        IComponentTimeProfileRepository
    {
        #region Properties

        /// <summary>
        /// Supplied by each concrete subclass; Validate runs it last, after the name check, so its
        /// errors are appended to the same result.
        /// </summary>
        protected abstract TimeProfileValidator<ComponentTimeProfile> TimeProfileValidator { get; }

        #endregion

        #region ctors

        protected ComponentTimeProfileRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
            // These checks run only after the base constructor has already received both values.
            if (unitOfWork == null)
            {
                throw new ArgumentNullException("unitOfWork");
            }

            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }
        }

        #endregion

        #region IComponentTimeProfileRepository implementation

        public IQueryable<ComponentTimeProfile> GetAllForLockingPlanWithDetails(int lockingPlanId)
        {
            // Zero and negative ids are rejected up front; the returned query is deferred, so
            // nothing reaches the database until the caller enumerates it.
            if (lockingPlanId <= 0)
            {
                throw new ArgumentException("lockingPlanId");
            }

            return AllForLockingPlanWithDetails(lockingPlanId);
        }

        #endregion

        #region Overrides of RepositoryForLockingplan<ComponentTimeProfile,int>

        public override ValidationResult<ComponentTimeProfile> CanDelete(ComponentTimeProfile entity)
        {
            ValidationResult<ComponentTimeProfile> result = base.CanDelete(entity);

            // Any electronic component still pointing at this profile blocks deletion; the error
            // is added and checking continues, so all reasons are reported together.
            if (Context.ElectronicComponents.Where(ec => ec.ComponentTimeProfileId == entity.Id).Any())
            {
                result.EntityValidationErrors.Add(ErrorMessages.TimeProfileCannotBeDeletedIfHasAssignedComponent);
            }

            // Catches jobs that change this profile's own time zones, matched by the change's
            // EntityId.
            bool utpWithEntityIdPendingOrTransferred = GetPendingOrTransferredEntityChanges().Any(ch =>
                                                                                                 ch.ChangeTypeId == (int)ChangeType.ComponentTimeProfile_TimeZones &&
                                                                                                 ch.EntityId == entity.Id);
            // Component_TimeProfile changes store profile ids as text, so the id is formatted
            // culture-independently before comparing; for Id 42 this matches an OriginalValue or
            // NewValue of "42".
            var entityIdString = entity.Id.ToString(CultureInfo.InvariantCulture);
            bool referenceToUtpWithEntityIdInPendingOrTransferredJob = GetPendingOrTransferredEntityChanges().Any(ch =>
                                                                                                                 ch.ChangeTypeId == (int)ChangeType.Component_TimeProfile &&
                                                                                                                 (ch.OriginalValue == entityIdString ||
                                                                                                                  ch.NewValue == entityIdString));

            if (utpWithEntityIdPendingOrTransferred ||
                referenceToUtpWithEntityIdInPendingOrTransferredJob)
            {
                result.EntityValidationErrors.Add(ErrorMessages.ComponentTimeProfileIsUsedInPendingOrTransferredJob);
            }

            return result;
        }

        public override ValidationResult<ComponentTimeProfile> Validate(ComponentTimeProfile entity)
        {
            ValidationResult<ComponentTimeProfile> result = base.Validate(entity);
            // Passing true forces the database query, so names saved outside this context are seen
            // as well as those loaded in it.
            ValidateNameUniqueness(entity, result, true);
            TimeProfileValidator.Validate(entity, result);

            return result;
        }

        public override ValidationResult<ComponentTimeProfile> ValidateProperty(ComponentTimeProfile entity,
            System.Linq.Expressions.Expression<Func<ComponentTimeProfile, object>> propertyDescriptor)
        {
            ValidationResult<ComponentTimeProfile> result = base.ValidateProperty(entity, propertyDescriptor);

            // Only a Name change needs extra work here; other properties get the base checks
            // alone.
            switch (GetPropertyName(propertyDescriptor))
            {
                case "Name":
                    // Uses the in-memory check, which avoids a database round trip on each
                    // property edit.
                    ValidateNameUniqueness(entity, result);
                    break;
            }

            return result;
        }

        #endregion

        #region Helpers

        private void ValidateNameUniqueness(ComponentTimeProfile entity,
            ValidationResult<ComponentTimeProfile> result,
            bool alwaysFresh = false)
        {
            bool duplicateFound;

            // The database branch excludes the entity by Id and compares lower-cased names, so for
            // an unsaved entity with Id 0 every stored profile in the locking plan is a candidate.
            if (alwaysFresh)
            {
                duplicateFound =
                    GetDataSet().Any(
                        p =>
                            p.LockingplanId == entity.LockingplanId && p.Id != entity.Id &&
                            p.Name.ToLower() == entity.Name.ToLower());
            }
            else
            {
                // The in-memory branch excludes the entity by reference, so an unsaved entity does
                // not match itself, and it compares names ignoring case; "Night" and "NIGHT" in
                // the same locking plan count as a duplicate.
                duplicateFound =
                    GetDataSet().Local.Where(ap => ap.LockingplanId == entity.LockingplanId)
                        .Any(
                        p =>
                            p != entity &&
                            String.Equals(p.Name, entity.Name, StringComparison.OrdinalIgnoreCase));
            }

            if (duplicateFound)
            {
                // The error is recorded against the Name property rather than against the entity
                // as a whole.
                result.PropertyValidationErrors.Add(
                    new PropertyValidationError(GetPropertyName((ComponentTimeProfile p) => p.Name),
                        ErrorMessages.ComponentTimeProfileHasToHaveUniqueNamePerLockingPlan));
            }
        }

        private IQueryable<ComponentTimeProfile> AllForLockingPlanWithDetails(int lockingPlanId)
        {
            if (lockingPlanId <= 0)
            {
                throw new ArgumentException("lockingPlanId");
            }

            // include navigation property
            return
                AllForLockingplanIncluding(lockingPlanId,
                    m => m.Lockingplan);
        }

        /// <summary>
        /// After the base reload, refreshes the profile's time zones and two sets of components:
        /// those tracked in memory that reference it, and those the database says reference it. The
        /// two sets can differ when an assignment has been changed but not yet saved.
        /// </summary>
        protected override void OnReloadEntity(ComponentTimeProfile entity)
        {
            base.OnReloadEntity(entity);

            RefreshContext(entity.TimeZones);
            RefreshContext(Context.ElectronicComponents.Local.Where(ec => ec.ComponentTimeProfileId == entity.Id));
            RefreshContext(Context.ElectronicComponents.Where(ec => ec.ComponentTimeProfileId == entity.Id));
        }

        #endregion
    }
}
