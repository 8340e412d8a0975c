/*
 * Manages locking components and door groups by delegating to repositories that the constructor
 * resolves from a factory, several of them scoped to the current locking plan's philosophy. The
 * constructor then builds the entity manipulators and passes them this instance, so they work
 * through the same repositories. Validation and reverting are passed straight to the matching
 * repository. UpdateComponent persists only components that already exist, and EndEdit writes a
 * management log entry when a component's status differs from its stored original. The door group
 * queries filter by locking plan, can skip change tracking, and are run at once with ToList.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Localization.Services;
using ObroRio.EasyAccess.Common.Services.AccessRights;
using ObroRio.EasyAccess.Common.Services.Manipulators;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.AccessProfiles;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Calendars;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Components;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Jobs;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Matrix;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Media;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Visualization;
using ObroRio.EasyAccess.Data.DataLayer.Resolvers;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Components;
using Utility.Logging;

namespace ObroRio.EasyAccess.Common.Services
{
	public partial class ComponentsManager : IComponentsManager, ITimeProfileManager, ITimeZoneManager
	{
		public const int OrderStepDelimiter = 100;

		private readonly IAccessRightsManager accessRightsManager;

		private readonly ILoggingManager loggingManager;

		private readonly ILogger logger;

		private readonly IConceptPositionRepository conceptPositionRepository;

		private readonly IComponentTimeProfileRepository componentTimeProfileRepository;

		private readonly ITimeZoneRepository timeZoneRepository;

		private readonly IEntryPointMapPositionRepository entryPointMapPositionRepository;

		private readonly IComponentStatusRepository componentStatusRepository;

		private readonly IDoorGroupRepository doorGroupRepository;

		private readonly IHierarchyRepository hierarchyRepository;

		private readonly ICalendarRepository calendarRepository;

		private readonly IEntityChangeRepository entityChangesRepository;

		private readonly IMediaRepository mediaRepository;

		private readonly IMatrixRepository matrixRepository;

		private IDictionary<int, string> preloadedComponentStatuses;

		private IDictionary<int, string> preloadedTimeProfileNames;

		protected IAccessProfileRepository AccessProfileRepository { get; private set; }

		protected IMechanicalComponentRepository MechanicalComponentRepository { get; private set; }

		protected IElectronicComponentRepository ElectronicComponentRepository { get; private set; }

		protected ICurrentUserManager UserManager { get; private set; }

		protected IEntryPointRepository EntryPointRepository { get; private set; }

		protected IComponentsRepository ComponentsRepository { get; private set; }

		public IComponentsFirmware FirmwareTable { get; private set; }

		public IEntityManipulator<Component, int> ComponentsManipulator { get; private set; }

		public IEntityManipulator<MechanicalComponent, int> MechanicalComponentManipulator { get; private set; }

		public IEntityManipulator<ComponentStatus, int> ComponentStatusManipulator { get; private set; }

		public IEntityManipulator<DoorGroup, int> DoorGroupsManipulator { get; private set; }

		public IEntityManipulator<ElectronicComponent, int> ElectronicComponentManipulator { get; private set; }

		public ComponentsManager(IRepositoryFactory repositoryFactory, ICurrentUserManager currentUserManager, IAccessRightsManager accessRightsManager, ILoggingManager loggingManager, ILogger logger)
		{
			// The constructor stops early on these three dependencies because it calls
			// repositoryFactory and currentUserManager directly, and EndEdit later calls
			// loggingManager.
			if (repositoryFactory == null)
			{
				throw new ArgumentNullException("repositoryFactory");
			}
			if (currentUserManager == null)
			{
				throw new ArgumentNullException("currentUserManager");
			}
			if (loggingManager == null)
			{
				throw new ArgumentNullException("loggingManager");
			}
			UserManager = currentUserManager;
			this.accessRightsManager = accessRightsManager;
			this.loggingManager = loggingManager;
			this.logger = logger;
			// The philosophy is read once, here. The electronic, time profile, time zone and
			// mechanical repositories resolved with it stay tied to that philosophy for as long as
			// this instance lives, even if the current locking plan changes later.
			Philosophy currentLockingPlanPhilosophy = UserManager.GetCurrentLockingPlanPhilosophy();
			ElectronicComponentRepository = repositoryFactory.Resolve<IElectronicComponentRepository>(currentLockingPlanPhilosophy);
			ComponentsRepository = repositoryFactory.Resolve<IComponentsRepository>();
			EntryPointRepository = repositoryFactory.Resolve<IEntryPointRepository>();
			entryPointMapPositionRepository = repositoryFactory.Resolve<IEntryPointMapPositionRepository>();
			componentStatusRepository = repositoryFactory.Resolve<IComponentStatusRepository>();
			componentTimeProfileRepository = repositoryFactory.Resolve<IComponentTimeProfileRepository>(currentLockingPlanPhilosophy);
			timeZoneRepository = repositoryFactory.Resolve<ITimeZoneRepository>(currentLockingPlanPhilosophy);
			doorGroupRepository = repositoryFactory.Resolve<IDoorGroupRepository>();
			hierarchyRepository = repositoryFactory.Resolve<IHierarchyRepository>();
			MechanicalComponentRepository = repositoryFactory.Resolve<IMechanicalComponentRepository>(currentLockingPlanPhilosophy);
			calendarRepository = repositoryFactory.Resolve<ICalendarRepository>();
			entityChangesRepository = repositoryFactory.Resolve<IEntityChangeRepository>();
			AccessProfileRepository = repositoryFactory.Resolve<IAccessProfileRepository>();
			mediaRepository = repositoryFactory.Resolve<IMediaRepository>();
			matrixRepository = repositoryFactory.Resolve<IMatrixRepository>();
			conceptPositionRepository = repositoryFactory.Resolve<IConceptPositionRepository>();
			FirmwareTable = repositoryFactory.Resolve<IComponentsFirmware>();
			// The manipulators are created last and receive this, so every repository property is
			// already assigned when they are built.
			ComponentsManipulator = new ComponentsManipulator(this);
			DoorGroupsManipulator = new DoorGroupsManipulator(this);
			ElectronicComponentManipulator = new ElectronicComponentManipulator(this);
			MechanicalComponentManipulator = new MechanicalComponentManipulator(this);
			ComponentStatusManipulator = new ComponentStatusManipulator(this);
			ComponentTimeProfileManipulator = new ComponentTimeProfileManipulator(this);
			TimeZoneManipulator = new TimeZoneManipulator(this);
		}

		public void RevertChanges(object untypedEntity)
		{
			// Any entity type is reverted through ComponentsRepository, which is why the parameter
			// is typed as object.
			ComponentsRepository.RevertChanges(untypedEntity);
		}

		/// <summary>
		/// propertyDescriptor selects the one property to check, for example c =&gt; c.StatusId,
		/// and only that property is validated rather than the whole component.
		/// </summary>
		public ValidationResult<Component> ValidateComponentProperty(Component entity, System.Linq.Expressions.Expression<Func<Component, object>> propertyDescriptor)
		{
			return ComponentsRepository.ValidateProperty(entity, propertyDescriptor);
		}

		public ValidationResult<Component> ValidateComponent(Component entity)
		{
			return ComponentsRepository.Validate(entity);
		}

		public ValidationResult<ElectronicComponent> ValidateElectronicComponent(ElectronicComponent entity)
		{
			return ElectronicComponentRepository.Validate(entity);
		}

		public ValidationResult<MechanicalComponent> ValidateMechanicalComponent(MechanicalComponent entity)
		{
			return MechanicalComponentRepository.Validate(entity);
		}

		/// <summary>
		/// Update modified component.
		/// </summary>
		public void UpdateComponent(Component entity)
		{
			// A new entity throws InvalidOperationException before the repository is written to,
			// so this path can only modify components that already exist.
			if (ComponentsRepository.IsEntityNew(entity))
			{
				throw new InvalidOperationException("Adding new component not allowed! component can be only imported!");
			}

			ComponentsRepository.InsertOrUpdate(entity);
		}

		public void EndEdit(Component entity)
		{
			// A null original counts as a status change, so an entity with no stored original is
			// always logged.
			Component originalEntity = ComponentsRepository.GetOriginalEntity(entity);
			if (originalEntity == null || entity.StatusId != originalEntity.StatusId)
			{
				// Only electronic and mechanical components are logged. Any other Component
				// subtype passes through with no log entry.
				ElectronicComponent electronicComponent = entity as ElectronicComponent;
				MechanicalComponent mechanicalComponent = entity as MechanicalComponent;
				IDictionary<int, string> componentStatusIdsAndNames = GetComponentStatusIdsAndNames(false);
				// If the status is unset on either side, the name is null. Otherwise the id is
				// looked up with the dictionary indexer, which throws KeyNotFoundException when
				// the id is missing. For example, a change from StatusId 3 to 5 logs the names
				// stored under 3 and 5.
				string oldStatusName = ((originalEntity != null && originalEntity.StatusId.HasValue) ? componentStatusIdsAndNames[originalEntity.StatusId.Value] : null);
				string newStatusName = ((entity.StatusId.HasValue) ? componentStatusIdsAndNames[entity.StatusId.Value] : null);
				if (electronicComponent != null)
				{
					// Electronic components are identified in the log by cylinder code and
					// mechanical ones by article number. Each message receives the identifier,
					// then the old status name, then the new one.
					int cylinderCode = electronicComponent.CylinderCode;
					loggingManager.CreateNewManagementLog(string.Format(ManagementLogMessage.ElectronicComponentStatusChange, cylinderCode, oldStatusName, newStatusName));
				}
				else if (mechanicalComponent != null)
				{
					loggingManager.CreateNewManagementLog(string.Format(ManagementLogMessage.MechanicalComponentStatusChange, entity.ArticleNumber, oldStatusName, newStatusName));
				}
			}
		}

		/// <summary>
		/// Validate whole or item of DoorGroup object.
		/// </summary>
		public ValidationResult<DoorGroup> ValidateDoorGroupsProperty(DoorGroup entity, System.Linq.Expressions.Expression<Func<DoorGroup, object>> propertyDescriptor)
		{
			return doorGroupRepository.ValidateProperty(entity, propertyDescriptor);
		}

		public ValidationResult<DoorGroup> ValidateDoorGroup(DoorGroup entity)
		{
			return doorGroupRepository.Validate(entity);
		}

		/// <summary>
		/// Get all door groups
		/// </summary>
		/// <param name="asNoTracking">Load the objects without change tracking.</param>
		public IEnumerable<DoorGroup> GetDoorGroupsInCurrentLockingPlan(bool asNoTracking = false)
		{
			// The query is still deferred at this point, so AsNoTracking can be added before
			// ToList runs it. With no tracking, the returned door groups are not attached to the
			// context, and changes made to them are not picked up by that context.
			IQueryable<DoorGroup> queryable = doorGroupRepository.AllForLockingplan(UserManager.GetCurrentLockingplanId());
			if (asNoTracking)
			{
				queryable = queryable.AsNoTracking();
			}
			return queryable.ToList();
		}

		public IEnumerable<DoorGroup> GetDoorGroupsWithElectronicComponentForCurrentLockingPlan(bool asNoTracking = false)
		{
			// The current locking plan id is read on each call, not cached, so the result always
			// follows the user's current plan.
			int currentLockingplanId = UserManager.GetCurrentLockingplanId();
			return GetDoorGroupsWithElectronicComponentForLockingPlan(currentLockingplanId, asNoTracking);
		}

		public IEnumerable<DoorGroup> GetDoorGroupsWithElectronicComponentForLockingPlan(int lockingplanId, bool asNoTracking = false)
		{
			// ElectronicComponents are loaded eagerly in the same query, so callers can read each
			// group's components without further round trips.
			IQueryable<DoorGroup> queryable = doorGroupRepository.AllForLockingplan(lockingplanId).Include((DoorGroup dg) => dg.ElectronicComponents);
			if (asNoTracking)
			{
				queryable = queryable.AsNoTracking();
			}
			return queryable.ToList();
		}

		public IEnumerable<DoorGroup> GetRelativeDoorGroupsForHierarchy(int headHierarchyId, bool asNoTracking = false)
		{
			int currentLockingplanId = UserManager.GetCurrentLockingplanId();
			// The entry point query is not run here. It is composed into the door group query
			// below as a subquery, so the whole filter runs as a single database query.
			IQueryable<EntryPoint> entryPointsOfHierarchyQuery = GetQueryableRelativeEntryPointsForHierarchy(headHierarchyId);
			// A door group is kept when at least one of its electronic components is referenced by
			// an entry point of the hierarchy. ElectronicComponentId is nullable, so the component
			// id is cast to int? for the comparison, and entry points with no component never
			// match. For example, a group with components 7 and 9 is returned if any entry point
			// in the hierarchy has ElectronicComponentId 9.
			IQueryable<DoorGroup> queryable = (from dg in doorGroupRepository.AllForLockingplanIncluding(currentLockingplanId, (DoorGroup dg) => dg.ElectronicComponents)
				where dg.ElectronicComponents.Any((ElectronicComponent ec) => entryPointsOfHierarchyQuery.Any((EntryPoint ep) => ep.ElectronicComponentId == (int?)ec.Id))
				select dg).AsQueryable();
			if (asNoTracking)
			{
				queryable = queryable.AsNoTracking();
			}
			return queryable.ToList();
		}
	}
}
