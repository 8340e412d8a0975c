namespace ObroRio.EasyAccess.Common.Services
{
    using System.Linq;
    using System.Linq.Expressions;

    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Data.DataLayer.Facades;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Components;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
    using ObroRio.EasyAccess.Data.DataLayer.Resolvers;
    using ObroRio.EasyAccess.Data.Model.Components;

    /// <summary>
    /// The hierarchy manager.
    /// </summary>
    public class HierarchyManager : IHierarchyManager
    {
        /// <summary>
        /// The current user manager.
        /// </summary>
        private readonly ICurrentUserManager currentUserManager;

        /// <summary>
        /// The hierarchy repository.
        /// </summary>
        private readonly IHierarchyRepository hierarchyRepository;

        /// <summary>
        /// The entry point repository.
        /// </summary>
        private readonly IEntryPointRepository entryPointRepository;

        /// <summary>
        /// The electronic component repository.
        /// </summary>
        private readonly IElectronicComponentRepository electronicComponentRepository;

        /// <summary>
        /// Gets the current locking plan id.
        /// </summary>
        protected int CurrentLockingPlanId
        {
            // The current locking plan is read on every access, so a change of plan is seen
            // without creating a new manager.
            get
            {
                return this.currentUserManager.GetCurrentLockingplanId();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HierarchyManager"/> class.
        /// </summary>
        /// <param name="repositoryFactory">
        /// The repository Factory.
        /// </param>
        /// <param name="currentUserManager">
        /// The current User Manager.
        /// </param>
        public HierarchyManager(IRepositoryFactory repositoryFactory, ICurrentUserManager currentUserManager)
        {
            this.currentUserManager = currentUserManager;

            this.hierarchyRepository = repositoryFactory.Resolve<IHierarchyRepository>();
            this.entryPointRepository = repositoryFactory.Resolve<IEntryPointRepository>();
            // The electronic component repository depends on the philosophy of the current locking
            // plan, so it has to be resolved with it.
            var lockingPlanPhilosophy = this.currentUserManager.GetCurrentLockingPlanPhilosophy();
            this.electronicComponentRepository =
                repositoryFactory.Resolve<IElectronicComponentRepository>(lockingPlanPhilosophy);
        }

        /// <summary>
        /// The validate property.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        /// <param name="propertyDescriptor">
        /// The property descriptor.
        /// </param>
        /// <returns>
        /// The <see cref="ValidationResult{TEntity}"/>.
        /// </returns>
        public ValidationResult<Hierarchy> ValidateProperty(
            Hierarchy entity,
            Expression<System.Func<Hierarchy, object>> propertyDescriptor)
        {
            return this.hierarchyRepository.ValidateProperty(entity, propertyDescriptor);
        }

        /// <summary>
        /// The validate.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        /// <returns>
        /// The <see cref="ValidationResult{TEntity}"/>.
        /// </returns>
        public ValidationResult<Hierarchy> Validate(Hierarchy entity)
        {
            return this.hierarchyRepository.Validate(entity);
        }

        /// <summary>
        /// The create new.
        /// </summary>
        /// <returns>
        /// The <see cref="Hierarchy"/>.
        /// </returns>
        public Hierarchy CreateNew()
        {
            return this.hierarchyRepository.CreateNew();
        }

        /// <summary>
        /// The insert or update.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        public void InsertOrUpdate(Hierarchy entity)
        {
            this.hierarchyRepository.InsertOrUpdate(entity);
        }

        /// <summary>
        /// The revert changes.
        /// </summary>
        /// <param name="untypedEntity">
        /// The untyped entity.
        /// </param>
        public void RevertChanges(object untypedEntity)
        {
        }

        /// <summary>
        /// Gets the validator.
        /// </summary>
        public IEntityValidator<Hierarchy, int> Validator { get; private set; }

        /// <summary>
        /// Loads the complete tree for the current lockingplan.
        /// </summary>
        /// <returns>
        /// All hierarchies of current LockingPlan.
        /// </returns>
        public System.Collections.Generic.IEnumerable<Hierarchy> LoadCompleteTreeForCurrentLockingPlan()
        {
            // The result is materialized into an array, so callers get a snapshot instead of a
            // deferred query.
            return this.hierarchyRepository.AllForLockingplan(this.CurrentLockingPlanId).ToArray();
        }

        /// <summary>
        /// Finds all hierarchy ids of <see cref="EntryPoint"/> which are connected to <see cref="ElectronicComponent"/> with door group id.
        /// </summary>
        /// <param name="doorGroupId">The door group id.</param>
        /// <returns>The hierarchy ids of the entry points.</returns>
        public System.Collections.Generic.IEnumerable<int> GetHierarchyIdListOfEntryPointsOfDoorGroup(int doorGroupId)
        {
            var lockingplanId = this.currentUserManager.GetCurrentLockingplanId();
            // Deferred query; it is used only inside the entry point filter below.
            var elecomsOfDoorGroup = this.electronicComponentRepository.AllForLockingplan(lockingplanId)
                .Where(ec => ec.DoorGroups.Any(dg => dg.Id == doorGroupId));
            // Entry points without a hierarchy are dropped, so the returned list can be shorter
            // than the number of matching entry points.
            var entryPointsOfDoorGroup = this.entryPointRepository.AllForLockingplan(lockingplanId)
                .Where(ep => elecomsOfDoorGroup.Contains(ep.ElectronicComponent))
                .Where(ep => ep.HierarchyId != null)
                .Select(ep => ep.HierarchyId.Value).ToList();
            return entryPointsOfDoorGroup;
        }

        /// <summary>
        /// Loads all hierarchies which are belonging to the current locking plan.
        /// </summary>
        /// <returns>
        /// All hierarchies of current LockingPlan.
        /// </returns>
        public System.Collections.Generic.IEnumerable<Hierarchy> LoadAllForCurrentLockingPlan()
        {
            return this.hierarchyRepository.AllForLockingplan(this.CurrentLockingPlanId).ToArray();
        }

        /// <summary>
        /// The get entry points for hierarchy.
        /// </summary>
        /// <param name="hierarchyId">
        /// The hierarchy id.
        /// </param>
        /// <returns>
        /// The <see cref="EntryPoint"/> collection.
        /// </returns>
        public System.Collections.Generic.IEnumerable<EntryPoint> GetEntryPointsForHierarchy(int hierarchyId)
        {
            return
                this.entryPointRepository.AllForLockingplanIncluding(this.currentUserManager.GetCurrentLockingplanId())
                    .Where(e => e.HierarchyId == hierarchyId)
                    .ToArray();
        }

        /// <summary>
        /// Get the <see cref="Hierarchy"/> by id.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <returns>
        /// The <see cref="Hierarchy"/>.
        /// </returns>
        public Hierarchy GetHierarchy(int id)
        {
            // Searches all hierarchies and is not limited to the current locking plan; returns
            // null if nothing matches.
            return this.hierarchyRepository.All.FirstOrDefault(h => h.Id == id);
        }

        /// <summary>
        /// Delete the <paramref name="entity"/>.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        public void Delete(Hierarchy entity)
        {
            // A null entity is ignored quietly and no exception is thrown.
            if (entity == null)
            {
                return;
            }

            this.hierarchyRepository.Delete(entity);
        }

        /// <summary>
        /// The get direct children of a hierarchy.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <returns>
        /// The <see cref="Hierarchy"/>.
        /// </returns>
        public System.Collections.Generic.IEnumerable<Hierarchy> GetAllChildrenHierarchy(int id)
        {
            // Only direct children are returned, not the whole subtree. The filter runs in memory
            // over all hierarchies of the current plan.
            return this.LoadAllForCurrentLockingPlan().Where(h => h.ParentId == id);
        }
    }
}
