using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using ObroRio.EasyAccess.Common.Services.Manipulators;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.ModelExtensions;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Calendars;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.LockingPlans;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.DataLayer.Resolvers;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using Utility.Logging;
using Lockingplan = ObroRio.EasyAccess.Data.Model.LockingPlans.Lockingplan;

namespace ObroRio.EasyAccess.Common.Services
{
    /// <summary>
    /// Manager for lockingplans for manipulation and management purposes.
    /// </summary>
    public class LockingplanManager : ILockingplanManager
    {
        private readonly ILockingplanRepository lockingplanRepository;
        private readonly ICurrentUserManager userManager;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IMechanicalSystemRepository mechanicalSystemRepository;
        private readonly IPlanningTypeRepository planningTypeRepository;
        private readonly IMediaPhilosophyRepository mediaPhilosophyRepository;
        private readonly ICalendarHolidayTypeRepository calendarHolidayTypeRepository;
        private readonly ILogger logger;

        /// <summary>
        /// These caches start empty and are filled on first request; passing refresh as true drops
        /// the cached value so the next read reloads it from the repository.
        /// </summary>
        private IEnumerable<MechanicalSystem> preloadedMechanicalSystems = null;
        private IEnumerable<PlanningType> preloadedPlanningTypes = null;
        private IDictionary<int, string> preloadedMediaPhilosophy = null;
        private IDictionary<int, string> preloadedMechanicalSystem = null;
        private IDictionary<int, string> preloadedPlanningType = null;

        /// <summary>
        /// Inititalizes a new instance of the <see cref="LockingplanManager"/> class.
        /// </summary>
        /// <param name="lockingplanRepository">Locking plan repository for data access.</param>
        /// <param name="userManager">User manager for current user relevant data retrieval.</param>
        public LockingplanManager(ILockingplanRepository lockingplanRepository, ICurrentUserManager userManager, IRepositoryFactory repositoryFactory, ICalendarHolidayTypeRepository holidayTypeRepository, ILogger logger)
        {
            this.lockingplanRepository = lockingplanRepository;
            this.userManager = userManager;
            // The manipulator receives this manager, so it is created here before the remaining
            // repositories are resolved; it must not rely on them during its own construction.
            LockingplanManipulator = new LockingPlanManipulator(this);
            this.repositoryFactory = repositoryFactory;
            // These three repositories are resolved once from the factory and kept for the
            // lifetime of this manager, which also holds the cached lookup lists built from them.
            mechanicalSystemRepository = this.repositoryFactory.Resolve<IMechanicalSystemRepository>();
            planningTypeRepository = this.repositoryFactory.Resolve<IPlanningTypeRepository>();
            mediaPhilosophyRepository = this.repositoryFactory.Resolve<IMediaPhilosophyRepository>();
            calendarHolidayTypeRepository = holidayTypeRepository;
            this.logger = logger;
        }

        /// <summary>
        /// Gets the locking plan manipulator.
        /// </summary>
        public IEntityManipulator<Lockingplan, int> LockingplanManipulator { get; private set; }
        /// <summary>
        /// Validates the specified locking plan.
        /// </summary>
        /// <param name="person">Locking plan.</param>
        /// <returns><see cref="ValidationResult"/> containing all found validation issues.</returns>
        public ValidationResult<Lockingplan> ValidateLockinplan(Lockingplan person)
        {
            return lockingplanRepository.Validate(person);
        }

        /// <summary>
        /// Validates the locking plan for a specified property.
        /// </summary>
        /// <param name="lockingPlan">Locking plan to validate.</param>
        /// <param name="propertyDescriptor">Property to validate as 'x => x.Property'.</param>
        /// <returns><see cref="ValidationResult"/> containing all found validation issues related to the specified property.</returns>
        public ValidationResult<Lockingplan> ValidateLockingplanProperty(Lockingplan lockingPlan, System.Linq.Expressions.Expression<Func<Lockingplan, object>> propertyDescriptor)
        {
            return lockingplanRepository.ValidateProperty(lockingPlan, propertyDescriptor);
        }

        /// <summary>
        /// Reverts changes done on the specified entity.
        /// </summary>
        /// <param name="untypedEntity">Entity to be reverted.</param>
        public void RevertChanges(object untypedEntity)
        {
            lockingplanRepository.RevertChanges(untypedEntity);
        }

        /// <summary>
        /// Gets the details of the current locking plan the user has set.
        /// </summary>
        /// <returns>Located locking plan.</returns>
        public Lockingplan GetCurrentLockingplanDetails()
        {
            var currentLockingPlanId = userManager.GetCurrentLockingplanId();
            return GetLockingplanWithDetails(currentLockingPlanId);
        }

        /// <summary>
        /// Gets a locking plan with its details. Returns null if loading fails.
        /// </summary>
        /// <param name="lockingplanId">Id of the Lockingplan</param>
        public Lockingplan GetLockingplanWithDetails(int lockingplanId)
        {
            // Any loading failure is logged and turned into null, so callers must check for null
            // instead of catching exceptions.
            try
            {
                return lockingplanRepository.GetLockingplanWithDetails(lockingplanId);
            }
            catch (Exception exception)
            {
                logger.Error($"{this}: GetLockingplanWithDetails failed. {exception}");
                return null;
            }
        }

        /// <summary>
        /// Returns the current plan together with its holiday types. Unlike
        /// GetLockingplanWithDetails, failures here are not caught and reach the caller.
        /// </summary>
        public Tuple<Lockingplan, IEnumerable<CalendarHolidayType>> GetLockingPlanWithHolidayTypeDetails()
        {
            var currentLockingPlanId = userManager.GetCurrentLockingplanId();

            var lockingPlan = lockingplanRepository.GetLockingplanWithDetails(currentLockingPlanId);
            // Both lookups use the same plan id read once above, so the plan and its holiday types
            // always belong to the same plan.
            var allHolidayTypeIds = calendarHolidayTypeRepository.GetAllHolidayTypesForLockingPlanWithDetails(currentLockingPlanId);
            var lockingplanWithHolidayIds =
                new Tuple<Lockingplan, IEnumerable<CalendarHolidayType>>(lockingPlan, allHolidayTypeIds);
            return lockingplanWithHolidayIds;
        }

        public void UpdateLockingPlan(Lockingplan entity)
        {
            lockingplanRepository.InsertOrUpdate(entity);
        }

        /// <summary>
        /// Gets a collection of locking plans that are available to the current user. Locking plan numbers are sorted.
        /// </summary>
        /// <returns>Collection of locking plans.</returns>
        public IEnumerable<LockingPlanInfo> GetAvailableLockingPlans()
        {
            // Default view: no demo filter, and plans are shown whether imported or not.
            return GetAvailableLockingPlans(false, true);
        }

        /// <summary>
        /// Gets a collection of locking plans that are available to the current user. Locking plan numbers are sorted.
        /// </summary>
        /// <returns>Collection of locking plans.</returns>
        public IEnumerable<LockingPlanInfo> GetAvailableLockingPlans(bool demoPlanOnly, bool licensedMechanik)
        {
            // The plans are first limited to those the current user may access; the optional
            // filters below only narrow that set further.
            var allowedLockingplans = lockingplanRepository.GetAvailableLockingPlansForUser(userManager.GetCurrentUserId());

            if (demoPlanOnly)
            {
                allowedLockingplans = allowedLockingplans.Where(lp => lp.IsDemoPlan);
            }

            if (!licensedMechanik)
            {
                // Without a licensed mechanik only imported plans are kept. For example, with
                // demoPlanOnly true as well, only demo plans that are also imported remain.
                allowedLockingplans = allowedLockingplans.Where(lp => lp.Imported);
            }

            // Imported plans sort first because false orders before true in the key !Imported,
            // then by plan number inside each group. The result is a lazy projection and is
            // evaluated again on each enumeration.
            return allowedLockingplans.OrderBy(lp => !lp.Imported).ThenBy(lp => lp.LockingplanNumber).Select(l => new LockingPlanInfo { Id = l.Id, LockingPlanNumber = l.LockingplanNumber, Name = l.Name, IsImported = l.Imported, Philosophy = l.GetPhilosophy()});
        }

        public IEnumerable<LockingPlanInfo> GetAllLockingplanInfos()
        {
            return GetAllLockingplanInfos(false, true);
        }

        public IEnumerable<LockingPlanInfo> GetAllLockingplanInfos(bool demoPlanOnly, bool licensedMechanik)
        {
            // The argument here is true while GetAllLockingPlans passes false; this list is not
            // limited to the current user.
            var allowedLockingplans = lockingplanRepository.GetAllLockingPlans(true);

            if (demoPlanOnly)
            {
                allowedLockingplans = allowedLockingplans.Where(lp => lp.IsDemoPlan);
            }

            if (!licensedMechanik)
            {
                allowedLockingplans = allowedLockingplans.Where(lp => lp.Imported);
            }

            // ToList materialises the filtered plans before sorting and projecting, so
            // GetPhilosophy runs on loaded objects rather than inside the query.
            return allowedLockingplans.ToList().OrderBy(lp => !lp.Imported).ThenBy(lp => lp.LockingplanNumber).Select(lp => new LockingPlanInfo { Id = lp.Id, LockingPlanNumber = lp.LockingplanNumber, Name = lp.Name, IsImported = lp.Imported, Philosophy = lp.GetPhilosophy() });
        }

        public IEnumerable<Lockingplan> GetAllLockingPlans()
        {
            var allowedLockingplans = lockingplanRepository.GetAllLockingPlans(false);
            return allowedLockingplans.ToList();
        }
        /// <summary>
        /// Gets a locking plan by the given id.
        /// </summary>
        /// <returns>Lockingplan with the given id.</returns>
        public Lockingplan GetLockingplanById(int lockingplanId)
        {
            return lockingplanRepository.Find(lockingplanId);
        }

        /// <summary>
        /// Creates a new locking plan entity.
        /// </summary>
        /// <returns>New locking plan.</returns>
        public Lockingplan CreateNewLockingPlan()
        {
            return lockingplanRepository.CreateNew();
        }

        /// <summary>
        /// Gets a dictionary containing the ids and names of the media philosophies.
        /// </summary>
        /// <param name="refresh">True if repository should be refreshed, otherwise false.</param>
        /// <returns>Dictionary containing a view over all media philosophy names available.</returns>
        public IDictionary<int, string> GetMediaPhilosophyIdsAndNames(bool refresh = false)
        {
            if (refresh)
            {
                preloadedMediaPhilosophy = null;
            }

            // An empty dictionary is not null and stays cached; only a null result triggers a new
            // load on the next call.
            return preloadedMediaPhilosophy ?? (preloadedMediaPhilosophy = mediaPhilosophyRepository.GetIdsAndNamesDictionary());
        }

        public IEnumerable<MechanicalSystem> GetAllMechanicalSystems(bool refresh = false)
        {
            if (refresh)
            {
                preloadedMechanicalSystems = null;
            }

            // ToList takes a snapshot, so later changes in the repository are seen only after a
            // call with refresh set to true.
            return preloadedMechanicalSystems ??
                   (preloadedMechanicalSystems = mechanicalSystemRepository.All.ToList());
        }

        public IEnumerable<PlanningType> GetAllPlanningTypes(bool refresh = false)
        {
            if (refresh)
            {
                preloadedPlanningTypes = null;
            }

            return preloadedPlanningTypes ?? (preloadedPlanningTypes = planningTypeRepository.All.ToList());
        }

        public IDictionary<int, string> GetMechanicalSystemIdsAndNames(bool refresh = false)
        {
            if (refresh)
            {
                preloadedMechanicalSystem = null;
            }

            return preloadedMechanicalSystem ?? (preloadedMechanicalSystem = mechanicalSystemRepository.GetIdsAndNamesDictionary());
        }

        public IDictionary<int, string> GetPlanningTypeIdsAndNames(bool refresh = false)
        {
            if (refresh)
            {
                preloadedPlanningType = null;
            }

            return preloadedPlanningType ?? (preloadedPlanningType = planningTypeRepository.GetIdsAndNamesDictionary());
        }
    }
}
