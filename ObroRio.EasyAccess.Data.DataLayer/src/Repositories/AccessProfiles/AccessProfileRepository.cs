/*
 * Serves access profiles that belong to a locking plan. The query methods build on the base
 * class's locking-plan and include helpers, and each loads a different set of navigation
 * properties, optionally narrowed to one medium or to profiles with no media. Raw SQL reads the
 * join tables directly. New profiles get empty collections. Validation, deletion checks and reload
 * add rules that are specific to access profiles. Limits come from the injected IDataValidation,
 * while Context and Logger come from the base repository.
 */
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Validations;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Components;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Media;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.AccessProfiles
{
    /// <summary>
    /// Every query is scoped through RepositoryForLockingplan, so profiles are looked up per
    /// locking plan unless a method filters by Id alone.
    /// </summary>
    public class AccessProfileRepository : RepositoryForLockingplan<AccessProfile, int>, IAccessProfileRepository
    {
        /// <summary>
        /// Supplies the two numeric limits enforced in Validate: door groups per profile and
        /// profiles per medium.
        /// </summary>
        private readonly IDataValidation dataValidation;
        /// <summary>
        /// Resolved once in the constructor. Both date rules use it as the error key, so start-date
        /// errors attach to the StartDate property and end-date errors to EndDate.
        /// </summary>
        private readonly string startDatumActivePropertyName;
        private readonly string endDatumActivePropertyName;

        public AccessProfileRepository(IDataValidation dataValidation, IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
            // A missing validation source is rejected at construction instead of failing later
            // inside Validate.
            if (dataValidation == null)
            {
                throw new ArgumentNullException(nameof(dataValidation));
            }

            this.dataValidation = dataValidation;

            // The lambda names the ActivableDate property, so the key follows the property if it
            // is renamed.
            startDatumActivePropertyName = PropertyHelper.GetPropertyName<AccessProfile, ActivableDate>(em => em.StartDate);
            endDatumActivePropertyName = PropertyHelper.GetPropertyName<AccessProfile, ActivableDate>(em => em.EndDate);
        }

        public IQueryable<AccessProfile> GetAllForLockingPlanWithDetails(int lockingPlanId)
        {
            return AllForLockingPlanWithDetails(lockingPlanId);
        }

        public IQueryable<AccessProfile> GetAllForLockingPlanWithMediumTimeProfile(int lockingPlanId)
        {
            return AllForLockingPlanWithMediumTimeProfile(lockingPlanId);
        }

        public IQueryable<AccessProfile> GetAllForLockingPlanWithStandardAndFocusDetailsForMedium(int lockingPlanId, int? mediaId)
        {
            // Eager-loads only MediumTimeProfile and AllowedComponents, a lighter set than the
            // WithDetails queries.
            IQueryable<AccessProfile> accessProfiles = AllForLockingPlanWithStandardAndFocusDetails(lockingPlanId);
            // A null mediaId means "profiles without any medium". For example, mediaId 5 keeps
            // profiles whose AssignedMedia contains Id 5, while null keeps profiles whose
            // AssignedMedia is empty.
            if (mediaId != null)
            {
                accessProfiles = accessProfiles.Where(ap => ap.AssignedMedia.Any(m => m.Id == mediaId));
            }
            else
            {
                accessProfiles = accessProfiles.Where(ap => !ap.AssignedMedia.Any());
            }

            // For an Entity Framework query, ToString yields the generated SQL. It is only built
            // when tracing is on.
            if (Logger.IsTraceEnabled)
            {
                Logger.Trace(accessProfiles.ToString());
            }

            return accessProfiles;
        }

        public IQueryable<AccessProfile> GetAllForLockingPlanForMedium(int lockingPlanId, int? mediaId)
        {
            // Uses the full detail include set and the same medium filter as the other
            // medium-scoped queries.
            IQueryable<AccessProfile> accessProfiles = AllForLockingPlanWithDetails(lockingPlanId);
            if (mediaId != null)
            {
                accessProfiles = accessProfiles.Where(ap => ap.AssignedMedia.Any(m => m.Id == mediaId));
            }
            else
            {
                accessProfiles = accessProfiles.Where(ap => !ap.AssignedMedia.Any());
            }

            if (Logger.IsTraceEnabled)
            {
                Logger.Trace(accessProfiles.ToString());
            }

            return accessProfiles;
        }

        public List<AccessProfileWithAllowedComponent> GetAllAccessProfilesWithAllowedComponents(int lockingPlanId)
        {

            // The locking plan id is passed as parameter @p0, not concatenated into the text. Rows
            // also require OwnerTypeId 1 on the joined profile. Columns map by name onto
            // AccessProfileWithAllowedComponent.
            var result = Context.Database.SqlQuery<AccessProfileWithAllowedComponent>
            ("SELECT AccessProfileId, ComponentId FROM [AccessProfiles].[AllowedComponents_AccessProfiles] ac left outer join [AccessProfiles].AccessProfile a on a.Id = ac.AccessProfileId where a.OwnerTypeId = 1 and LockingplanId = @p0 ", lockingPlanId);

            // ToList runs the SQL immediately, so callers receive plain rows that are not tracked
            // by the context.
            return result.ToList();
        }

        public List<int> GetAllowedMediaIds(int accessProfileId)
        {
            // Reads medium ids straight from the link table without loading medium entities. The
            // column name is used exactly as the table defines it.
            var result = Context.Database.SqlQuery<int>
              ("SELECT MediumId FROM [AccessProfiles].[Media_AccessProfiles] where AccesProfileId = @p0 ", accessProfileId);

            return result.ToList();
        }

        public IQueryable<AccessProfile> GetAllForLockingPlan(int lockingPlannId)
        {
            // Only MediumTimeProfile is eager-loaded. Other navigations stay unloaded unless lazy
            // loading fetches them.
            IQueryable<AccessProfile> accessProfiles = AllForLockingplanIncluding(lockingPlannId, profile => profile.MediumTimeProfile);
            if (Logger.IsTraceEnabled)
            {
                Logger.Trace(accessProfiles.ToString());
            }
            return accessProfiles;
        }

        public IQueryable<AccessProfile> GetAccessProfileWithAssignedMedia(int accessProfileId)
        {
            // Yields zero or one profile, with AssignedMedia loaded. CanDelete uses it to test for
            // linked media in the database.
            var result = AllIncluding(ap => ap.AssignedMedia).Where(ap => ap.Id.Equals(accessProfileId));

            return result;
        }

        public IQueryable<AccessProfile> GetAccessProfile(int accessProfileId)
        {
            // Loads no navigation properties.
            return All.Where(ap => ap.Id.Equals(accessProfileId));
        }

        public IQueryable<AccessProfile> GetAccessProfileWithDetails(int accessProfileId)
        {
            // Unlike AllForLockingPlanWithDetails, this also loads the time profile's TimeZones
            // and each door group's ElectronicComponents. It filters by Id instead of by locking
            // plan.
            var result =
                AllIncluding(ap => ap.MediumTimeProfile.TimeZones, 
                    ap => ap.AssignedMedia,
                    ap => ap.AllowedComponents,
                    ap => ap.AllowedComponents.Select(aec => aec.DeniedMedia),
                    ap => ap.AllowedDoorGroups,
                    ap => ap.AllowedDoorGroups.Select(dg => dg.ElectronicComponents),
                    ap => ap.DeniedComponents)
              .Where(ap => ap.Id.Equals(accessProfileId));

            return result;
        }

        public IQueryable<AccessProfile> GetAllForLockingPlanAndMediaWithDetails(int lockingPlanId, int? mediaId)
        {
            IQueryable<AccessProfile> accessProfiles = AllForLockingPlanWithDetails(lockingPlanId);
            if (mediaId != null)
            {
                accessProfiles = accessProfiles.Where(ap => ap.AssignedMedia.Any(m => m.Id == mediaId));
            }
            else
            {
                accessProfiles = accessProfiles.Where(ap => !ap.AssignedMedia.Any());
            }

            if (Logger.IsTraceEnabled)
            {
                Logger.Trace(accessProfiles.ToString());
            }

            return accessProfiles;
        }

        public bool IsEntityNew(AccessProfile entity)
        {
            // An Id of 0 is taken to mean the profile has not been saved yet.
            return entity.Id.Equals(0);
        }

        public override AccessProfile CreateNew()
        {
            // The base creates the instance, then OnCreateNewEntity gives it empty collections so
            // callers can add items without null checks.
            var accessProfile = base.CreateNew();

            OnCreateNewEntity(accessProfile);

            return accessProfile;
        }

        /// <summary>
        /// Erstellt ein neues Zugriffsprofil des Typ <typeparamref name="TDerivedEntity"/>
        /// </summary>
        /// <typeparam name="TDerivedEntity">Der Typ des neuen Zugriffsprofils</typeparam>
        /// <returns>Das neue Zugriffsprofil</returns>
        public override AccessProfile CreateNew<TDerivedEntity>()
        {
            // Same initialisation as the non-generic overload, applied to the derived type.
            var accessProfile = base.CreateNew<TDerivedEntity>();
            OnCreateNewEntity(accessProfile);

            return accessProfile;
        }

        /// <summary>
        /// Replaces whatever collections the instance had with new empty ones. It must run only on
        /// freshly created profiles.
        /// </summary>
        private void OnCreateNewEntity(AccessProfile accessProfile)
        {
            accessProfile.AssignedMedia = new Collection<StandardUseElectronicMedium>();
            accessProfile.AllowedDoorGroups = new Collection<DoorGroup>();
            accessProfile.AllowedComponents = new Collection<ElectronicComponent>();
            accessProfile.DeniedComponents = new Collection<ElectronicComponent>();
        }

        private IQueryable<AccessProfile> AllForLockingPlanWithDetails(int lockingPlanId)
        {
            // Also loads the DeniedMedia of each allowed component, which GetAllForLockingPlan and
            // the StandardAndFocus query leave out.
            return AllForLockingplanIncluding(lockingPlanId,
                ap => ap.MediumTimeProfile,
                ap => ap.AssignedMedia,
                ap => ap.AllowedComponents,
                ap => ap.AllowedComponents.Select(aec => aec.DeniedMedia),
                ap => ap.AllowedDoorGroups,
                ap => ap.DeniedComponents);
        }

        private IQueryable<AccessProfile> AllForLockingPlanWithMediumTimeProfile(int lockingPlanId)
        {
            return AllForLockingplanIncluding(lockingPlanId, 
                ap => ap.MediumTimeProfile);
        }

        private IQueryable<AccessProfile> AllForLockingPlanWithStandardAndFocusDetails(int lockingPlanId)
        {
            return AllForLockingplanIncluding(lockingPlanId,
                ap => ap.MediumTimeProfile,
                ap => ap.AllowedComponents);
        }
        
        /// <summary>
        /// Runs the base property checks first. The uniqueness check is added only when the
        /// validated property resolves to Name.
        /// </summary>
        public override ValidationResult<AccessProfile> ValidateProperty(AccessProfile entity, System.Linq.Expressions.Expression<Func<AccessProfile, object>> propertyDescriptor)
        {
            var result = base.ValidateProperty(entity, propertyDescriptor);

            // Property names are compared as strings, so any expression that resolves to Name
            // triggers the check.
            if (GetPropertyName(propertyDescriptor) == GetPropertyName(p => p.Name))
            {
                ValidateNameUniqueness(entity, result);
            }

            return result;
        }

        /// <summary>
        /// Has two modes. Fresh mode asks the database, excluding the entity by Id. Otherwise only
        /// entities already tracked by the context are checked, excluding the entity by reference,
        /// because several unsaved profiles can all share Id 0.
        /// </summary>
        private void ValidateNameUniqueness(AccessProfile entity, ValidationResult<AccessProfile> result, bool alwaysFresh = false)
        {
            bool anyPersonnelSimilarName;

            if (alwaysFresh)
            {
                // Both names are lowercased inside the query, so "Staff" and "staff" in the same
                // locking plan count as duplicates.
                anyPersonnelSimilarName = GetDataSet().Any(p => p.LockingplanId == entity.LockingplanId && p.Id != entity.Id && p.Name.ToLower() == entity.Name.ToLower());
            }
            else
            {
                // Local contains added but unsaved profiles and omits those marked deleted. This
                // catches duplicates typed in the same session before anything is saved.
                anyPersonnelSimilarName = GetDataSet().Local.Where(ap => ap.LockingplanId == entity.LockingplanId).Any(p => !ReferenceEquals(p, entity) && string.Equals(p.Name, entity.Name, StringComparison.OrdinalIgnoreCase));
            }

            if (anyPersonnelSimilarName)
            {
                result.PropertyValidationErrors.Add(new PropertyValidationError(GetPropertyName(p => p.Name), ErrorMessages.AccessProfileHasToHaveUniqueNamePerLockingPlan));
            }
        }
        
        /// <summary>
        /// Whole-entity validation checks uniqueness against the database, then the dates, then the
        /// limits. All errors are collected rather than stopping at the first.
        /// </summary>
        public override ValidationResult<AccessProfile> Validate(AccessProfile entity)
        {
            var returnValue = base.Validate(entity);

            ValidateNameUniqueness(entity, returnValue, true);
            ValidateStartDate(entity, returnValue);
            ValidateEndDate(entity, returnValue);

            if (entity.AllowedDoorGroups != null)
            {
                // Equal to the maximum is allowed. With a limit of 4, five door groups produce one
                // error that quotes 4.
                if (entity.AllowedDoorGroups.Count > dataValidation.MaximumDoorGroupsPerAccessProfile)
                {
                    returnValue.EntityValidationErrors.Add(string.Format(ErrorMessages.AccessProfileMaximumAssignedDoorGroups, dataValidation.MaximumDoorGroupsPerAccessProfile));
                }
            }

            if (entity.AssignedMedia != null)
            {
                // Each medium's own AccessProfiles count is tested. Every medium over the limit
                // adds a separate error naming its MediumCode.
                foreach (StandardUseElectronicMedium media in entity.AssignedMedia)
                {
                    if (media.AccessProfiles.Count > dataValidation.MaximumAccessProfilesPerMedium)
                    {
                        var errorMessage = string.Format(ErrorMessages.AccessProfileMaximumAssignedAccessProfileOnMediumExceeded, dataValidation.MaximumAccessProfilesPerMedium, media.MediumCode);
                        returnValue.EntityValidationErrors.Add(errorMessage);
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// The checks do not short-circuit, so a profile can collect the base errors, an
        /// assigned-media error and a pending-job error together.
        /// </summary>
        public override ValidationResult<AccessProfile> CanDelete(AccessProfile entity)
        {
            // Zunächst die Basisbedingungen prüfen, ob man überhaupt löschen darf.

            var result = base.CanDelete(entity);

            // Kann nur gelöscht werden, wenn keine Medien zugewiesen sind.
            var any = GetAccessProfileWithAssignedMedia(entity.Id).SelectMany(ap => ap.AssignedMedia).Any();
            // Assigned media are counted in the database through
            // GetAccessProfileWithAssignedMedia, not taken from the in-memory collection.
            if (any)
            {
                result.EntityValidationErrors.Add(ErrorMessages.AccessProfileHasAssignedMedia);
            }

            // Kann nicht gelöscht werden wenn es in noch nicht gelaufenen
            // Aufträgen verwendet wird.

            var changesOfTypeChangeprofile =
                GetPendingOrTransferredEntityChanges().Where(ch => (ch.ChangeTypeId == 108 || ch.ChangeTypeId == 107 || ch.ChangeTypeId == 109 || ch.ChangeTypeId == 105 || ch.ChangeTypeId == 106 || ch.ChangeTypeId == 102 || ch.ChangeTypeId == 103 || ch.ChangeTypeId == 104) && ch.EntityId == entity.Id).Any();

            // Medium-to-profile changes store profile ids as text. The id is formatted once, with
            // invariant culture, outside the query expression so it is compared as a plain string.
            var entityIdString = entity.Id.ToString(CultureInfo.InvariantCulture);

            // A change counts if the profile id appears as either the old or the new value.
            var changesOfTypeJobownerAccessProfile =
                GetPendingOrTransferredEntityChanges().Where(ch => ch.ChangeTypeId == (int)ChangeType.Medium_AccessProfiles && (ch.OriginalValue == entityIdString ||  ch.NewValue == entityIdString)).Any();

            // Either kind of pending or transferred change blocks deletion, with a single shared
            // message.
            if (changesOfTypeChangeprofile || changesOfTypeJobownerAccessProfile)
            {
                result.EntityValidationErrors.Add(ErrorMessages.AccessProfileIsUsedInPendingOrTransferredJob);
            }

            return result;
        }

        /// <summary>
        /// An active start with no date is rejected, while an inactive empty start passes. If both
        /// dates are set, a start later than the end is flagged on the start property. Equal dates
        /// are allowed.
        /// </summary>
        private void ValidateStartDate(AccessProfile entity, ValidationResult<AccessProfile> returnValue)
        {
            if (entity.StartDate != null)
            {
                if (entity.StartDate.Date == null)
                {
                    if (entity.StartDate.IsActive == true)
                    {
                        returnValue.PropertyValidationErrors.Add(new PropertyValidationError(startDatumActivePropertyName, ErrorMessages.DateNotDefined));
                    }
                }
            }

            if (entity.StartDate != null && entity.EndDate != null)
            {
                if (entity.StartDate.Date != null)
                {
                    if (entity.EndDate.Date != null)
                    {
                        // A reversed range is reported twice, here on StartDate and in
                        // ValidateEndDate on EndDate, so both fields show an error.
                        if (DateTime.Compare(entity.StartDate.Date.Value, entity.EndDate.Date.Value) > 0)
                        {
                            returnValue.PropertyValidationErrors.Add(new PropertyValidationError(startDatumActivePropertyName, ErrorMessages.StartDatumGreaterThenEndDatum));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors ValidateStartDate for the end date. The range comparison is reversed so the
        /// error attaches to EndDate.
        /// </summary>
        private void ValidateEndDate(AccessProfile entity, ValidationResult<AccessProfile> returnValue)
        {
            if (entity.EndDate != null)
            {
                if (entity.EndDate.Date == null)
                {
                    if (entity.EndDate.IsActive == true)
                    {
                        returnValue.PropertyValidationErrors.Add(new PropertyValidationError(endDatumActivePropertyName, ErrorMessages.DateNotDefined));
                    }
                }
            }

            if (entity.StartDate != null && entity.EndDate != null)
            {
                if (entity.StartDate.Date != null)
                {
                    if (entity.EndDate.Date != null)
                    {
                        if (DateTime.Compare(entity.EndDate.Date.Value, entity.StartDate.Date.Value) < 0)
                        {
                            returnValue.PropertyValidationErrors.Add(new PropertyValidationError(endDatumActivePropertyName, ErrorMessages.EndDatumLessThenStartDatum));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the base reload first, then rebuilds AssignedMedia from the database.
        /// </summary>
        protected override void OnReloadEntity(AccessProfile entity)
        {
            base.OnReloadEntity(entity);

            //Entities die nicht mehr gebunden sind, werden von EF nicht mehr geladen und bleiben bei einem Refresh, gebunden. Deshalb müssen die Entities, die in der DB nichtmehr gebunden sind, explizit
            // vom Context gelöst werden.
            RefreshContext(entity.AssignedMedia);

            // ToList runs the query immediately. The new list replaces the collection, so media
            // unlinked in the database no longer appear on the profile.
            entity.AssignedMedia = Context.ElectronicMedia.Where(m => m.AccessProfiles.Any(ap => ap.Id == entity.Id)).ToList();
        }

        /// <summary>
        /// Row shape for the raw SQL in GetAllAccessProfilesWithAllowedComponents. Its property
        /// names must match the selected column names.
        /// </summary>
        public class AccessProfileWithAllowedComponent
        {
            public int AccessProfileId { get; set; }

            public int ComponentId { get; set; }
        }
    }
}
