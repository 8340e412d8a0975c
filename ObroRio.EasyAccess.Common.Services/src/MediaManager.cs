using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;

using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.AccessProfiles;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Media;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles;
using ObroRio.EasyAccess.Data.DataLayer.Resolvers;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.Helpers;
using ObroRio.EasyAccess.Common.Services.AccessRights;
using ObroRio.EasyAccess.Common.Localization.Model.Medium;
using ObroRio.EasyAccess.Common.Localization.Services;
using ObroRio.EasyAccess.Common.Services.Manipulators;
using ObroRio.EasyAccess.Common.Services.Resources;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Jobs;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.People;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.LockingPlans;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.People;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.Model.Matrix;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Matrix;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Components;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using GalleTec.Utility.Core.Collections;
using System.ComponentModel;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;
using LocalizedMediaManagementStatus = ObroRio.EasyAccess.Common.Localization.Model.Medium.MediaManagementStatus;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Collections.Concurrent;

namespace ObroRio.EasyAccess.Common.Services
{
    

    /// <summary>
    /// Implements common functionality for managing media. This service uses specific repositories and validation rules for each philosophy.
    /// </summary>
    public abstract class MediaManager : IMediaManager, ITimeProfileManager, ITimeZoneManager
    {
        // The initial values to be used by the TableSharing mechanism until everything has been safely loaded and restored from the cache as the result of the initialization process.
        // The values of the Id's are the same in all philosophies, but we could use the data from the DefaultMediaService in the future.
        private static readonly IDictionary<int, string> PreloadedFunctionalStatus = StaticTableHelper.GetTableIdToNameMapping(typeof(FunctionalStatus));
        /// <summary>
        /// These static tables are built once per process and shared by all instances. The
        /// Get…IdsAndName methods return the same dictionary every time.
        /// </summary>
        private static readonly IDictionary<int, string> PreloadedKeyType = StaticTableHelper.GetTableIdToNameMapping(typeof(KeyType));
        private static readonly IDictionary<int, string> PreloadedServiceFunction = StaticTableHelper.GetTableIdToNameMapping(typeof(ServiceFunction));
        private static readonly IDictionary<int, string> PreloadedMultiApplications = StaticTableHelper.GetTableIdToNameMapping(typeof(MultiApplication));

        private readonly IMediaDepotRepository mediaDepotRepository;
        private readonly IDesignationRepository designationRepository;
        private readonly IMediumTimeProfileRepository mediumTimeProfileRepository;
        private readonly IMediaManagementStatusRepository mediaManagementStatusRepository;
        private readonly IMediumCapacityRepository mediumCapacityRepository;
        private readonly ITimeZoneRepository timeZoneRepository;
        private readonly IEntityChangeRepository entityChangeRepository;
        private readonly IAccessRightsManager accessRightsManager;
        private readonly ILoggingManager loggingManager;
        private readonly ILockingplanRepository lockingPlanRepository;
        private readonly IPersonGroupRepository personGroupRepository;
        private readonly IMatrixRepository matrixRepository;
        private readonly IMechanicalComponentRepository mechanicalComponentRepository;

        private IEnumerable<MediaManagementStatus> preloadedManagementStatus;
        private IDictionary<int, string> preloadedTimeZoneStates;
        private IDictionary<int, string> preloadedTimeProfileNames;
        private IDictionary<int, string> preloadedPersonGroups;

        /// <summary>
        /// Gets the media repository of the current philosophy.
        /// </summary>
        /// <value>The media repository.</value>
        protected IMediaRepository MediaRepository { get; private set; }

        /// <summary>
        /// Gets the access profile repository used by this media service.
        /// </summary>
        /// <value>The access profile repository.</value>
        protected IAccessProfileRepository AccessProfileRepository { get; private set; }
        protected IEntryPointRepository EntryPointRepository { get; private set; }
        protected IElectronicComponentRepository ElectronicComponentRepository { get; private set; }
        protected IRepositoryFactory RepositoryFactory { get; private set; }

        protected ICurrentUserManager UserManager { get; private set; }

        /// <summary>
        /// Gets the media manipulator of the current philosophy.
        /// </summary>
        /// <value>The media manipulator.</value>
        public IEntityManipulator<Medium, int> MediaManipulator { get; private set; }

        protected MediaManager(IRepositoryFactory repositoryFactory, ICurrentUserManager userManager, IAccessRightsManager accessRightsManager, ILoggingManager loggingManager)
        {
            this.RepositoryFactory = repositoryFactory;
            this.UserManager = userManager;
            this.accessRightsManager = accessRightsManager;
            this.loggingManager = loggingManager;

            // The philosophy is read once. Repositories resolved with it stay bound to the
            // philosophy that was current at construction time.
            var philosophy = this.UserManager.GetCurrentLockingPlanPhilosophy();

            this.ElectronicComponentRepository = this.RepositoryFactory.Resolve<IElectronicComponentRepository>(philosophy);
            this.MediaRepository = this.RepositoryFactory.Resolve<IMediaRepository>();
            this.mediaDepotRepository = this.RepositoryFactory.Resolve<IMediaDepotRepository>();
            this.designationRepository = this.RepositoryFactory.Resolve<IDesignationRepository>();
            this.AccessProfileRepository = this.RepositoryFactory.Resolve<IAccessProfileRepository>();
            this.mediumTimeProfileRepository = this.RepositoryFactory.Resolve<IMediumTimeProfileRepository>(philosophy);
            this.timeZoneRepository = this.RepositoryFactory.Resolve<ITimeZoneRepository>(philosophy);
            this.mediaManagementStatusRepository = this.RepositoryFactory.Resolve<IMediaManagementStatusRepository>();
            this.mediumCapacityRepository = this.RepositoryFactory.Resolve<IMediumCapacityRepository>();
            this.EntryPointRepository = this.RepositoryFactory.Resolve<IEntryPointRepository>();
            this.entityChangeRepository = this.RepositoryFactory.Resolve<IEntityChangeRepository>();
            this.lockingPlanRepository = this.RepositoryFactory.Resolve<ILockingplanRepository>();
            this.personGroupRepository = this.RepositoryFactory.Resolve<IPersonGroupRepository>();
            this.matrixRepository = this.RepositoryFactory.Resolve<IMatrixRepository>();
            this.mechanicalComponentRepository = this.RepositoryFactory.Resolve<IMechanicalComponentRepository>(philosophy);

            // The manipulators get this instance, so they are created after all repositories are
            // assigned.
            this.MediaManipulator = new MediaManipulator(this);
            this.MediaDepotManipulator = new MediaDepotManipulator(this);
            this.MediumTimeProfileManipulator = new MediumTimeProfileManipulator(this);
            this.TimeZoneManipulator = new TimeZoneManipulator(this);
        }

        #region Medium

        public IEntityManipulator<MediaDepot, int> MediaDepotManipulator { get; private set; }

        /// <summary>
        /// Reverts changes on the supplied entity.
        /// </summary>
        /// <param name="entity">The entity to be restored.</param>
        public void RevertChanges(object untypedEntity)
        {
            this.MediaRepository.RevertChanges(untypedEntity);
        }

        public void RevertChanges(Medium medium)
        {
            this.MediaRepository.RevertChanges(medium);
        }

        public void MediumCapacityRevertChanges(MediumCapacity mediumCapacity)
        {
            this.mediumCapacityRepository.RevertChanges(mediumCapacity);
        }

        public ValidationResult<Medium> ValidateMediaProperty(Medium entity, System.Linq.Expressions.Expression<Func<Medium, object>> propertyDescriptor) 
            => this.MediaRepository.ValidateProperty(entity, propertyDescriptor);

        /// <summary>
        /// Validates the specified media using the repository's validator.
        /// <para>The validation depends on the properties <see cref="IEntity.EntityState"/> and <see cref="IEntity.ValidationState"/> of the medium.</para>
        /// </summary>
        /// <param name="entity">The medium to be validated.</param>
        /// <returns>The <see cref="ValidationResult<Medium>"/> containing information about the validation.</returns>
        public ValidationResult<Medium> ValidateMedium(Medium entity)
            => this.MediaRepository.Validate(entity);

        /// <summary>
        /// Validates and inserts or updates the specified medium.
        /// <para>If the medium is valid, it will be inserted or updated in the database. Otherwise, an exception will be thrown.</para>
        /// <para>The validation depends on the properties <see cref="IEntity.EntityState"/> and <see cref="IEntity.ValidationState"/> of the medium.</para>
        /// </summary>
        /// <param name="entity">The medium to be inserted or updated.</param>
        public void UpdateMedium(Medium entity) 
        {
            // Only media that already exist may be saved. New media come only from import, so a
            // new entity throws instead of being inserted.
            if (this.MediaRepository.IsEntityNew(entity))
            {
                throw new InvalidOperationException("Adding new media not allowed! Media can be only imported!");
            }

            this.MediaRepository.InsertOrUpdate(entity);
        }

        /// <summary>
        /// Gets the electronic media for the currently selected lockingplan.
        /// <para>The media will have the properties <see cref="Medium.Designation"/> and <see cref="ElectronicMedium.Person"/> loaded eagerly.</para>
        /// <para>The result is materialized and a new query will be executed each time this method is called.</para>
        /// </summary>
        /// <returns>All electronic media for the current lockingplan, including <see cref="Medium.Designation"/> and <see cref="ElectronicMedium.Person"/>.</returns>
        public IEnumerable<ElectronicMediumBase> GetElectronicMediaForDialogList() 
        {
            var lockingPlanId = this.UserManager.GetCurrentLockingplanId();

            return this.MediaRepository.GetAllElectronicForLockingPlan(lockingPlanId)
                                        .Include(m => m.Designation)
                                        .Include(m => m.Person)
                                        .OfType<ElectronicMediumBase>()
                                        .ToArray();
        }

        /// <summary>
        /// Gets the standard use electronic medium with the given medium code from a given lockingplan.
        ///  <para>The result is materialized and a new query will be executed each time this method is called.</para>
        /// </summary>
        /// <param name="mediumCode">The medium code.</param>
        /// <param name="lockingplanCompanyCode">The company code of locking plan to looking in (in current activation group).</param>
        /// <returns>The ElectronicMedium, if exists. Otherwise, null is returned.</returns>
        public StandardUseElectronicMedium FindMedium(int mediumCode, int lockingplanCompanyCode)
        {
            // The locking plan is chosen by company code. The first match wins, and if nothing
            // matches the method returns null without querying media.
            Lockingplan lockingPlan = lockingPlanRepository.GetAllLockingPlans(false)
                                                           .FirstOrDefault(lp => lp.CompanyCode == lockingplanCompanyCode);

            if (lockingPlan == null)
                return null;

            // The medium code is matched after ToList, so every electronic medium of that locking
            // plan is loaded before filtering in memory.
            return MediaRepository.GetAllElectronicForLockingPlan(lockingPlan.Id)
                                  .ToList()
                                  .FirstOrDefault(m => m.MediumCode == mediumCode);
        }

        /// <summary>
        /// Gets the standard use electronic medium with the given medium code from a currently selected lockingplan.
        ///  <para>The result is materialized and a new query will be executed each time this method is called.</para>
        /// </summary>
        /// <param name="mediumCode">The medium code.</param>
        /// <returns>The ElectronicMedium, if exists. Otherwise, null is returned.</returns>
        public StandardUseElectronicMedium FindMedium(int mediumCode) 
            => this.MediaRepository.GetAllElectronicForLockingPlan(this.UserManager.GetCurrentLockingplanId())
                                   .FirstOrDefault(m => m.MediumCode == mediumCode);

        /// <summary>
        /// Gets the designation codes of all electronic media in the current lockingplan.
        /// <para>The result is materialized and a new query will be executed each time this method is called.</para>
        /// </summary>
        /// <returns>The designation codes of all electronic media in the current lockingplan.</returns>
        public IEnumerable<string> GetAllDesignationCodesUsedByMediaInLockingPlan()
        {
            var currentLockingplanId = this.UserManager.GetCurrentLockingplanId();

            // Distinct runs in the database. Media that share a designation contribute its code
            // only once.
            return this.MediaRepository.All
                                      .Where(m => m.LockingplanId == currentLockingplanId)
                                      .Select(m => m.Designation.Code)
                                      .Distinct()
                                      .ToList();
        }

        public IEnumerable<Medium> GetAllMedia(int lockingplanId, bool includeElectronic = true, bool includeMechanical = true,
                                                bool includeMutation = true, bool includeInitialization = true, bool includeFreepass = true,
                                                 bool includeForeign = false)
        {
            List<Medium> media = new List<Medium>();

            if(includeElectronic)
            {
                IQueryable<StandardUseElectronicMedium> electMedia = MediaRepository.GetAllElectronicForLockingPlan(lockingplanId).Include(e => e.Article).Include(e => e.MediumCapacity);
                // AddRange enumerates each query immediately, so every enabled flag runs its own
                // database query. Foreign media are included only on request.
                media.AddRange(electMedia);
            }

            if(includeMechanical)
            {
                IQueryable<MechanicalMedium> mechMedia = MediaRepository.AllForLockingplanIncluding(lockingplanId, m => m.Article).OfType<MechanicalMedium>();
                media.AddRange(mechMedia);
            }

            if(includeMutation)
            {
                IQueryable<MutationMedium> mutMedia = MediaRepository.AllForLockingplanIncluding(lockingplanId, m => m.Article).OfType<MutationMedium>();
                media.AddRange(mutMedia);
            }

            if(includeInitialization)
            {
                IQueryable<InitializationMedium> initMedia = MediaRepository.AllForLockingplanIncluding(lockingplanId, m => m.Article).OfType<InitializationMedium>();
                media.AddRange(initMedia);
            }

            if(includeFreepass)
            {
                IQueryable<FreePassOffMedium> freemedia = MediaRepository.AllForLockingplanIncluding(lockingplanId, m => m.Article).OfType<FreePassOffMedium>();
                media.AddRange(freemedia);
            }

            if(includeForeign)
            {
                IQueryable<ForeignMedium> foreignmedia = MediaRepository.AllForLockingplanIncluding(lockingplanId, m => m.Article).OfType<ForeignMedium>();
                media.AddRange(foreignmedia);
            }

            return media;
        }

        // ReSharper disable once IdentifierTypo
        public IEnumerable<Medium> GetAllMediaForGridForCurrentLockingPlan(bool includeElectronic = true, bool includeMechanical = true,
                                                                 bool includeMutation = true, bool includeInitialization = true, bool includeFreepass = true)
        {
            var lockingPlanId = this.UserManager.GetCurrentLockingplanId();

            return this.GetAllMediaForGrid(lockingPlanId, includeElectronic, includeMechanical, includeMutation, includeInitialization, includeFreepass);
        }

        // ReSharper disable once IdentifierTypo
        public IEnumerable<Medium> GetAllMediaForGrid(int lockingPlanId, bool includeElectronic = true, bool includeMechanical = true,
                                         bool includeMutation = true, bool includeInitialization = true, bool includeFreepass = true)
        {
            List<Medium> media = new List<Medium>();

            if (includeElectronic)
            {
                // Each include flag adds one separately queried and materialized group. The groups
                // are added in a fixed order: electronic, mechanical, mutation, initialization,
                // free pass.
                List<Medium> electMedia = MediaRepository.GetAllElectronicMediaForLockingPlanWithDetailsShallow<StandardUseElectronicMedium>(lockingPlanId)
                                                         .Include(e => e.MediumCapacity)
                                                         .ToList<Medium>();
                media.AddRange(electMedia);
            }

            if (includeMechanical)
            {
                Medium[] mechMedia = this.MediaRepository.GetAllMechanicalForLockingPlanWithDetails(lockingPlanId)
                                                         .OfType<Medium>()
                                                         .ToArray();
                media.AddRange(mechMedia);
            }

            if (includeMutation)
            {
                List<MutationMedium> mutMedia = this.MediaRepository.GetAllElectronicMediaForLockingPlanWithDetailsShallow<MutationMedium>(lockingPlanId)
                                                                    .ToList();
                media.AddRange(mutMedia);
            }

            if (includeInitialization)
            {
                List<InitializationMedium> initMedia = this.MediaRepository.GetAllElectronicMediaForLockingPlanWithDetailsShallow<InitializationMedium>(lockingPlanId)
                                                                           .ToList();
                media.AddRange(initMedia);
            }

            if (includeFreepass)
            {
                List<FreePassOffMedium> freemedia = this.MediaRepository.GetAllElectronicMediaForLockingPlanWithDetailsShallow<FreePassOffMedium>(lockingPlanId)
                                                                        .ToList();
                media.AddRange(freemedia);
            }

            return media;
        }

        /// <summary>
        /// Gets all media with all properties loaded eagerly from the currently active lockingplan, with were assigned with concrate Access profile.
        /// The result is materialized and a new query will be executed each time this method is called.
        /// </summary>
        /// <param name="keyTypeId">The Access Profile KeyType Id e.g. EAccess.Data.Model.Media.KeyType.Transponder.KeyTypeId.</param>
        /// <returns>All media in this lockingplan with all properties loaded eagerly, Which have an Access Profile with provided KeyType where loacked in grid for all Philosophies</returns>
        public IEnumerable<Medium> GetAllActiveMediaStatus(int keyTypeId)
        {
            // The result is not materialized: each enumeration runs the query again. Lost and
            // unknown media are excluded.
            return MediaRepository.AllForLockingplanIncluding(this.UserManager.GetCurrentLockingplanId(), 
                                                              m => m.Designation, m => m.Article, m => m.Article.ServiceFunction)
                                                              .Where(m => m.Article.KeyTypeId == keyTypeId && m.MediumManagementStatusId != MediaManagementStatus.Lost && 
                                                                          m.MediumManagementStatusId != MediaManagementStatus.Defect);
        }

        /// <summary>
        /// Gets the media with the specified id with all properties loaded eagerly from the database.
        /// </summary>
        /// <param name="id">The id of the medium.</param>
        /// <returns>The media with the specified id with all properties loaded eagerly.</returns>
        public Medium GetMediumFullDetails(int id)
        {
            return MediaRepository.GetAllForLockingPlanWithDetails(this.UserManager.GetCurrentLockingplanId()).FirstOrDefault(m => m.Id == id);
        }

        /// <summary>
        /// Gets the electronic medium with its access profiles loaded eagerly from the current lockingplan.
        /// </summary>
        /// <param name="id">The id of the search medium.</param>
        /// <returns>The electronic medium, which found in the current lockingplan.</returns>
        public StandardUseElectronicMedium GetMediumWithAccessProfiles(int id)
        {
            int lockingPlanId = this.UserManager.GetCurrentLockingplanId();

            return MediaRepository.AllForLockingplanIncluding(lockingPlanId, m => ((StandardUseElectronicMedium)m).AccessProfiles).OfType<StandardUseElectronicMedium>()
                                  .FirstOrDefault(m => m.Id == id);
        }

        /// <summary>
        /// Gets the electronic media with all properties of the underlying types loaded eagerly (multilevel).
        /// The result is materialized and a new query will be executed each time this method is called.
        /// </summary>
        /// <returns>All electronic media with all properties of the underlying types loaded eagerly.</returns>
        public IEnumerable<StandardUseElectronicMedium> GetAllElectronicMediaWithFullDetailAccessProfilesForCurrentLockingPlan()
        {
            var lockingPlanId = this.UserManager.GetCurrentLockingplanId();

            return MediaRepository.AllForLockingplan(lockingPlanId)
                                  .Include(m => m.Designation)
                                  .Include(m => m.Person)
                                  .Include(m => ((StandardUseElectronicMedium)m).MediumCapacity)
                                  .OfType<StandardUseElectronicMedium>()
                                  .ToList();
        }

        /// <summary>
        /// Gets the electronic media with all properties of the underlying types loaded eagerly (multilevel).
        /// The result is materialized and a new query will be executed each time this method is called.
        /// </summary>
        /// <returns>All electronic media with all properties of the underlying types loaded eagerly.</returns>
        public IEnumerable<FocusPlusElectronicMedium> GetAllFocusPlusMediaWithFullDetailAccessProfilesForCurrentLockingPlan()
        {
            var lockingPlanId = this.UserManager.GetCurrentLockingplanId();

            return MediaRepository.AllForLockingplan(lockingPlanId)
                                  .Include(m => m.Designation)
                                  .Include(m => m.Person)
                                  .Include(m => ((FocusPlusElectronicMedium)m).Person.Group)
                                  .OfType<FocusPlusElectronicMedium>()
                                  .ToList();
        }

        /// <summary>
        /// Gets all electronic component Ids which can be accessed by given medium
        /// </summary>
        /// <param name="medium">Medium which should be checked</param>
        /// <returns>all electronic component Ids which can be accessed by given medium</returns>
        public IEnumerable<int> GetElectronicComponentIdsForElectronicMedium(StandardUseElectronicMedium medium)
        {
            var lockingPlanId = this.UserManager.GetCurrentLockingplanId();

            HashSet<int> allowedElectronicComponentIds = new HashSet<int>();
            // The access profiles are loaded explicitly first, so the null check below sees the
            // stored collection.
            MediaRepository.LoadCollection(medium, m => ((StandardUseElectronicMedium)m).AccessProfiles);

            if (medium.AccessProfiles != null)
            {
                // Each access profile is queried twice: once for directly allowed components and
                // once for the components of its allowed door groups. The HashSet merges both and
                // removes duplicate ids.
                foreach (AccessProfile accessprofile in medium.AccessProfiles)
                {
                    // Allowed Elecronics & Doorgroups
                    List<int> allowedEeIds = AccessProfileRepository.AllForLockingplanIncluding(lockingPlanId)
                                                                    .Where(ap => ap.Id == accessprofile.Id)
                                                                    .Select(ap => ap.AllowedComponents.Select(cmp => cmp.Id))
                                                                    .SelectMany(id => id)
                                                                    .ToList();

                    // The door-group projection is materialized first and then flattened twice in
                    // memory: per profile, then per door group.
                    List<int> allowedDgIds = AccessProfileRepository.AllForLockingplanIncluding(lockingPlanId)
                                                                    .Where(ap => ap.Id == accessprofile.Id)
                                                                    .Select(ap => ap.AllowedDoorGroups.Select(dg => dg.ElectronicComponents.Select(ec => ec.Id))).ToList() 
                                                                    .SelectMany(id => id)
                                                                    .SelectMany(id => id)
                                                                    .ToList();

                    allowedElectronicComponentIds.UnionWith(allowedEeIds);
                    allowedElectronicComponentIds.UnionWith(allowedDgIds);
                }
            }

            return allowedElectronicComponentIds;
        }

        public IReadOnlyDictionary<int, int> GetElectronicMediumCodes()
        {
            int lockingPlanId = this.UserManager.GetCurrentLockingplanId();

            IQueryable<ElectronicMediumBase> media = MediaRepository.GetAllElectronicMediumBaseForLockingPlan(lockingPlanId);

            // Ids are primary keys, so the dictionary keys are unique. The value is the medium
            // code.
            return media.Select(m => new { m.Id, m.MediumCode }).ToDictionary(am => am.Id, am => am.MediumCode);
        }

        public ElectronicMediumBase GetElectronicMediumBase(int id)
        {
            int lockingPlanId = this.UserManager.GetCurrentLockingplanId();

            IQueryable<ElectronicMediumBase> media = MediaRepository.GetAllElectronicMediumBaseForLockingPlan(lockingPlanId);

            return media.FirstOrDefault(m => m.Id == id);
        }

        /// <summary>
        /// Gets the electronic medium with all properties loaded eagerly from the database.
        /// </summary>
        /// <param name="id">The id of the medium.</param>
        /// <returns>The electronic medium with the specified id with all properties loaded eagerly.</returns>
        public StandardUseElectronicMedium GetElectronicMediumFullDetails(int id)
        {
            var lockingPlanId = this.UserManager.GetCurrentLockingplanId();

            return MediaRepository.GetAllElectronicForLockingPlanWithDetails(lockingPlanId)
                                  .FirstOrDefault(m => m.Id == id);
        }

        /// <summary>
        /// Gets the electronic medium with all properties loaded eagerly from the database.
        /// </summary>
        /// <param name="id">The id of the medium.</param>
        /// <returns>The electronic medium with the specified id with all properties loaded eagerly.</returns>
        public TMedium GetElectronicMediumFullDetails<TMedium>(int id) where TMedium : ElectronicMediumBase
        {
            var lockingPlanId = this.UserManager.GetCurrentLockingplanId();

            return MediaRepository.GetAllElectronicMediaForLockingPlanWithDetails<TMedium>(lockingPlanId)
                                  .FirstOrDefault(m => m.Id == id);
        }

        /// <summary>
        /// Gets the standard use electronic medium from the current lockingplan.
        /// </summary>
        /// <param name="id">The id of the medium.</param>
        /// <returns>The electronic medium with the specified id.</returns>
        public StandardUseElectronicMedium GetElectronicMedium(int id)
        {
            var lockingPlanId = this.UserManager.GetCurrentLockingplanId();

            return MediaRepository.GetAllElectronicForLockingPlan(lockingPlanId)
                                  .FirstOrDefault(m => m.Id == id);
        }

        /// <summary>
        /// Gets the electronic medium with all properties loaded eagerly from the database.
        /// </summary>
        /// <param name="id">The id of the medium.</param>
        /// <returns>The electronic medium with the specified id with all properties loaded eagerly.</returns>
        public StandardUseElectronicMedium GetElectronicMediumFullDetailsAndProfiles(int id)
        {
            var lockingPlanId = this.UserManager.GetCurrentLockingplanId();

            return MediaRepository.GetAllElectronicForLockingPlanWithDetailsAndProfiles(lockingPlanId)
                                  .FirstOrDefault(m => m.Id == id);
        }

        /// <summary>
        /// Gets all electronic media and all their properties loaded eagerly from the database.
        /// <para>The result is materialized and a new query will be executed each time this method is called.</para>
        /// </summary>
        /// <returns></returns>
        public IEnumerable<StandardUseElectronicMedium> GetAllElectronicMediaFullDetails()
        {
            var lockingPlanId = this.UserManager.GetCurrentLockingplanId();

            return MediaRepository.GetAllElectronicForLockingPlanWithDetails(lockingPlanId)
                                  .ToList();
        }

        public IEnumerable<StandardUseElectronicMedium> GetAllElectronicMediaForTimeProfile()
        {
            var lockingPlanId = this.UserManager.GetCurrentLockingplanId();

            return MediaRepository.GetAllElectronicForLockingPlan(lockingPlanId)
                                  .Include(m => m.Person)
                                  .Include(m => m.Person.Group)
                                  .Include(m => m.Designation)
                                  .Include(m => m.Article)
                                  .Include(m => m.AccessProfiles)
                                  .ToList();
        }

        /// <summary>
        /// Gets all electronic media for the current lockingplan.<para/>
        /// Note:<para/>
        /// Include Properties - Person, Person.Group, Designation, AccessProfile <para/>
        /// Lambda - electronic medium is assigned to given Time Profile AND has AccesProfile AND Access Profile
        /// </summary>
        /// <param name="timeProfileId">The time profile Id.</param>
        /// <returns>All electronic media for the given locking plan/Assigned Person/Designation/AccessProfile/having certain time profile</returns>
        public IEnumerable<StandardUseElectronicMedium> GetAllElectronicMediaForTimeProfile(int timeProfileId)
        {
            var lockingPlanId = this.UserManager.GetCurrentLockingplanId();

            return MediaRepository.GetAllElectronicForLockingPlan(lockingPlanId)
                                  .Include(m => m.Person)
                                  .Include(m => m.Person.Group)
                                  .Include(m => m.Designation)
                                  .Include(m => m.Article)
                                  .Include(m => m.AccessProfiles)
                                  .Where(m => m.AccessProfiles.FirstOrDefault(a => a.OwnerTypeId == AccessProfileOwnerType.Medium).MediumTimeProfileId == timeProfileId)
                                  .ToList();
        }

        /// <summary>
        /// Gets all electronic media for full mutation
        /// </summary>
        /// <returns>All electronic media</returns>
        public IEnumerable<StandardUseElectronicMedium> GetAllElectronicMediaForFullMutation()
        {
            var lockingPlanId = this.UserManager.GetCurrentLockingplanId();

            // Lost, unknown and destroyed media are left out of a full mutation.
            return this.MediaRepository.GetAllElectronicForLockingPlanWithDetails(lockingPlanId)
                                       .Where(m => m.MediumManagementStatusId != MediaManagementStatus.Lost
                                                   && m.MediumManagementStatusId != MediaManagementStatus.Defect
                                                   && m.MediumManagementStatusId != MediaManagementStatus.Destroyed)
                                       .ToList();
        }

        public IEnumerable<ElectronicMediumBase> GetAllElectronicMediaWithDetailsForComponentDetail()
        {
            var lockingPlanId = this.UserManager.GetCurrentLockingplanId();

            var media = MediaRepository.AllForLockingplanIncluding(lockingPlanId, m => m.Designation, m => m.Person)
                                       .OfType<ElectronicMediumBase>()
                                       .ToList();

            return media;
        }

        public Tuple<StandardUseElectronicMedium, AccessProfile, IEnumerable<TimeZone>> GetElectronicMediumForMutation(int id, Philosophy philosophy)
        {
            // Only Standard and Focus return the medium-owned access profile and its time
            // zones. For every other philosophy, and for a medium without a medium-owned profile,
            // the last two items are null. First throws if the id is not found in the current plan.
            if (philosophy == Philosophy.Focus || philosophy == Philosophy.Standard)
            {
                var data = this.MediaRepository.AllForLockingplanIncluding(this.UserManager.GetCurrentLockingplanId())
                                               .OfType<StandardUseElectronicMedium>()
                                               .Where(m => m.Id == id)
                                               .Select(em => new
                                                             {
                                                                 Medium = em,
                                                                 ProfileDetails = em.AccessProfiles.Where(ap => ap.OwnerTypeId == AccessProfileOwnerType.Medium)
                                                                                                   .Select(ap => new
                                                                                                                 {
                                                                                                                     Profile = ap,
                                                                                                                     Time = ap.MediumTimeProfile.TimeZones
                                                                                                                 })
                                                                                                   .FirstOrDefault()
                                                              }).First();

                return new Tuple<StandardUseElectronicMedium, AccessProfile, IEnumerable<TimeZone>>(data.Medium, 
                                                                                                    data.ProfileDetails?.Profile, 
                                                                                                    data.ProfileDetails?.Time);
            }
            else
            {
                StandardUseElectronicMedium medium = this.MediaRepository.GetAllElectronicForLockingPlanWithDetailsAndProfiles(this.UserManager.GetCurrentLockingplanId())
                                                                         .FirstOrDefault(m => m.Id == id);
                
                return new Tuple<StandardUseElectronicMedium, AccessProfile, IEnumerable<TimeZone>>(medium, null, null);
            }
        }

        public Tuple<StandardUseElectronicMedium, AccessProfile, IEnumerable<TimeZone>, IEnumerable<ElectronicComponent>> GetElectronicMediumForMutationFull(int id, Philosophy philosophy)
        {
            // FocusPro and Focus also return the allowed components (a Focus medium carries them as
            // its cylinder list). The other philosophies delegate and leave the fourth item null.
            // A medium without a medium-owned profile gets null for the last three items.
            if (philosophy == Philosophy.FocusPro || philosophy == Philosophy.Focus)
            {
                var data = this.MediaRepository.AllForLockingplanIncluding(this.UserManager.GetCurrentLockingplanId())
                                               .OfType<StandardUseElectronicMedium>()
                                               .Where(m => m.Id == id)
                                               .Select(em => new
                                                             {
                                                                 Medium = em,
                                                                 ProfileDetails = em.AccessProfiles.Where(ap => ap.OwnerTypeId == AccessProfileOwnerType.Medium)
                                                                                                   .Select(ap => new
                                                                                                                 {
                                                                                                                     Profile = ap,
                                                                                                                     Time = ap.MediumTimeProfile.TimeZones,
                                                                                                                     Components = ap.AllowedComponents
                                                                                                                 })
                                                                                                   .FirstOrDefault()
                                                              }).First();

                return new Tuple<StandardUseElectronicMedium, AccessProfile, IEnumerable<TimeZone>, IEnumerable<ElectronicComponent>>(data.Medium,
                                                                                                                             data.ProfileDetails?.Profile,
                                                                                                                             data.ProfileDetails?.Time, data.ProfileDetails?.Components);
            }
            else
            {
                var mediumDetails = this.GetElectronicMediumForMutation(id, philosophy);
                return new Tuple<StandardUseElectronicMedium, AccessProfile, IEnumerable<TimeZone>, IEnumerable<ElectronicComponent>>(mediumDetails.Item1, mediumDetails.Item2, mediumDetails.Item3, null);
            }
        }

        /// <summary>
        /// Gets all electronic media with all properties loaded eagerly from the currently active lockingplan, which can be used for mutation. 
        /// The result is materialized and a new query will be executed each time this method is called.
        /// </summary>
        /// <returns>All mutation media with all properties loaded eagerly.</returns>
        public IEnumerable<MutationMedium> GetAllMutationMediaFullDetails()
        {
            var lockingPlanId = this.UserManager.GetCurrentLockingplanId();

            return MediaRepository.GetAllElectronicMediaForLockingPlanWithDetails<MutationMedium>(lockingPlanId)
                                  .ToList();
        }

        /// <summary>
        /// Gets the mutation medium by medium code - <returns>The mutation medium</returns>
        /// </summary>
        public MutationMedium GetMutationMediumByMediumCodeFullDetails(int mutationMediumCode)
        {
            var lockingPlanId = this.UserManager.GetCurrentLockingplanId();

            // Single throws when no mutation medium has this code, and also when more than one
            // does.
            return MediaRepository.GetAllElectronicMediaForLockingPlanWithDetails<MutationMedium>(lockingPlanId)
                                  .Single(m => m.MediumCode == mutationMediumCode);
        }

        /// <summary>
        /// Gets all initalization media for the current lockingplan with all properties loaded eagerly. 
        /// The result is materialized and a new query will be executed each time this method is called.
        /// </summary>
        /// <returns>All initialization media for the current lockingplan with all properties loaded eagerly.</returns>
        public IEnumerable<InitializationMedium> GetAllInitializationMediaFullDetailsForCurrentLockingPlan()
        {
            var lockingPlanId = this.UserManager.GetCurrentLockingplanId();

            return this.GetAllInitializationMediaFullDetailsForLockingPlan(lockingPlanId);
        }
        public IEnumerable<InitializationMedium> GetAllInitializationMediaFullDetailsForLockingPlan(int lockingplanId)
        {
            return MediaRepository.GetAllElectronicMediaForLockingPlanWithDetails<InitializationMedium>(lockingplanId)
                                  .Include(i => i.InitializationResults)
                                  .ToList();
        }

        /// <summary>
        /// Creates a new MediaDepot with Default state, which includes the default values for New MediaDepot. The new MediaDepot will not be inserted automatically.
        /// </summary>
        /// <returns>A new media depot</returns>
        public MediaDepot CreateNewMediaDepot() 
            => this.mediaDepotRepository.CreateNew();

        /// <summary>
        /// Inserts or updates the specified mediaDepot.
        /// </summary>
        /// <param name="mediaDepot">The mediaDepot to be inserted or updated.</param>
        public void InsertOrUpdateMediaDepot(MediaDepot mediaDepot) 
            => this.mediaDepotRepository.InsertOrUpdate(mediaDepot);

        /// <summary>
        /// Validates the specified media depot using the repository's validator.
        /// <para>The validation depends on the properties <see cref="IEntity.EntityState"/> and <see cref="IEntity.ValidationState"/> of the MediaDepot.</para>
        /// </summary>
        /// <param name="entity">The media depot to be validated.</param>
        /// <returns>The <see cref="ValidationResult{MediaDepot}"/> containing information about the validation.</returns>
        public ValidationResult<MediaDepot> ValidateMediaDepotProperty(MediaDepot entity, System.Linq.Expressions.Expression<Func<MediaDepot, object>> propertyDescriptor) 
            => this.mediaDepotRepository.ValidateProperty(entity, propertyDescriptor);

        /// <summary>
        /// Validates the specified media depot with all its navigation properties using the repository's validator.
        /// </summary>
        /// <param name="entity">The media depot to be validated.</param>
        /// <returns>The <see cref="ValidationResult{MediaDepot}"/> containing information about the validation.</returns>
        public ValidationResult<MediaDepot> ValidateMediaDepot(MediaDepot entity) 
            => this.mediaDepotRepository.Validate(entity);

        /// <summary>
        /// Gets all media depots, including the media (electronic and mechanical).
        /// </summary>
        /// <returns>A list of media depots.</returns>
        public IEnumerable<MediaDepot> GetAllMediaDepot(bool asNoTracking = false) 
            => this.mediaDepotRepository.AllIncluding(j => j.MediaWithDepot).ToList();

        /// <summary>
        /// Gets all media depots used by media of the current lockingplan.
        /// </summary>
        /// <returns>A list of media depot.</returns>
        public IEnumerable<MediaDepot> GetAllMediaDepotForCurrentLockingPlan()
        {
            // This only delegates with the current locking plan id.
            var lockingPlanId = this.UserManager.GetCurrentLockingplanId();

            return this.GetAllMediaDepotForLockingPlan(lockingPlanId);
        }

        public IEnumerable<MediaDepot> GetAllMediaDepotForLockingPlan(int lockingplanId)
        {
            // The media query is not materialized. It becomes a subquery, so a depot is listed if
            // any medium of the plan references it as its current or old depot.
            var media = this.MediaRepository.AllForLockingplan(lockingplanId);

            // Find media depots with at least one media in specified lockingplan or with the old depot id...
            return this.mediaDepotRepository.All
                                            .Where(md => media.Any(m => m.DepotId == md.Id || m.OldDepotId == md.Id))
                                            .ToList();
        }

        /// <summary>
        /// Determines whether the specified mediaDepot has dependencies.
        /// </summary>
        /// <param name="mediaDepot">The mediaDepot to determine if it has dependencies.</param>
        /// <returns><c>true</c> if the the specified mediaDepot has dependencies; otherwise, <c>false</c>.</returns>
        public bool DepotContainsMedia(MediaDepot mediaDepot) 
            => mediaDepot.MediaWithDepot != null && mediaDepot.MediaWithDepot.Count != 0;

        /// <summary>
        /// Determines whether the specified mediaDepot can be deleted.
        /// </summary>
        /// <param name="mediaDepot">The mediaDepot to determine if it is deletable.</param>
        /// <returns>
        /// A <see cref="ValidationResult{MediaDepot}"/>, which contains all dependencies of the Mediadepot.
        /// <para>Also the property <see cref="ValidationResult{MediaDepot}.IsValid"/> indicates, whether the Mediadepot is deletable or not.</para>
        /// </returns>
        public ValidationResult<MediaDepot> CanDeleteMediaDepot(MediaDepot mediaDepot) 
            => this.mediaDepotRepository.CanDelete(mediaDepot);

        /// <summary>
        /// Deletes the MediaDepot with specified MediaDepot id.
        /// </summary>
        /// <param name="mediaDepotId">The mediaDepot to be deleted.</param>
        public void DeleteMediaDepot(int mediaDepotId) 
            => this.mediaDepotRepository.Delete(mediaDepotId);

        /// <summary>
        /// Gets all designations of the currently active lockingPlan.<para/>
        /// </summary>
        /// <returns>A list of Designation.</returns>
        public IEnumerable<Designation> GetDesignationsForCurrentLockingPlan()
        {
            var lockingPlanId = this.UserManager.GetCurrentLockingplanId();

            return this.GetDesignationsForLockingPlan(lockingPlanId);
        }

        public IEnumerable<Designation> GetDesignationsForLockingPlan(int lockingPlanId)        
            => this.designationRepository.AllForLockingplan(lockingPlanId);

        /// <summary>
        /// Store order of designations selected by user
        /// </summary>
        /// <param name="modifiedDesignations">A tuple containing id and sequential numbers as specified by user</param>
        public void UpdateDesignationsOrder(IEnumerable<Tuple<int, int>> modifiedDesignations)
        {
            foreach (var modifiedDesignation in modifiedDesignations)
            {
                // Find must return a designation for each id, otherwise the assignment throws. The
                // new order is only set on the tracked entities and not saved here.
                this.designationRepository.Find(modifiedDesignation.Item1).SequentialNumber = modifiedDesignation.Item2;
            }
        }


        /// <summary>
        /// Gets all access profiles of the given medium in the current locking plan for the lost medium wizard. <para/>
        /// Includes the AssignedMedia as stubs holding only the medium id.
        /// </summary>
        /// <param name="mediumId">Lost Medium Id.</param>
        /// <param name="asNoTracking"></param>
        /// <returns>Access profiles.</returns>
        public IEnumerable<AccessProfile> GetLostMediumWizardAccessProfilesInCurrentLockingPlanForMedia(int mediumId, bool asNoTracking = false)
        {
            var accessProfiles = this.MediaRepository.GetAllElectronicForLockingPlan(this.UserManager.GetCurrentLockingplanId())
                                                     .Include(em => em.AccessProfiles)
                                                     .Where(em => em.Id == mediumId)
                                                     .SelectMany(em => em.AccessProfiles)
                                                     .ToList();

            // AssignedMedia is replaced with stub media that hold only the id. Only id comparisons
            // on these objects are meaningful.
            foreach (var ap in accessProfiles)
            {
                var allowedMediaIds = this.AccessProfileRepository.GetAllowedMediaIds(ap.Id);
                ap.AssignedMedia = new List<StandardUseElectronicMedium>();

                // A null id list leaves AssignedMedia empty instead of null.
                if (allowedMediaIds != null)
                {
                    foreach (var alowedMediumId in allowedMediaIds)
                    {
                        ap.AssignedMedia.Add(new StandardFocusElectronicMedium{Id = alowedMediumId});
                    }
                }
            }
            
            return accessProfiles;
        }

        /// <summary>
        /// Gets all access profiles in currently locking plan with all properties.
        /// Includes the AssignedMedia and the AllowedElectronicComponents (Components).
        /// </summary>
        /// <param name="asNoTracking"></param>
        /// <returns>Access profiles.</returns>
        public IEnumerable<AccessProfile> GetAccessProfilesInCurrentLockingPlanForMedia(int? mediumId, bool asNoTracking = false)
        {
            return this.AccessProfileRepository.GetAllForLockingPlanAndMediaWithDetails(this.UserManager.GetCurrentLockingplanId(), mediumId).ToList();
        }

        /// <summary>
        /// Gets all access profiles in the current locking plan that are assigned to the given medium.
        /// Includes the AssignedMedia and the MediumTimeProfile.
        /// </summary>
        /// <param name="asNoTracking"></param>
        /// <returns>Access profiles.</returns>
        public IEnumerable<AccessProfile> GetAccessProfilesInCurrentLockingPlanForMediaExtended(int? mediumId, bool asNoTracking = false)
        {
            return this.AccessProfileRepository.AllForLockingplanIncluding(this.UserManager.GetCurrentLockingplanId(), ap => ap.MediumTimeProfile, ap => ap.AssignedMedia)
                                                                                        .Where(ap => ap.AssignedMedia.Any(m => m.Id == mediumId))
                                                               .ToList();
        }

        /// <summary>
        /// Gets all media management statuses.
        /// </summary>
        /// <param name="refresh">if set to <c>true</c> then a refresh of the cache, else loading from cache. Default is <c>false</c>.</param>
        /// <returns>A list of media management statuses with all properties.</returns>
        public IEnumerable<MediaManagementStatus> GetAllMediaManagementStatuses(bool refresh = false) 
			=> this.preloadedManagementStatus = refresh || this.preloadedManagementStatus == null ? this.mediaManagementStatusRepository.All.ToList() : this.preloadedManagementStatus;

        /// <summary>
        /// Gets all media management statuses in a dictionary.
        /// </summary>
        /// <returns>A media management statuses dictionarry (id, name).</returns>
        public IDictionary<int, string> GetMediaManagementStatusIdAndName()
        {
            return MediumResource.GetMediaManagementStatusIdAndName();
        }

        /// <summary>
        /// Gets all person groups in a dictionary.
        /// </summary>
        /// <param name="refresh">if set to <c>true</c> then a refresh of the cache, else loading from cache. Default is <c>false</c>.</param>
        /// <returns>A person groups dictionarry (id, name).</returns>
        public IDictionary<int, string> GetPersonGroups(bool refresh = false) 
			=> this.preloadedPersonGroups = refresh || this.preloadedPersonGroups == null ? this.personGroupRepository.GetIdsAndNamesDictionary() : this.preloadedPersonGroups;

        /// <summary>
        /// Gets blacklist electronic components for medium - <returns>Tuple list with Electronic Components, which are in the blacklist alone/Electronic Components,
        /// which are in the blacklist and have defined Entry Point</returns>
        /// </summary>
        public IEnumerable<Tuple<ElectronicComponent, EntryPoint>> GetBlackListElectronicComponentsForMedium(int mediumId)
        {
            var lockingPlanId = this.UserManager.GetCurrentLockingplanId();

            var electronicComponents = ElectronicComponentRepository.AllForLockingplanIncluding(lockingPlanId,
                                                                                                m => m.DeniedMedia)
                                                                    .Where(ec => ec.DeniedMedia.Any(m => m.Id == mediumId))
                                                                    .ToList();

            var entryPointsWithInfo = EntryPointRepository.AllForLockingplanIncluding(lockingPlanId, ep => ep.ElectronicComponent, 
                                                                                                     ep => ep.MechanicalComponent, 
                                                                                                     ep => ep.Hierarchy.Parent.Parent.Parent)
                                                          .ToList();

            // This is a left join. Components without an entry point are still returned, paired
            // with null.
            return(from component in electronicComponents
                   join entryPoint in entryPointsWithInfo on component.Id equals entryPoint.ElectronicComponentId into tuple
                   from tupleResult in tuple.DefaultIfEmpty()
                   select new Tuple<ElectronicComponent, EntryPoint>(component, tupleResult)).ToList();
        }

        public IEnumerable<Matrix> GetMatricesForLockingPlan(int lockingPlanId)
        {
            return this.matrixRepository.AllForLockingplanIncluding(lockingPlanId, m => m.Designation, m => m.ConceptPosition);
        }

        /// <summary>
        /// Gets allowed mechanical and electronic components for medium - <returns>Tuple list with Mechanical Components/EntryPoints and a flag, is electroic component assign to mechanical componten.</returns>
        /// </summary>
        public IEnumerable<Tuple<MechanicalComponent, EntryPoint, bool>> GetAllowedMechanicalComponentsForMedium(int mediumId)
        {
            var lockingPlanId = this.UserManager.GetCurrentLockingplanId();

            // Find must return a medium. An unknown mediumId makes the DesignationId access fail.
            var designationId = MediaRepository.Find(mediumId).DesignationId;

            // Only the ids of the allowed electronic components are kept. They are compared
            // against each entry point's ElectronicComponentId.
            var allowedElectronics = accessRightsManager.GetAllowedElectronicComponentsForMedium(mediumId)
                                                        .Select(e => e.Item1.Id).ToList();
            
            var matrix = this.matrixRepository.All.Where(mx => mx.DesignationId == designationId);
            // The mechanical components come from the matrix rows of the medium's designation,
            // joined on the concept position. This stays a query and is used as a subquery in the
            // two filters below.
            var mechIds = from x in matrix join m in this.mechanicalComponentRepository.All on x.PositionId equals m.ConceptPositionId select m.Id;

            var mechs = this.mechanicalComponentRepository.AllForLockingplanIncluding(lockingPlanId, mc => mc.ConceptPosition).Where(m => mechIds.Contains(m.Id)).ToList();
            
            // The entry points are keyed by mechanical component id. ToDictionary throws if two
            // entry points refer to the same mechanical component.
            var eps = this.EntryPointRepository.AllForLockingplanIncluding(lockingPlanId, ep => ep.Hierarchy.Parent.Parent.Parent, e => e.ElectronicComponent)
                                               .Where(e => e.MechanicalComponentId != null && mechIds.Contains(e.MechanicalComponentId.Value))
                                               .ToDictionary(e => e.MechanicalComponentId, e => e);

            // This is returned as a lazy sequence over the materialized lists. The flag is true
            // only when the component has an entry point and that entry point's electronic
            // component is among the allowed ones.
            var res = (from c in mechs
                       select new
                              {
                                  component = c,
                                  entryPoint = eps.GetValueOrDefault(c.Id)
                              })
                                      .Select(i => Tuple.Create(i.component, i.entryPoint, allowedElectronics.Any(
                                                                                                                    ec => (i.entryPoint != null) && (ec == i.entryPoint.ElectronicComponentId))));

            return res;
        }

        /// <summary>
        /// Gets killed media codes
        /// </summary>
        /// <returns>Killed media codes.</returns>
        public IEnumerable<int> GetKilledMediumCodesForCurrentLockingPlan()
        {
            var lockingPlanId = this.UserManager.GetCurrentLockingplanId();

            return this.MediaRepository.GetAllElectronicForLockingPlan(lockingPlanId)
                                       .OfType<FocusPlusElectronicMedium>()
                                       .Where(m => m.IsKilled)
                                       .OrderBy(m => m.MediumCode)
                                       .Select(m => m.MediumCode)
                                       .ToList();
        }

        /// <summary>
        /// Checks the possibility that a medium can access a electronic component -<returns>true if medium can access electronic component, false if medium cannot access electronic component - 
        /// <para>if no electronic component is provided or the electronic component <see cref="ElectronicComponent.DeniedMedia"/>, <see cref="AccessProfile.AssignedMedia"/>,
        /// <see cref="AccessProfile.AllowedComponents"/>, <see cref="DoorGroup.ElectronicComponents"/>, <see cref="AccessProfile.AllowedComponents"/> equals null</para></returns>
        public bool CanMediumAccessElectronicComponent(int mediumId, ElectronicComponent component)
        {
            // Denial wins over permission. The medium is refused if it is listed directly in
            // DeniedMedia, or if it is assigned to any denied access profile. Only after that are
            // the allowed profiles checked.
            if (component == null)
            {
                return false;
            }
            // check denied media
            Func<IEnumerable<Medium>, bool> containsMedium =
                c => c.Any(m => m.Id == mediumId);
            if (containsMedium(component.DeniedMedia))
            {
                return false;
            }

            // check denied access profiles
            if (component.DeniedAccessProfiles.Any(ap => containsMedium(ap.AssignedMedia)))
            {
                return false;
            }

            // check allowed access profiles
            return component.AllowedAccessProfiles.Concat(component.DoorGroups.SelectMany(dg => dg.AccessProfiles))
                            .Distinct()
                            .Any(ap => containsMedium(ap.AssignedMedia));
        }

        /// <summary>
        /// Reloads the medium entity.
        /// </summary>
        /// <param name="entity">The medium.</param>
        public void ReloadMedium(Medium entity)
        {
            this.MediaRepository.Reload(entity);
            // The designation is reloaded after the medium, so the medium's current Designation
            // reference is used.
            this.designationRepository.Reload(entity.Designation);
        }

        /// <summary>
        /// Stores a new management log entry if the medium is new or its management status has changed.<para/>
        /// If the medium is issued, the person it is assigned to is included in the entry.
        /// </summary>
        /// <param name="entity">The medium.</param>
        public void EndEdit(Medium entity)
        {
            var original = this.MediaRepository.GetOriginalEntity(entity);

            // A null original means the medium has no stored state yet. It is logged as a change
            // with no old status name. An unchanged status writes no log entry.
            if (original == null || entity.MediumManagementStatusId != original.MediumManagementStatusId)
            {
                var localizedManagementStates = GetMediaManagementStatusIdAndName();

                var oldStatusName = original != null ? ManagerExtensions.GetLocalization(localizedManagementStates, original.MediumManagementStatusId, LocalizedMediaManagementStatus.EnumNames.ResourceManager, null) : null;
                var newStatusName = ManagerExtensions.GetLocalization(localizedManagementStates, entity.MediumManagementStatusId, LocalizedMediaManagementStatus.EnumNames.ResourceManager, null);

                var mediumIdentification = string.Empty;
                var localizedMediumManagementStatus = string.Empty;

                // This text is only used in the Issued branch. It falls back to the "unknown
                // person" message when no person is loaded.
                var assignedToPersonMessage = entity.Person != null ? string.Format(ManagementLogMessage.AssignedToPerson, entity.Person.FirstName, entity.Person.LastName) : ManagementLogMessage.AssignedToUnknownPerson;

                // Issued media get a log format that also carries the person text as its last
                // argument. All other statuses use the shorter formats below.
                if (entity.MediumManagementStatusId == MediaManagementStatus.HandedOver)
                {
                    if (entity is ElectronicMediumBase)
                    {
                        mediumIdentification = ((ElectronicMediumBase) entity).MediumCode.ToString();
                        localizedMediumManagementStatus = ManagementLogMessage.ElectronicMediumStatusChangeAssignedToPerson;
                    }
                    else if (entity is MechanicalMedium)
                    {
                        mediumIdentification = ((MechanicalMedium) entity).MechanicalMediaId.ToString();
                        localizedMediumManagementStatus = ManagementLogMessage.MechanicMediumStatusChangeAssignedToPerson;
                    }
                    else if (entity is ForeignMedium) //Foreign..
                    {
                        // Foreign media log both the mechanical number and the foreign code. Their
                        // format has one more argument than the electronic and mechanical formats,
                        // so the entry is written here and the method returns.
                        mediumIdentification = ((ForeignMedium) entity).ForeignMediumCode;
                        var sourceMediasCode = ((ForeignMedium) entity).ForeignMechanicalNumber;

                        localizedMediumManagementStatus = ManagementLogMessage.ForeignMediumStatusChangeAssignedToPerson;

                        this.loggingManager.CreateNewManagementLog(string.Format(localizedMediumManagementStatus, entity.Lockingplan.LockingplanNumber, sourceMediasCode, mediumIdentification, oldStatusName, newStatusName, assignedToPersonMessage));
                        return;
                    }
                    
                    // This is reached for electronic and mechanical media. If the medium is none
                    // of the three types, both texts are still empty, and the format string passed
                    // is empty.
                    this.loggingManager.CreateNewManagementLog(string.Format(localizedMediumManagementStatus, entity.Lockingplan.LockingplanNumber, mediumIdentification, oldStatusName, newStatusName, assignedToPersonMessage));
                    return;
                }

                if (entity is ElectronicMediumBase)
                {
                    mediumIdentification = ((ElectronicMediumBase) entity).MediumCode.ToString();
                    localizedMediumManagementStatus = ManagementLogMessage.ElectronicMediumStatusChange;
                }
                else if (entity is MechanicalMedium)
                {
                    mediumIdentification = ((MechanicalMedium) entity).MechanicalMediaId.ToString();
                    localizedMediumManagementStatus = ManagementLogMessage.MechanicalMediumStatusChange;
                }
                else if (entity is ForeignMedium) //Foreign..
                {
                    mediumIdentification = ((ForeignMedium) entity).ForeignMediumCode;
                    var sourceMediasCode = ((ForeignMedium) entity).ForeignMechanicalNumber;

                    localizedMediumManagementStatus = ManagementLogMessage.ForeignMediumStatusChange;

                    this.loggingManager.CreateNewManagementLog(string.Format(localizedMediumManagementStatus, entity.Lockingplan.LockingplanNumber, sourceMediasCode, mediumIdentification, oldStatusName, newStatusName));
                    return;
                }

                // Non-issued status change for electronic or mechanical media. It has no person
                // argument.
                this.loggingManager.CreateNewManagementLog(string.Format(localizedMediumManagementStatus, entity.Lockingplan.LockingplanNumber, mediumIdentification, oldStatusName, newStatusName));
            }
        }
        #endregion

        #region MediumTimeProfile

        #region Properties

        public IEntityManipulator<MediumTimeProfile, int> MediumTimeProfileManipulator { get; private set; }

        #endregion

        /// <summary>
        /// Gets all MediumTimeProfiles of the currently active lockingplan.
        /// </summary>
        public IEnumerable<MediumTimeProfile> GetMediumTimeProfilesForCurrentLockingPlan() 
            => this.mediumTimeProfileRepository.AllForLockingplan(this.UserManager.GetCurrentLockingplanId());

		/// <summary>
		/// Gets all MediumTimeProfiles of the currently active lockingplan including their time zones and access profiles.
		/// </summary>
		public IEnumerable<MediumTimeProfile> GetMediumTimeProfilesWithDetailsForCurrentLockingPlan()
        {
            var lockingPlanId = this.UserManager.GetCurrentLockingplanId();

            return this.GetMediumTimeProfilesWithDetailsForLockingPlan(lockingPlanId);
        }

        /// <summary>
        /// Time zones and access profiles are loaded eagerly. The query is not materialized.
        /// </summary>
        public IEnumerable<MediumTimeProfile> GetMediumTimeProfilesWithDetailsForLockingPlan(int lockingplanId) 
            => this.mediumTimeProfileRepository.AllForLockingplanIncluding(lockingplanId, mt => mt.TimeZones, mt => mt.AccessProfiles);

		/// <summary>
		/// Gets the MediumTimeProfile with all properties loaded eagerly from the database.
		/// </summary>
		/// <param name="id">The id of the medium time profile.</param>
		/// <returns>The medium time profile with the specified id with all properties loaded eagerly.</returns>
		public MediumTimeProfile GetMediumTimeProfileIncludingDetails(int mediumTimeProfileId)
            => this.mediumTimeProfileRepository.AllForLockingplanIncluding(this.UserManager.GetCurrentLockingplanId(), mt => mt.TimeZones, mt => mt.AccessProfiles)
                                               .FirstOrDefault(mt => mt.Id == mediumTimeProfileId);

        /// <summary>
        /// Gets the time profile with all properties loaded eagerly from the database.
        /// </summary>
        /// <param name="id">The id of the time profile.</param>
        /// <returns>The time profile with the specified id with all properties loaded eagerly.</returns>
        public TimeProfile GetTimeProfileIncludingDetails(int timeProfileId) 
            => this.GetMediumTimeProfileIncludingDetails(timeProfileId);

        /// <summary>
        /// Gets the time profile Ids and Names in a dictionary.
        /// </summary>
        /// <param name="refresh">if set to <c>true</c> then a refresh of the cache, else loading from cache. Default is <c>false</c>.</param>
        /// <returns>A time profile ids and names dictionarry (id, name).</returns>
        public IDictionary<int, string> GetTimeProfileIdsAndNames(bool refresh = false)
        {
            if (refresh)
            {
                this.preloadedTimeProfileNames = null;
            }

            var lockingPlanId = this.UserManager.GetCurrentLockingplanId();

            // The names are cached after the first call. Only refresh forces a new query.
            return this.preloadedTimeProfileNames ??
                   (this.preloadedTimeProfileNames = this.mediumTimeProfileRepository.AllForLockingplan(lockingPlanId)
                                                                               .Select(mtp => new { mtp.Id, mtp.Name })
                                                                               .ToDictionary(x => x.Id, x => x.Name));
        }

        /// <summary>
        /// Creates a new <see cref="MediumTimeProfile"/> with Default state, which includes the default values for a new MediumTimeProfile. The new MediumTimeProfile will not be inserted automatically.
        /// </summary>
        /// <returns>A new media time profile</returns>
        public MediumTimeProfile CreateNewMediumTimeProfile()
        {
            MediumTimeProfile newProfile;

            var philospophy = this.UserManager.GetCurrentLockingPlanPhilosophy();

            // The profile subtype depends on the philosophy of the current locking plan. Any
            // philosophy not listed here throws NotSupportedException, so a new philosophy must be
            // added to this switch.
            switch (philospophy)
            {
                    case Philosophy.Standard:
                    case Philosophy.Focus:
                        newProfile = this.mediumTimeProfileRepository.CreateNew<Data.Model.TimeProfiles.StandardAndFocus.StandardAndFocusMediumTimeProfile>();
                    break;
                    case Philosophy.FocusPro:
                         newProfile = this.mediumTimeProfileRepository.CreateNew<Data.Model.TimeProfiles.FocusProMediumTimeProfile>();
                    break;
                    default:
                    throw new NotSupportedException();
            }


            // Set this before the time zones are built, so the new profile already belongs to the
            // current locking plan when it is returned. The caller still has to insert it.
            newProfile.LockingplanId = this.UserManager.GetCurrentLockingplanId();

            // Prepare preset TimeZones ("To be defined" / default "Active")
            var toBeDefined = CreateNewToBeDefinedTimeZone(); 
            var active = CreateNewTimeZone();

            newProfile.TimeZones = new Collection<TimeZone>
                                   {
                                       toBeDefined,
                                       active
                                   };

            

            // Pads the profile with inactive time zones until it reaches TimeZonesCountMax. The
            // first two slots are always "to be defined" and then "active". If the maximum is two
            // or less, no inactive zones are added.
            while (newProfile.TimeZones.Count < newProfile.TimeZonesCountMax)
            {
                newProfile.TimeZones.Add(CreateNewInactiveTimeZone());
            }

            // Only the preset active zone is switched on for every day. The "to be defined" zone
            // and all padding zones are switched off for every day, so a new profile grants access
            // only through the active zone.
            foreach (var tz in newProfile.TimeZones)
            {
                bool isActive = tz == active;
                foreach (var day in TimeZoneHelper.Days)
                {
                    tz.SetActive(day, isActive);
                }
            }

            return newProfile;  
        }

        /// <summary>
        /// Inserts or updates the specified MediumTimeProfile.
        /// </summary>
        /// <param name="mediumTimeProfile">The MediumTimeProfile to be inserted or updated.</param>
        public void InsertOrUpdateMediumTimeProfile(MediumTimeProfile mediumTimeProfile) 
            => this.mediumTimeProfileRepository.InsertOrUpdate(mediumTimeProfile);

        /// <summary>
        /// Reverts changes on the supplied Transponder Medium Time Profile
        /// </summary>
        /// <param name="mediumTimeProfile">The MediumTimeProfile to be reverted</param>
        public void RevertMediumTimeProfileChanges(MediumTimeProfile mediumTimeProfile)
        {
            // Each time zone is reverted first, then the profile itself. ToArray takes a snapshot,
            // because reverting a time zone that was never saved may remove it from the collection
            // while the loop runs.
            if (mediumTimeProfile.TimeZones != null)
            {
                // Revert changes of every "sub" TimeZone. Works also with new TimeZones.
                foreach (var timeZone in mediumTimeProfile.TimeZones.ToArray())
                {
                    this.RevertTimeZoneChanges(timeZone);
                }

            }

            this.mediumTimeProfileRepository.RevertChanges(mediumTimeProfile);
        }

        /// <summary>
        /// Deletes the specified MediumTimeProfile.
        /// </summary>
        /// <param name="mediumTimeProfile">The MediumTimeProfile to be deleted.</param>
        public void DeleteMediumTimeProfile(MediumTimeProfile mediumTimeProfile) 
            => this.mediumTimeProfileRepository.Delete(mediumTimeProfile.Id);

        /// <summary>
        /// Validates the specified MediumTimeProfile using the repository's validator.
        /// <para>The validation depends on the properties <see cref="IEntity.EntityState"/> and <see cref="IEntity.ValidationState"/> of the MediumTimeProfile.</para>
        /// </summary>
        /// <param name="entity">The MediumTimeProfile to be validated.</param>
        /// <returns>The <see cref="ValidationResult{MediumTimeProfile}"/> containing information about the validation.</returns>
        public ValidationResult<MediumTimeProfile> ValidateMediumTimeProfile(MediumTimeProfile mediumTimeProfile) 
            => this.mediumTimeProfileRepository.Validate(mediumTimeProfile);

        /// <summary>
        /// Validates the specified MediumTimeProfile property using the repository's validator.
        /// <para>The validation depends on the properties <see cref="IEntity.EntityState"/>,<see cref="IEntity.ValidationState"/> of the MediumTimeProfile.</para>
        /// </summary>
        /// <param name="mediumTimeProfile">The MediumTimeProfile to be validated.</param>
        /// <returns>The <see cref="ValidationResult<MediumTimeProfile>"/> containing information about the validation.</returns>
        public ValidationResult<MediumTimeProfile> ValidateMediumTimeProfileProperty(MediumTimeProfile mediumTimeProfile, System.Linq.Expressions.Expression<Func<MediumTimeProfile, object>> propertyDescriptor) 
            => this.mediumTimeProfileRepository.ValidateProperty(mediumTimeProfile, propertyDescriptor);

        /// <summary>
        /// Determines whether the specified medium time profile can be deleted.
        /// </summary>
        /// <param name="MediumTimeProfile">The medium time profile to determine if it is deletable.</param>
        /// <returns>
        /// A <see cref="ValidationResult<MediumTimeProfile>"/>, which contains all dependencies of the MediumTimeProfile.
        /// <para>Also the property <see cref="ValidationResult<MediumTimeProfile>.IsValid"/> indicates, whether the MediumTimeProfile is deletable or not.</para>
        /// </returns>
        public ValidationResult<MediumTimeProfile> CanDeleteMediumTimeProfile(MediumTimeProfile mediumTimeProfile) 
            => this.mediumTimeProfileRepository.CanDelete(mediumTimeProfile);

        /// <summary>
        /// Gets the AccessProfiles associated with the TimeProfile
        /// </summary>
        /// <param name="timeProfileId">Time profile Id</param>
        /// <returns>All AccessProfiles for the given TimeProfile</returns>
        public IEnumerable<AccessProfile> GetTimeProfileAccessProfiles(int timeProfileId)
        {
            var lockingPlanId = this.UserManager.GetCurrentLockingplanId();

            var tp = this.mediumTimeProfileRepository.AllForLockingplanIncluding(lockingPlanId, m => m.AccessProfiles).SingleOrDefault(m => m.Id == timeProfileId);

            if (tp == null)
            {
                // A time profile that is not in the current locking plan yields an empty array,
                // never null.
                return new AccessProfile[0];
            }

            return tp.AccessProfiles;
        }

        /// <summary>
        /// Get Collection of media ids which will be affected by time profile changes
        /// </summary>
        /// <param name="timeProfileId">Time profile Id</param>
        /// <returns>Media ids adjusted by time profile</returns>
        public IEnumerable<int> GetAffectedMediaIdsForMediumTimeProfile(int timeProfileId)
        {
            var lockingPlanId = this.UserManager.GetCurrentLockingplanId();

            // access profiles directly assigned
            var assignedMediaIds = this.AccessProfileRepository.AllForLockingplan(lockingPlanId)
                                                               .Include(ap => ap.AssignedMedia)
                                                               .Where(ap => ap.MediumTimeProfileId.HasValue && ap.MediumTimeProfileId == timeProfileId)
                                                               .SelectMany(p => p.AssignedMedia)
                                                               .Select(am => am.Id)
                                                               .Distinct()
                                                               .ToArray();

            // Invariant culture, so that the id text matches the OriginalValue strings stored in
            // the change records. For example, 1234 becomes "1234", with no group separator.
            var timeProfileIdStr = timeProfileId.ToString(CultureInfo.InvariantCulture);

            // access profiles in BO changes to assign media which has THIS access profile:
            var boChangesMediaIds = this.entityChangeRepository.AllUnfinishedForLockingPlan(lockingPlanId, 1)
                                                               .Where(c => c.ChangeTypeId == (int)ChangeType.AccessProfile_MediumTimeProfile 
                                                                            && c.OriginalValue.Trim() == timeProfileIdStr
                                                                            && c.MediumId.HasValue)
                                                               .Select(c => c.MediumId.Value)
                                                               .ToArray();

            // access profiles (created in BO also) assigned to media 
            var accessProfileIds = this.AccessProfileRepository.AllForLockingplan(lockingPlanId)
                                                               .Where(p => p.MediumTimeProfileId.HasValue && p.MediumTimeProfileId == timeProfileId)
                                                               .Select(ap => ap.Id)
                                                               .ToArray()
                                                               .Select(s => s.ToString(CultureInfo.InvariantCulture));

            // Empty OriginalValue entries are excluded, so change records that carry no access
            // profile id never match.
            var mediaIdsFromAccessProfilesCreatedInBO = this.entityChangeRepository.AllUnfinishedForLockingPlan(lockingPlanId, 1)
                                                                                   .Where(c => c.ChangeTypeId == (int)ChangeType.Medium_AccessProfiles 
                                                                                                && c.OriginalValue.Trim() != string.Empty 
                                                                                                && accessProfileIds.Contains(c.OriginalValue.Trim()) 
                                                                                                && c.MediumId.HasValue)
                                                                                    .Select(c => c.MediumId.Value)
                                                                                    .ToArray();

            // Union drops duplicates. A medium that is both directly assigned and named in pending
            // change records appears only once. For example, {3,5} ∪ {5} ∪ {7} gives {3,5,7}.
            return assignedMediaIds.Union(boChangesMediaIds).Union(mediaIdsFromAccessProfilesCreatedInBO);
        }

        /// <summary>
        /// Gets all AccessProfiles without MediumTimeProfile
        /// </summary>
        /// <returns>All AccessProfiles without MediumTimeProfile</returns>
        public IEnumerable<AccessProfile> GetAllAccessProfilesWithoutMediumTimeProfile()
        {
            var lockingPlanId = this.UserManager.GetCurrentLockingplanId();

            return this.AccessProfileRepository.AllForLockingplan(lockingPlanId)
                                               .Where(a => a.MediumTimeProfile == null)
                                               .ToList();
        }

        /// <summary>
        /// Resolves Access Rights Assignment. Restores the assignment of TimeProfile to AccessProfiles. For Example after Access profile operations (undo/revert) 
        /// </summary>
        /// <param name="entity">MediumTimeProfile</param>
        /// <param name="assignedAccessProfiles">Assigned access profiles</param>
        public void ResolveAccessRightsAssignment(MediumTimeProfile entity, IEnumerable<AccessProfile> assignedAccessProfiles)
        {
            // Both arguments are required. Null throws before the collection is touched.
            if (entity == null)
                throw new ArgumentNullException("entity");

            if (assignedAccessProfiles == null)
                throw new ArgumentNullException("assignedAccessProfiles");

            // The collection is created when missing, then cleared and refilled, so afterwards it
            // holds exactly the given profiles in their given order.
            if (entity.AccessProfiles == null)
                entity.AccessProfiles = new Collection<AccessProfile>();

            // clear allowed access profiles
            entity.AccessProfiles.Clear();

            // assign allowed access profiles
            foreach (var accessProfile in assignedAccessProfiles)
            {
                entity.AccessProfiles.Add(accessProfile);
            }
        }

        /// <summary>
        /// Reloads the time profile entity.
        /// </summary>
        /// <param name="entity">The time profile entity.</param>
        public void ReloadMediumTimeProfile(MediumTimeProfile entity) 
            => this.mediumTimeProfileRepository.Reload(entity);

        /// <summary>
        /// Gets the initialization medium details.
        /// </summary>
        /// <param name="medium">The initialization medium.</param>
        /// <returns>Tuple List with Electronic Component, Entry Point and information is electronic component has different priority (is destiny)</returns>
        public IEnumerable<Tuple<ElectronicComponent, EntryPoint, MechanicalComponent, bool>> GetInitializationMediumDetails(InitializationMedium medium)
        {
            return this.MediaRepository.GetInitializationMediumDetails(medium);
        }

        /// <summary>
        /// Inserts the initialization medium result.
        /// </summary>
        /// <param name="result">The initialization medium result.</param>
        public void InsertInitializationMediumResult(InitializationMediumResult result)
        {
            // Single throws if the medium id is not an initialization medium of the current
            // locking plan. The result is added and saved through UpdateMedium, which rejects new
            // media.
            var medium = this.GetAllInitializationMediaFullDetailsForCurrentLockingPlan().Single(m => m.Id == result.MediumId);

            medium.InitializationResults.Add(result);
            this.UpdateMedium(medium);
        }
        #endregion

        #region TimeZone

        #region Properties

        public IEntityManipulator<TimeZone, int> TimeZoneManipulator{ get; private set; }

        #endregion

        /// <summary>
        /// Creates a new TimeZone with Default state, which includes the default values for a new TimeZone. The new TimeZone will not be inserted automatically.
        /// </summary>
        /// <returns>A new TimeZone</returns>
        public TimeZone CreateNewTimeZone()
        {
            var newTimeZone = this.timeZoneRepository.CreateNew();

            // Create default time ranges
            newTimeZone.Time1 = new TimeRange();
            newTimeZone.Time2 = new TimeRange();
            newTimeZone.Time3 = new TimeRange();

            // Active
            newTimeZone.TimeZoneStateId = TimeZoneState.Limited;

            return newTimeZone;
        }

        private TimeZone CreateNewToBeDefinedTimeZone()
        {
            var newTimeZone = CreateNewTimeZone();

        // Time 1 ends at the maximum time
        newTimeZone.Time1.EndTime = TimeRange.MaximumTime;  

            // To be defined
            newTimeZone.TimeZoneStateId = TimeZoneState.ToBeDefined;

            return newTimeZone;
        }

        private TimeZone CreateNewInactiveTimeZone()
        {
            var newTimeZone = CreateNewTimeZone();

            // Inactive
            newTimeZone.TimeZoneStateId = TimeZoneState.Inactive;

            return newTimeZone;
        }

        /// <summary>
        /// Deletes the specified TimeZone.
        /// </summary>
        public void DeleteTimeZone(TimeZone timeZone) 
            => this.timeZoneRepository.Delete(timeZone.Id);

        /// <summary>
        /// Reverts changes made in the specified timeZone.
        /// </summary>
        /// <param name="timeZone">The TimeZone to be reverted.</param>
        public void RevertTimeZoneChanges(TimeZone timeZone) 
            => this.timeZoneRepository.RevertChanges(timeZone);

        /// <summary>
        /// Determines whether the specified TimeZone can be deleted.
        /// </summary>
        /// <param name="timeZone">The TimeZone to determine if it is deletable.</param>
        /// <returns>
        /// A <see cref="ValidationResult{TimeZone}"/>, which contains all dependencies of the TimeZone.
        /// <para>Also the property <see cref="ValidationResult{TimeZone}.IsValid"/> indicates, whether the TimeZone is deletable or not.</para>
        /// </returns>
        public ValidationResult<TimeZone> CanDeleteTimeZone(TimeZone timeZone) 
            => this.timeZoneRepository.CanDelete(timeZone);

		/// <summary>
		/// Gets the TimeZoneStates Ids and Names in a dictionary.
		/// </summary>
		/// <returns>A TimeZoneStates ids and names dictionarry (id, name).</returns>
		public IDictionary<int, string> GetTimeZoneStateIdsAndNames(bool refresh = false) 
			=> this.preloadedTimeZoneStates = refresh || this.preloadedTimeZoneStates == null ? StaticTableHelper.GetTableIdToNameMapping(typeof(TimeZoneState)) : this.preloadedTimeZoneStates;

        /// <summary>
        /// Validates the specified TimeZone using the repository's validator.
        /// <para>The validation depends on the properties <see cref="IEntity.EntityState"/> and <see cref="IEntity.ValidationState"/> of the TimeZone.</para>
        /// </summary>
        /// <param name="timeZone">The TimeZone to be validated.</param>
        /// <returns>The <see cref="ValidationResult{TimeZone}"/> containing information about the validation.</returns>
        public ValidationResult<TimeZone> ValidateTimeZone(TimeZone timeZone) 
            => this.timeZoneRepository.Validate(timeZone);

        /// <summary>
        /// Validates the specified TimeZone property using the repository's validator.
        /// <para>The validation depends on the properties <see cref="IEntity.EntityState"/> and <see cref="IEntity.ValidationState"/> of the TimeZone.</para>
        /// </summary>
        /// <param name="timeZone">The TimeZone to be validated.</param>
        /// <returns>The <see cref="ValidationResult{TimeZone}"/> containing information about the validation.</returns>
        public ValidationResult<TimeZone> ValidateTimeProfileProperty(TimeZone timeZone, System.Linq.Expressions.Expression<Func<TimeZone, object>> propertyDescriptor) 
            => this.timeZoneRepository.ValidateProperty(timeZone, propertyDescriptor);
        #endregion

        #region MediumCapacity

        /// <summary>
        /// Gets the MediumCapacity specified by id from the table from the database.
        /// </summary>
        /// <returns>The MediumCapacity given by id.</returns>
        public MediumCapacity GetMediumCapacity(int mediumCapacityId) 
            => this.mediumCapacityRepository.Find(mediumCapacityId);

        /// <summary>
        /// Validates the specified MediumCapacity using the repository's validator.
        /// <para>The validation depends on the properties <see cref="IEntity.EntityState"/> and <see cref="IEntity.ValidationState"/> of the MediumCapacity.</para>
        /// </summary>
        /// <param name="mediumCapacity">The MediumCapacity to be validated.</param>
        /// <returns>The <see cref="ValidationResult{MediumCapacity}"/> containing information about the validation.</returns>
        public ValidationResult<MediumCapacity> ValidateMediumCapacity(MediumCapacity mediumCapacity) 
            => this.mediumCapacityRepository.Validate(mediumCapacity);

        #endregion

        #region Helper Methods

        /// <summary>
        /// Gets the functional status (key type) ids and names.
        /// </summary>
        /// <returns></returns>
        public IDictionary<int, string> GetFunctionalStatusIdsAndNames() => PreloadedFunctionalStatus;

        /// <summary>
        /// Gets the service function ids and names.
        /// </summary>
        /// <returns>ServiceFunction</returns>
        public IDictionary<int, string> GetServiceFunctionIdsAndNames() => PreloadedServiceFunction;

        public IDictionary<int, string> GetKeyTypeIdsAndName() => PreloadedKeyType;

        public IDictionary<int, string> GetMultiApplicationIdsAndName() => PreloadedMultiApplications;

        /// <summary>
        /// Unassign people from electronic media while import data to clean up wrong references
        /// </summary>
        /// <param name="lockingPlanId">The lockingPlan Id.</param>
        public void UnassignPeopleFromMediaInLockingPlan(int lockingPlanId)
        {
            // ToArray materializes the media before they are modified, so the loop does not change
            // entities while the query is still running. Each medium loses its person and goes
            // back to status New.
            foreach (var m in this.MediaRepository.AllForLockingplan(lockingPlanId).ToArray())
            {
                m.PersonId = null;
                m.MediumManagementStatusId = MediaManagementStatus.Delivered;
            }
        }

        public ValidationResult<Medium> CanDeleteMedium(Medium entity)
        {
            return this.MediaRepository.CanDelete(entity);
        }

        public void DeleteMedium(int id)
        {
            this.MediaRepository.Delete(id);
        }

        public void RevertChangesOnMedium(Medium entity)
        {
            this.MediaRepository.RevertChanges(entity);
        }
        
        /// <summary>
        /// Updates the selected IsKilled property of all  ids.
        /// </summary>
        /// <param name="ids">The ids which value is to be updated..</param>
        /// <param name="newValue">the new value of IsKilled.</param>
        public void UpdateIsKilled(IEnumerable<int> ids, bool newValue)
        {
            // ToDictionary throws if ids contains the same id twice. The dictionary serves only as
            // a fast membership lookup.
            Dictionary<int, int> wantedMedias = ids.ToDictionary(i => i, i => i);

            IQueryable<FocusPlusElectronicMedium> medias = this.MediaRepository.All.OfType<FocusPlusElectronicMedium>();

            // Only media whose IsKilled differs from newValue are enumerated, so media already in
            // the wanted state are skipped. This covers media of all locking plans.
            medias = newValue ? medias.Where(m => m.IsKilled == false) : medias.Where(m => m.IsKilled == true);

            foreach (var medium in medias)
            {
                if (wantedMedias.ContainsKey(medium.Id))
                {
                    medium.IsKilled = newValue;
                }
            }
        }

        #endregion
    }
}
