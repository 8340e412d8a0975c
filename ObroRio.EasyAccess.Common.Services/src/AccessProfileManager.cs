/*
 * Serves access profiles of the current user's locking plan: reading them with various related
 * data, checking their assignments and sizes against media capacity, changing their assignments,
 * and saving them. The constructor resolves all repositories once; nearly every query then asks
 * the user manager for the current locking plan id again on each call, so results follow the plan
 * current at call time. Block sizes come from one BlockSizeCalculator. Media capacity is kept in
 * step two ways: SetInfluencedMediaSizes shifts OccupiedBlocks by a delta, while
 * InsertOrUpdateAccessProfile recomputes it as a sum before saving. Two id-to-name dictionaries
 * are cached in fields between calls.
 */
namespace ObroRio.EasyAccess.Common.Services
{
    #region Usings

    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using Autofac;

    using GalleTec.Utility.Core.Collections;
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Common.Core.Validations;
    using ObroRio.EasyAccess.Common.Services.Manipulators;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Common.Services.Utils;
    using ObroRio.EasyAccess.Data.DataLayer;
    using ObroRio.EasyAccess.Data.DataLayer.Comparers;
    using ObroRio.EasyAccess.Data.DataLayer.Facades;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.AccessProfiles;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Components;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Jobs;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Media;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
    using ObroRio.EasyAccess.Data.DataLayer.Resolvers;
    using ObroRio.EasyAccess.Data.Model.AccessProfiles;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Data.Model.Jobs;
    using ObroRio.EasyAccess.Data.Model.Media;
    using ObroRio.EasyAccess.Data.Model.TimeProfiles;

    using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

    #endregion
    /// <summary>
    /// Implements IAccessProfileManager by composing repository queries and delegating persistence
    /// and size arithmetic; it does no database work of its own beyond building queries.
    /// </summary>
    public class AccessProfileManager : IAccessProfileManager
    {
        #region Fields

        /// <summary>
        /// Source of every repository field below; the constructor resolves them all from it once.
        /// </summary>
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IAccessProfileRepository accessProfileRepository;
        private readonly IElectronicComponentRepository electronicComponentRepository;
        private readonly IMediaRepository mediaRepository;
        private readonly IMediumCapacityRepository mediumCapacityRepository;
        private readonly IDoorGroupRepository doorGroupRepository;
        private readonly IMediumTimeProfileRepository mediumTimeProfileRepository;
        private readonly ITimeZoneRepository timeZoneRepository;
        private readonly IEntityChangeRepository entityChangeRepository;

        /// <summary>
        /// Supplies the current locking plan id used by most queries and the philosophy used when
        /// resolving three of the repositories.
        /// </summary>
        private readonly Security.ICurrentUserManager userManager;
        private readonly IDataValidation dataValidation;
        private readonly IBlockSizeCalculator blockSizeCalculator;

        /// <summary>
        /// Id-to-name cache for access profiles; null means not loaded yet. It is not tied to a
        /// locking plan id, so once filled it is returned unchanged even if the current plan
        /// changes, until a call passes refresh.
        /// </summary>
        private IDictionary<int, string> preloadedAccessProfileNames;
        /// <summary>
        /// Same caching rule as the access profile name cache, for door groups.
        /// </summary>
        private IDictionary<int, string> preloadedDoorGroupNames;

        #endregion

        #region Constructor

        /// <summary>
        /// Only dataValidation is checked for null, and only after the repositories have been
        /// resolved; userManager is used straight away to read the philosophy.
        /// </summary>
        public AccessProfileManager(IRepositoryFactory repositoryFactory, Security.ICurrentUserManager userManager, IDataValidation dataValidation)
        {
            this.repositoryFactory = repositoryFactory;
            this.userManager = userManager;

            // Read once here, so the component, medium time profile and time zone repositories are
            // resolved with the philosophy current at construction.
            Philosophy philosophy = this.userManager.GetCurrentLockingPlanPhilosophy();

            this.electronicComponentRepository = this.repositoryFactory.Resolve<IElectronicComponentRepository>(philosophy);
            this.accessProfileRepository = this.repositoryFactory.Resolve<IAccessProfileRepository>();
            this.mediaRepository = this.repositoryFactory.Resolve<IMediaRepository>();
            this.mediumCapacityRepository = this.repositoryFactory.Resolve<IMediumCapacityRepository>();
            this.doorGroupRepository = this.repositoryFactory.Resolve<IDoorGroupRepository>();
            this.mediumTimeProfileRepository = this.repositoryFactory.Resolve<IMediumTimeProfileRepository>(philosophy);
            this.timeZoneRepository = this.repositoryFactory.Resolve<ITimeZoneRepository>(philosophy);
            this.entityChangeRepository = this.repositoryFactory.Resolve<IEntityChangeRepository>();

            if (dataValidation == null)
            {
                throw new ArgumentNullException(nameof(dataValidation));
            }
            this.dataValidation = dataValidation;
            // Every Calculate method below delegates to this single instance.
            this.blockSizeCalculator = new BlockSizeCalculator();

            // Created last, after every field is set, and handed this manager.
            this.AccessProfileManipulator = new AccessProfileManipulator(this);
        }

        #endregion

        #region Properties

        public IEntityManipulator<AccessProfile, int> AccessProfileManipulator { get; private set; }

        #region IAccessProfileManager

        /// <summary>
        /// Builds an entity owned by a medium and bound to the current locking plan; nothing in
        /// this method saves it.
        /// </summary>
        public AccessProfile CreateNew()
        {
            var newAccessProfile = this.accessProfileRepository.CreateNew();
            newAccessProfile.OwnerTypeId = AccessProfileOwnerType.Medium;
            newAccessProfile.LockingplanId = this.userManager.GetCurrentLockingplanId();
            return newAccessProfile;
        }

        public IEnumerable<AccessProfile> GetAllForLockingPlan()
        {
            return this.accessProfileRepository.AllForLockingplan(this.userManager.GetCurrentLockingplanId());
        }

        public IEnumerable<AccessProfile> GetAllWithDetailsForCurrentLockingPlan()
        {
            var lockingplanId = this.userManager.GetCurrentLockingplanId();
            return this.GetAllWithDetailsForLockingPlan(lockingplanId);
        }

        /// <summary>
        /// The optional filter is added to the query before ToList materialises it, so only
        /// profiles with at least one assigned medium come back when the flag is set.
        /// </summary>
        public IEnumerable<AccessProfile> GetAllWithAllowedComponentsForCurrentLockingPlan(bool onlyWithAssignedMedia = false)
        {
            var lockingplanId = this.userManager.GetCurrentLockingplanId();
            var query = this.accessProfileRepository
                .AllForLockingplanIncluding(
                    lockingplanId,
                    m => m.AllowedComponents);
            if (onlyWithAssignedMedia)
            {
                query = query.Where(ap => ap.AssignedMedia.Count > 0);
            }

            return query.ToList();
        }

        public IEnumerable<AccessProfile> GetAllWithDetailsForLockingPlan(int lockingplanId)
        {
            return this.accessProfileRepository.GetAllForLockingPlanWithDetails(lockingplanId);
        }

        /// <summary>
        /// Runs four projections over the same query, each mapping profile id to the codes of one
        /// related collection, then loads the profiles and replaces those collections with new stub
        /// entities that carry only the code. For example, a profile whose door groups have codes A
        /// and B gets two new DoorGroup objects with only DoorGroupCode set. The stubs are new
        /// objects, not the related entities themselves, so the result suits export rather than
        /// editing.
        /// </summary>
        public IEnumerable<AccessProfile> GetAllForExport(int lockingplanId)
        {
            var allProfilesQuery = this.accessProfileRepository
                .AllForLockingplan(lockingplanId);

            var doorMapping =
                allProfilesQuery.Select(
                            ap =>
                                new
                                {
                                    AccessProfileId = ap.Id,
                                    DoorGroupCodes = ap.AllowedDoorGroups.Select(dg => dg.DoorGroupCode)
                                })
                        .ToDictionary(a => a.AccessProfileId, a => a.DoorGroupCodes);

            var whitelistMapping =
                allProfilesQuery.Select(
                            ap =>
                                new
                                {
                                    AccessProfileId = ap.Id,
                                    AllowedComponentCodes = ap.AllowedComponents.Select(ec => ec.CylinderCode)
                                })
                        .ToDictionary(a => a.AccessProfileId, a => a.AllowedComponentCodes);

            var blacklistMapping =
                allProfilesQuery.Select(
                            ap =>
                                new
                                {
                                    AccessProfileId = ap.Id,
                                    DeniedComponentCodes = ap.DeniedComponents.Select(ec => ec.CylinderCode)
                                })
                        .ToDictionary(a => a.AccessProfileId, a => a.DeniedComponentCodes);

            var mediaMapping =
                allProfilesQuery.Select(
                            ap =>
                                new
                                {
                                    AccessProfileId = ap.Id,
                                    AssignedMediaCodes = ap.AssignedMedia.Select(m => m.MediumCode)
                                })
                        .ToDictionary(a => a.AccessProfileId, a => a.AssignedMediaCodes);

            // The profiles are loaded after the four dictionaries exist; every lookup below uses
            // the profile id as key.
            var all = allProfilesQuery.ToList();

            all.ForEach(ap =>
            {
                ap.AllowedDoorGroups = doorMapping[ap.Id]
                    .ToList(dg => new DoorGroup { DoorGroupCode = dg });

                ap.AllowedComponents = whitelistMapping[ap.Id]
                    .ToList(ec => new ElectronicComponent { CylinderCode = ec });

                ap.DeniedComponents = blacklistMapping[ap.Id]
                    .ToList(ec => new ElectronicComponent { CylinderCode = ec });

                // The cast fixes the selector's result type to the base medium type, so the list
                // built fits AssignedMedia.
                ap.AssignedMedia = mediaMapping[ap.Id]
                    .ToList(mc => (StandardUseElectronicMedium)new StandardFocusElectronicMedium { MediumCode = mc });
            });

            return all;
        }

        public IEnumerable<AccessProfile> GetAllForLockingPlanWithMediumTimeProfile()
        {
            return
                this.accessProfileRepository.GetAllForLockingPlanWithMediumTimeProfile(
                    this.userManager.GetCurrentLockingplanId());
        }

        public ValidationResult<AccessProfile> Validate(AccessProfile entity)
        {
            return this.accessProfileRepository.Validate(entity);
        }

        public ValidationResult<AccessProfile> ValidateProperty(AccessProfile entity, System.Linq.Expressions.Expression<Func<AccessProfile, object>> propertyDescriptor)
        {
            return this.accessProfileRepository.ValidateProperty(entity, propertyDescriptor);
        }

        /// <summary>
        /// Looks up every standard-use medium in the current plan that holds this profile and whose
        /// OccupiedBlocks plus blockSizeDifference would exceed BlockCount, adding one error per
        /// medium code to the given result. With BlockCount 10 and OccupiedBlocks 8, a difference
        /// of 3 gives 11 and an error; 2 gives exactly 10 and passes. A negative difference can
        /// only shrink usage. Errors are appended, so existing entries in validationResult stay.
        /// </summary>
        public void ValidateAccessProfileSize(AccessProfile accessProfile, int blockSizeDifference, ValidationResult<AccessProfile> validationResult)
        {
            foreach (
                var error in
                    this.mediaRepository.AllForLockingplan(this.userManager.GetCurrentLockingplanId())
                        .OfType<StandardUseElectronicMedium>()
                        .Where(
                            em =>
                                em.AccessProfiles.Any(ap => ap.Id == accessProfile.Id)
                                && em.MediumCapacity.OccupiedBlocks + blockSizeDifference
                                > em.MediumCapacity.BlockCount)
                        .Select(em => em.MediumCode)
                        .ToList())
            {
                validationResult.EntityValidationErrors.Add(string.Format("error for medium code {0}" , error));
            }
        }

        /// <summary>
        /// Wraps the appending overload with a fresh result for the given profile.
        /// </summary>
        public ValidationResult<AccessProfile> ValidateAccessProfileSize(AccessProfile accessProfile, int blockSizeDifference)
        {
            var validationResult = new ValidationResult<AccessProfile>(accessProfile);
            this.ValidateAccessProfileSize(accessProfile, blockSizeDifference, validationResult);
            return validationResult;
        }

        /// <summary>
        /// Same rule as the profile size check, for one medium: an error only when occupied plus
        /// the difference is strictly above BlockCount, so an exactly full medium passes.
        /// MediumCapacity must be loaded.
        /// </summary>
        public ValidationResult<StandardUseElectronicMedium> ValidateFutureMediumCapacity(StandardUseElectronicMedium electronicMedium, int occupiedSpaceDiff)
        {
            var validationResult = new ValidationResult<StandardUseElectronicMedium>(electronicMedium);
            if (electronicMedium.MediumCapacity.BlockCount < electronicMedium.MediumCapacity.OccupiedBlocks + occupiedSpaceDiff)
            {
                validationResult.EntityValidationErrors.Add(
                    string.Format(
                        ErrorMessages.MediumCapacityOccupiedSpaceIsHigherThanCapacity,
                        electronicMedium.MediumCode));
            }

            return validationResult;
        }

        /// <summary>
        /// Checks three rules and appends an error for each one broken, without stopping at the
        /// first: at most the configured number of door groups; no allowed component may already
        /// belong to an allowed door group; every denied component must belong to one. If group G
        /// holds components 1 and 2, allowing 2 fails, denying 3 fails, denying 1 passes. Each door
        /// group's ElectronicComponents must be populated.
        /// </summary>
        public void ValidateAccessProfileAssignments(
            IEnumerable<DoorGroup> allowedDoorGroups,
            IEnumerable<ElectronicComponent> allowedComponents,
            IEnumerable<ElectronicComponent> deniedComponents,
            ValidationResult<AccessProfile> validationResult)
        {
            // Materialised once because the list is both counted and enumerated again for its
            // components.
            var allowedDoorGroupsList = allowedDoorGroups.ToList();
            if (allowedDoorGroupsList.Count > this.dataValidation.MaximumDoorGroupsPerAccessProfile)
            {
                validationResult.EntityValidationErrors.Add(string.Format(ErrorMessages.AccessProfileMaximumAssignedDoorGroups, this.dataValidation.MaximumDoorGroupsPerAccessProfile));
            }

            var componentIdsInAllowedDoorGroups = allowedDoorGroupsList.SelectMany(g => g.ElectronicComponents).ToArray();
            // Components are compared with EntityComparer rather than by reference, so different
            // instances of the same entity match.
            if (allowedComponents.Intersect(componentIdsInAllowedDoorGroups, new EntityComparer<ElectronicComponent, int>()).Any())
            {
                validationResult.EntityValidationErrors.Add(ErrorMessages.WrongAllowedElectronicComponents);
            }
            // Except leaves the denied components that lie outside every allowed door group; any
            // such leftover is an error.
            if (deniedComponents.Except(componentIdsInAllowedDoorGroups, new EntityComparer<ElectronicComponent, int>()).Any())
            {
                validationResult.EntityValidationErrors.Add(ErrorMessages.WrongDeniedElectronicComponents);
            }
        }

        /// <summary>
        /// Wraps the appending overload with a fresh result for the given profile.
        /// </summary>
        public ValidationResult<AccessProfile> ValidateAccessProfileAssignments(AccessProfile accessProfile, IEnumerable<DoorGroup> allowedDoorGroups, IEnumerable<ElectronicComponent> allowedComponents, IEnumerable<ElectronicComponent> deniedComponents)
        {
            var validationResult = new ValidationResult<AccessProfile>(accessProfile);
            this.ValidateAccessProfileAssignments(allowedDoorGroups, allowedComponents, deniedComponents, validationResult);
            return validationResult;
        }

        /// <summary>
        /// The argument must be an AccessProfile or the cast throws InvalidCastException. The
        /// profile is reverted first; then each capacity of the media in its AssignedMedia
        /// collection, as it stands after that revert, is reverted too, since the capacity methods
        /// in this class change OccupiedBlocks on those entities.
        /// </summary>
        public void RevertChanges(object untypedEntity)
        {
            var entity = (AccessProfile)untypedEntity;
            this.accessProfileRepository.RevertChanges(entity);
            if (entity.AssignedMedia == null)
            {
                return;
            }
            foreach (var medium in entity.AssignedMedia)
            {
                if (medium.MediumCapacity != null)
                {
                    this.mediumCapacityRepository.RevertChanges(medium.MediumCapacity);
                }
            }
        }

        /// <summary>
        /// Returns components of the current plan belonging to at least one of the given door group
        /// ids; an empty array yields no components.
        /// </summary>
        public IEnumerable<ElectronicComponent> GetElectronicComponentsWithDoorGroups(int[] doorGroups)
        {
            return this.electronicComponentRepository.AllForLockingplan(this.userManager.GetCurrentLockingplanId())
                    .Where(ec => ec.DoorGroups.Any(dg => doorGroups.Contains(dg.Id)))
                    .ToList();
        }

        /// <summary>
        /// The complement of the previous query: components in none of the given door groups, so an
        /// empty array yields all components of the plan.
        /// </summary>
        public IEnumerable<ElectronicComponent> GetElectronicComponentsWithoutDoorGroups(int[] doorGroups)
        {
            return this.electronicComponentRepository.AllForLockingplan(this.userManager.GetCurrentLockingplanId())
                    .Where(ec => !ec.DoorGroups.Any(dg => doorGroups.Contains(dg.Id)))
                    .ToList();
        }

        public ValidationResult<AccessProfile> CanDeleteAccessProfile(AccessProfile entity)
        {
            return this.accessProfileRepository.CanDelete(entity);
        }

        public void DeleteAccessProfile(int id)
        {
            this.accessProfileRepository.Delete(id);
        }

        /// <summary>
        /// The Include paths cast to the interface so the nested properties can be named; only
        /// FocusPlusElectronicMedium instances are returned, ordered by medium code.
        /// </summary>
        public IEnumerable<StandardUseElectronicMedium> GetElectronicFocusProMedia()
        {
            return
                this.mediaRepository.AllForLockingplanIncluding(
                    this.userManager.GetCurrentLockingplanId(),
                    m => ((IStandardUseElectronicMedium)m).AccessProfiles,
                    m => ((IStandardUseElectronicMedium)m).MediumCapacity,
                    m => ((IStandardUseElectronicMedium)m).Designation,
                    m => ((IStandardUseElectronicMedium)m).Person,
                    m => ((IStandardUseElectronicMedium)m).Person.Group)
                    .OfType<FocusPlusElectronicMedium>()
                    .OrderBy(m => m.MediumCode)
                    .ToList();
        }

        /// <summary>
        /// Takes all media of the current plan, removes those assigned to the profile, and keeps
        /// only standard-use electronic ones. With asNoTracking the results are not tracked, so
        /// changes to them are not picked up by the context.
        /// </summary>
        public IEnumerable<StandardUseElectronicMedium> GetUnassignedElectronicMediaInCurrentLockingPlanForAccessProfile(
            int accessProfileId,
            bool asNoTracking = false)
        {
            var electronicMedia =
                this.mediaRepository.GetAllElectronicForLockingPlanAndAccessProfileNoDetails(
                    this.userManager.GetCurrentLockingplanId(),
                    accessProfileId);
            var query =
                this.mediaRepository.AllForLockingplan(this.userManager.GetCurrentLockingplanId())
                .Except(electronicMedia)
                .OfType<StandardUseElectronicMedium>();

            if (asNoTracking)
            {
                query = query.AsNoTracking();
            }

            return query.ToList();
        }

        /// <summary>
        /// Loads each medium's AccessProfiles with it, so callers can see every profile on the
        /// medium, not just this one.
        /// </summary>
        public IEnumerable<StandardUseElectronicMedium> GetElectronicMediaInCurrentLockingPlanForAccessProfile(
            int accessProfileId,
            bool asNoTracking = false)
        {
            var query =
                this.mediaRepository.GetAllElectronicForLockingPlanAndAccessProfileNoDetails(
                    this.userManager.GetCurrentLockingplanId(),
                    accessProfileId)
                    .Include(em => em.AccessProfiles);
            if (asNoTracking)
            {
                query = query.AsNoTracking();
            }

            return query.ToList();
        }

        public IEnumerable<int> GetElectronicMediaIdInCurrentLockingPlanForAccessProfile(int accessProfileId)
        {
            return
                this.mediaRepository.GetAllElectronicForLockingPlanAndAccessProfileNoDetails(
                    this.userManager.GetCurrentLockingplanId(),
                    accessProfileId)
                    .Select(em => em.Id)
                    .ToList();
        }

        /// <summary>
        /// Combines the media now holding the profile with media that have an unfinished medium job
        /// change of the access profile type whose OriginalValue equals this profile id. For
        /// profile 12, medium 5 assigned now and medium 9 with a pending change whose OriginalValue
        /// is "12" give 5 and 9; Union drops duplicates.
        /// </summary>
        public IEnumerable<int> GetAffectedElectronicMediaIdInCurrentLockingPlanForAccessProfile(int accessProfileId)
        {
            var lockingPlanId = this.userManager.GetCurrentLockingplanId();
            var electronicMedia =
                this.mediaRepository.GetAllElectronicForLockingPlanAndAccessProfileNoDetails(
                    lockingPlanId,
                    accessProfileId)
                    .Select(em => em.Id)
                    .ToArray();

            // Invariant culture keeps the text form of the id free of the current thread's culture
            // settings, so it can be compared directly with the stored OriginalValue.
            var accessProfileIdStr = accessProfileId.ToString(System.Globalization.CultureInfo.InvariantCulture);
            var scheduledEntities =
                this.entityChangeRepository.AllUnfinishedForLockingPlan(lockingPlanId, JobType.Medium)
                    .Where(c => c.ChangeTypeId == (int)Data.Model.Jobs.Helpers.ChangeType.Medium_AccessProfiles && c.OriginalValue == accessProfileIdStr)
                    .Select(c => c.EntityId)
                    .Distinct()
                    .ToArray();

            return electronicMedia.Union(scheduledEntities);
        }

        /// <summary>
        /// Removals run before additions, so a medium present in both lists ends up assigned. The
        /// Contains checks, which use the collection's own equality, keep removal of an absent
        /// medium a no-op and stop the same medium being added twice.
        /// </summary>
        public void ResolveMediaAssignment(AccessProfile accessProfile, IEnumerable<StandardUseElectronicMedium> assignedMedia, IEnumerable<StandardUseElectronicMedium> unassignedMedia)
        {
            foreach (var oldAssignedMedium in unassignedMedia)
            {
                if (accessProfile.AssignedMedia.Contains(oldAssignedMedium))
                {
                    accessProfile.AssignedMedia.Remove(oldAssignedMedium);
                }
            }
            foreach (var newAssignedMedium in assignedMedia)
            {
                if (!accessProfile.AssignedMedia.Contains(newAssignedMedium))
                {
                    accessProfile.AssignedMedia.Add(newAssignedMedium);
                }
            }
        }

        /// <summary>
        /// Replaces the three collections with new lists built from the arguments, so later changes
        /// to the source sequences do not reach the profile. No rules are checked here;
        /// ValidateAccessProfileAssignments covers that.
        /// </summary>
        public void SetAssigmentsOnAccessProfile(AccessProfile accessProfile, IEnumerable<DoorGroup> allowedDoorGroups, IEnumerable<ElectronicComponent> allowedComponents, IEnumerable<ElectronicComponent> deniedComponents)
        {
            if (accessProfile == null)
            {
                throw new ArgumentNullException(nameof(accessProfile));
            }
            if (allowedDoorGroups == null)
            {
                throw new ArgumentNullException(nameof(allowedDoorGroups));
            }
            if (allowedComponents == null)
            {
                throw new ArgumentNullException(nameof(allowedComponents));
            }
            if (deniedComponents == null)
            {
                throw new ArgumentNullException(nameof(deniedComponents));
            }
            accessProfile.AllowedDoorGroups = allowedDoorGroups.ToList();
            accessProfile.AllowedComponents = allowedComponents.ToList();
            accessProfile.DeniedComponents = deniedComponents.ToList();
        }

        /// <summary>
        /// Adds sizeDifference to OccupiedBlocks of every medium capacity in the current plan whose
        /// medium holds the profile, for example 8 with -2 becomes 6. Capacity is not checked here;
        /// ValidateAccessProfileSize applies the same difference to report media that would
        /// overflow. Nothing is saved in this method.
        /// </summary>
        public void SetInfluencedMediaSizes(AccessProfile accessProfile, int sizeDifference)
        {
            var eMedia =
                    this.mediaRepository.AllForLockingplan(this.userManager.GetCurrentLockingplanId())
                        .OfType<StandardUseElectronicMedium>()
                        .Where(em => em.AccessProfiles.Any(ap => ap.Id == accessProfile.Id))
                        .Select(em => em.MediumCapacity)
                        .ToList();
            eMedia.ForEach(m => m.OccupiedBlocks += sizeDifference);
        }

        /// <summary>
        /// Capacities are recomputed first, so they are already changed when the repository
        /// receives the profile.
        /// </summary>
        public void InsertOrUpdateAccessProfile(AccessProfile entity)
        {
            this.UpdateAssignedMediaCapacity(entity);
            this.accessProfileRepository.InsertOrUpdate(entity);
        }

        /// <summary>
        /// This and the following Calculate methods delegate to the shared calculator with no added
        /// logic.
        /// </summary>
        public int CalculateAccessProfileBlockSize(AccessProfile accessProfile)
        {
            return this.blockSizeCalculator.CalculateAccessProfileBlockSize(accessProfile);
        }

        public int CalculateMediumTimeProfileBlockSize(MediumTimeProfile mediumTimeProfile)
        {
            return this.blockSizeCalculator.CalculateMediumTimeProfileBlockSize(mediumTimeProfile);
        }

        public int CalculateTimeZoneWeight(TimeZone timeZone)
        {
            return this.blockSizeCalculator.CalculateTimeZoneWeight(timeZone);
        }

        /// <summary>
        /// Overloads take either the collection or just a count; both go to the calculator.
        /// </summary>
        public int CalculateDoorGroupBlockSize(ICollection<DoorGroup> doorGroups)
        {
            return this.blockSizeCalculator.CalculateDoorGroupBlockSize(doorGroups);
        }

        public int CalculateDoorGroupBlockSize(int doorGroupsCount)
        {
            return this.blockSizeCalculator.CalculateDoorGroupBlockSize(doorGroupsCount);
        }

        public int CalculateAllowedDeniedComponentsBlockSize(AccessProfile accessProfile)
        {
            return this.blockSizeCalculator.CalculateAllowedDeniedComponentsBlockSize(accessProfile);
        }

        public int CalculateAllowedDeniedComponentsBlockSize(int allowedDeniedComponentsCount)
        {
            return this.blockSizeCalculator.CalculateAllowedDeniedComponentsBlockSize(allowedDeniedComponentsCount);
        }

        /// <summary>
        /// Among standard-use media of the current plan that hold the profile and have a capacity,
        /// picks the capacity with the least free blocks, BlockCount minus OccupiedBlocks.
        /// Capacities of 10 with 8 used and 20 with 5 used have 2 and 15 free, so the first wins.
        /// DefaultIfEmpty adds a null element when nothing matches, the second Where removes it
        /// again, and FirstOrDefault then returns null.
        /// </summary>
        public MediumCapacity GetMediumCapacityWithSmallestFreeSpace(AccessProfile accessProfile)
        {
            return this.mediaRepository.AllForLockingplanIncluding(this.userManager.GetCurrentLockingplanId(), m => ((StandardUseElectronicMedium)m).MediumCapacity)
                    .OfType<StandardUseElectronicMedium>()
                    .Where(
                        m =>
                            (m != null) && m.AccessProfiles.Any(ap => ap.Id == accessProfile.Id) && (m.MediumCapacity != null))
                    .DefaultIfEmpty()
                    .Where(m => (m != null) && (m.MediumCapacity != null))
                    .OrderBy(m => m.MediumCapacity.BlockCount - m.MediumCapacity.OccupiedBlocks)
                    .Select(m => m.MediumCapacity)
                    .FirstOrDefault();
        }

        /// <summary>
        /// FirstOrDefault returns null for an unknown id; the same holds for the other
        /// single-profile getters below.
        /// </summary>
        public AccessProfile GetAccessProfileWithDetails(int accessProfileId)
        {
            return this.accessProfileRepository.GetAccessProfileWithDetails(accessProfileId).FirstOrDefault();
        }

        /// <summary>
        /// Loads the time profile with its time zones, both component lists and the door groups
        /// together with each group's components.
        /// </summary>
        public AccessProfile GetAccessProfileForGridRow(int accessProfileId)
        {
            return
                this.accessProfileRepository.GetAccessProfile(accessProfileId)
                .Include(ap => ap.MediumTimeProfile.TimeZones)
                .Include(ap => ap.AllowedComponents)
                .Include(ap => ap.AllowedDoorGroups)
                .Include(ap => ap.AllowedDoorGroups.Select(dg => dg.ElectronicComponents))
                .Include(ap => ap.DeniedComponents)
                .FirstOrDefault();
        }

        public AccessProfile GetAccessProfileWithAssignedMedia(int accessProfileId)
        {
            return this.accessProfileRepository.GetAccessProfileWithAssignedMedia(accessProfileId).FirstOrDefault();
        }

        /// <summary>
        /// Same as the grid row query except that door groups come without their components.
        /// </summary>
        public AccessProfile GetAccessProfileWithAssignedComponents(int accessProfileId)
        {
            return
                this.accessProfileRepository.GetAccessProfile(accessProfileId)
                .Include(ap => ap.MediumTimeProfile.TimeZones)
                .Include(ap => ap.AllowedComponents)
                .Include(ap => ap.AllowedDoorGroups)
                .Include(ap => ap.DeniedComponents)
                .FirstOrDefault();
        }

        public AccessProfile GetAccessProfile(int accessProfileId)
        {
            return this.accessProfileRepository.GetAccessProfile(accessProfileId).FirstOrDefault();
        }

        /// <summary>
        /// Delegates to the repository, which refreshes the entity's values from the store.
        /// </summary>
        public void ReloadAccessProfile(AccessProfile accessProfile)
        {
            this.accessProfileRepository.Reload(accessProfile);
        }

        /// <summary>
        /// The first call, or any call with refresh, loads id and name of every profile in the
        /// current plan; later calls return the same dictionary instance. The locking plan id is
        /// read even when the cache answers.
        /// </summary>
        public IDictionary<int, string> GetAccessProfileIdsAndNames(bool refresh = false)
        {
            if (refresh)
            {
                this.preloadedAccessProfileNames = null;
            }
            var lockingplanId = this.userManager.GetCurrentLockingplanId();
            return this.preloadedAccessProfileNames
                   ?? (this.preloadedAccessProfileNames =
                       this.accessProfileRepository.AllForLockingplan(lockingplanId)
                           .Select(ap => new { ap.Id, ap.Name })
                           .ToDictionary(x => x.Id, x => x.Name));
        }

        /// <summary>
        /// Same caching rule for door groups of the current plan.
        /// </summary>
        public IDictionary<int, string> GetDoorGroupIdsAndNames(bool refresh = false)
        {
            if (refresh)
            {
                this.preloadedDoorGroupNames = null;
            }
            var lockingplanId = this.userManager.GetCurrentLockingplanId();
            return this.preloadedDoorGroupNames
                   ?? (this.preloadedDoorGroupNames =
                       this.doorGroupRepository.AllForLockingplan(lockingplanId).Select(dg => new { dg.Id, dg.Name }).ToDictionary(x => x.Id, x => x.Name));
        }

        /// <summary>
        /// Components of each door group are loaded only when asked for, which rule checks on door
        /// group membership require.
        /// </summary>
        public IEnumerable<DoorGroup> GetDoorGroupsForLockingPlan(bool includeComponents = false)
        {
            var lockingplanId = this.userManager.GetCurrentLockingplanId();
            if (includeComponents)
            {
                return this.doorGroupRepository.AllForLockingplanIncluding(lockingplanId, d => d.ElectronicComponents).ToList();
            }

            return this.doorGroupRepository.AllForLockingplan(lockingplanId).ToList();
        }

        /// <summary>
        /// Loads the group's components and its access profiles with each profile's assigned media,
        /// showing which media a change to the group would reach.
        /// </summary>
        public DoorGroup GetDoorGroupWithAllDetails(int doorGroupId)
        {
            return this.doorGroupRepository.EntityIncluding(
                doorGroupId,
                d => d.ElectronicComponents,
                d => d.AccessProfiles.Select(ap => ap.AssignedMedia));
        }

        public IEnumerable<ElectronicComponent> GetElectronicComponentsForLockingPlan()
        {
            return this.electronicComponentRepository.AllForLockingplan(this.userManager.GetCurrentLockingplanId()).ToList();
        }

        public IEnumerable<MediumTimeProfile> GetMediumTimeProfilesWithTimeZonesForLockingPlan()
        {
            return
                this.mediumTimeProfileRepository.AllForLockingplanIncluding(
                    this.userManager.GetCurrentLockingplanId(),
                    x => x.TimeZones).ToList();
        }

        /// <summary>
        /// Returns the first time profile of the current plan, with its time zones, that any
        /// matching profile refers to, or null when none does.
        /// </summary>
        public MediumTimeProfile GetMediumTimeProfileForAccessProfile(int accessProfileId)
        {
            return
                this.mediumTimeProfileRepository.AllForLockingplanIncluding(
                    this.userManager.GetCurrentLockingplanId(),
                    m => m.TimeZones).FirstOrDefault(
                        m => m.AccessProfiles.Any(ap => ap.Id == accessProfileId));
        }

        /// <summary>
        /// Loads each medium's AccessProfiles and MediumCapacity; UpdateAssignedMediaCapacity
        /// depends on both to recompute occupied space.
        /// </summary>
        public IEnumerable<StandardUseElectronicMedium> GetCurrentLockingPlanMediaForAccessProfile(int profileId)
        {
            var lockingPlanMedia =
                        this.mediaRepository.AllForLockingplanIncluding(
                            this.userManager.GetCurrentLockingplanId(),
                            m => m.Designation,
                            m => m.Article,
                            m => m.Article.ServiceFunction,
                            m => m.MediumType,
                            m => m.Person,
                            m => ((StandardUseElectronicMedium)m).AccessProfiles,
                            m => ((StandardUseElectronicMedium)m).MediumCapacity)
                        .OfType<StandardUseElectronicMedium>()
                        .Where(m => m.AccessProfiles.Any(ap => ap.Id == profileId))
                        .ToList();
            return lockingPlanMedia;
        }

        /// <summary>
        /// Same filter as the previous query but with person, group and article details instead of
        /// profiles and capacity.
        /// </summary>
        public IEnumerable<StandardUseElectronicMedium> GetMediaForAccessProfile(int profileId)
        {
            return
                this.mediaRepository.AllForLockingplanIncluding(
                    this.userManager.GetCurrentLockingplanId(),
                    m => m.Person,
                    m => m.Person.Group,
                    m => m.Designation,
                    m => m.Article,
                    m => m.Article.ServiceFunction,
                    m => m.MediumType)
                    .OfType<StandardUseElectronicMedium>()
                    .Where(m => m.AccessProfiles.Any(ap => ap.Id == profileId))
                    .ToList();
        }

        public IDictionary<int, string> GetTimeZoneStatesIdsAndNames()
        {
            return this.timeZoneRepository.GetTimeZoneStateIdsAndNamesDictionary();
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Sets each affected medium's OccupiedBlocks to the sum of BlockSize over all profiles on
        /// that medium, for example 3 and 5 give 8. Unlike SetInfluencedMediaSizes this is an
        /// absolute recomputation, not a shift. Media are found by entity.Id, so a profile whose id
        /// matches no assignment in the plan changes nothing.
        /// </summary>
        private void UpdateAssignedMediaCapacity(AccessProfile entity)
        {
            foreach (var electronicMedium in this.GetCurrentLockingPlanMediaForAccessProfile(entity.Id))
            {
                var newOccupiedBlocks = electronicMedium.AccessProfiles.Sum(ap => ap.BlockSize);
                electronicMedium.MediumCapacity.OccupiedBlocks = newOccupiedBlocks;
            }
        }

        #endregion
    }
}
