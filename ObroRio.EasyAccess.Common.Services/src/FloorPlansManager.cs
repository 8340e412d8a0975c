namespace ObroRio.EasyAccess.Common.Services
{
    using System.Collections.Generic;
    using System.Linq;

    using ObroRio.EasyAccess.Common.Services.Manipulators;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Data.DataLayer.Facades;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
    using ObroRio.EasyAccess.Data.DataLayer.Resolvers;
    using ObroRio.EasyAccess.Data.Model.Visualization;

    using FloorPlan = ObroRio.EasyAccess.Data.Model.Visualization.FloorPlan;

    /// <summary>
    /// The floor plans manager.
    /// </summary>
    public class FloorPlansManager : IFloorPlansManager
    {
        /// <summary>
        /// The repository factory.
        /// </summary>
        private readonly IRepositoryFactory repositoryFactory;

        /// <summary>
        /// The user manager.
        /// </summary>
        private readonly ICurrentUserManager userManager;

        /// <summary>
        /// The floor plan repository.
        /// </summary>
        private readonly Data.DataLayer.Repositories.Visualization.IFloorPlanRepository floorPlanRepository;

        /// <summary>
        /// The entry point map position repository.
        /// </summary>
        private readonly Data.DataLayer.Repositories.Visualization.IEntryPointMapPositionRepository
            entryPointMapPositionRepository;

        /// <summary>
        /// Initializes a new instance of the <see cref="FloorPlansManager"/> class.
        /// </summary>
        /// <param name="repositoryFactory">
        /// The repository factory.
        /// </param>
        /// <param name="userManager">
        /// The user manager.
        /// </param>
        public FloorPlansManager(IRepositoryFactory repositoryFactory, ICurrentUserManager userManager)
        {
            // Dependencies are stored first because every repository below is resolved through the
            // factory and the current-user manager.
            this.repositoryFactory = repositoryFactory;
            this.userManager = userManager;
            // The returned philosophy is discarded here; unlike HierarchyManager, this class
            // passes no philosophy when resolving its repositories.
            this.userManager.GetCurrentLockingPlanPhilosophy();
            this.floorPlanRepository =
                this.repositoryFactory.Resolve<Data.DataLayer.Repositories.Visualization.IFloorPlanRepository>();
            this.entryPointMapPositionRepository = this.repositoryFactory
                .Resolve<Data.DataLayer.Repositories.Visualization.IEntryPointMapPositionRepository>();
            // The manipulator receives this manager, so it is created last, once both repositories
            // are set.
            this.FloorPlansManipulator = new FloorPlanManipulator(this);
        }

        /// <summary>
        /// Gets the floor plans manipulator.
        /// </summary>
        public IEntityManipulator<FloorPlan, int> FloorPlansManipulator { get; private set; }

        /// <summary>
        /// Get all floor plans for current locking plan.
        /// </summary>
        /// <returns>
        /// The <see cref="IList{FloorPlan}"/>.
        /// </returns>
        public IList<FloorPlan> GetFloorPlansForCurrentLockingPlan()
        {
            var lockingplanId = this.userManager.GetCurrentLockingplanId();
            return this.GetFloorPlansForLockingPlan(lockingplanId);
        }

        /// <summary>
        /// Get all floor plans for specific locking plan.
        /// </summary>
        /// <param name="lockingplanId">
        /// The locking plan id.
        /// </param>
        /// <returns>
        /// The <see cref="IList{FloorPlan}"/>.
        /// </returns>
        public IList<FloorPlan> GetFloorPlansForLockingPlan(int lockingplanId)
        {
            // Only the hierarchy and locking plan are loaded eagerly; the floor plan image is left
            // out and can be fetched later through LoadImageForFloorPlan.
            return this.floorPlanRepository.AllForLockingplanIncluding(
                lockingplanId,
                floorPlan => floorPlan.Hierarchy,
                floorPlan => floorPlan.Lockingplan).ToList();
        }

        /// <summary>
        /// The get floor plan by hierarchy id.
        /// </summary>
        /// <param name="hierarchyId">
        /// The hierarchy id.
        /// </param>
        /// <returns>
        /// The <see cref="FloorPlan"/>.
        /// </returns>
        public FloorPlan GetFloorPlanByHierarchyId(int hierarchyId)
        {
            var lockingplanId = this.userManager.GetCurrentLockingplanId();
            // This query includes the image as well; returns null when no plan in the current
            // locking plan has this hierarchy id.
            return this.floorPlanRepository
                .AllForLockingplanIncluding(lockingplanId, ep => ep.FloorPlanImage, ep => ep.Hierarchy, ep => ep.Lockingplan).FirstOrDefault(floorPlan => floorPlan.HierarchyId == hierarchyId);
        }

        /// <summary>
        /// The get floor plan with details.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <returns>
        /// The <see cref="FloorPlan"/>.
        /// </returns>
        public FloorPlan GetFloorPlanWithDetails(int id)
        {
            var lockingplanId = this.userManager.GetCurrentLockingplanId();
            // The lookup is scoped to the current locking plan, so an id that belongs to another
            // plan yields null.
            return this.floorPlanRepository
                .AllForLockingplanIncluding(lockingplanId, ep => ep.Hierarchy, ep => ep.Lockingplan)
                .FirstOrDefault(floorPlan => floorPlan.Id == id);
        }

        /// <summary>
        /// Checks whether the floor plan has an image.
        /// </summary>
        /// <param name="id">
        /// The id of the floor plan.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/> telling whether an image exists.
        /// </returns>
        public bool HasFloorplanImage(int id)
        {
            // Asks the repository directly, so the result does not depend on whether the entity's
            // image was already loaded.
            return this.floorPlanRepository.GetFloorPlanImage(id) != null;
        }

        /// <summary>
        /// Reload floor plan.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        public void ReloadFloorPlan(FloorPlan entity)
        {
            this.floorPlanRepository.Reload(entity);
        }

        /// <summary>
        /// The create new floor plan.
        /// </summary>
        /// <returns>
        /// The <see cref="FloorPlan"/>.
        /// </returns>
        public FloorPlan CreateNew()
        {
            // A new plan is always tied to the locking plan the user is currently working in.
            var floorPlan = this.floorPlanRepository.CreateNew();
            floorPlan.LockingplanId = this.userManager.GetCurrentLockingplanId();
            return floorPlan;
        }

        /// <summary>
        /// The insert or update.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        public void InsertOrUpdate(FloorPlan entity)
        {
            this.floorPlanRepository.InsertOrUpdate(entity);
        }

        /// <summary>
        /// The validate property.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        /// <param name="propertyDescriptor">
        /// The property Descriptor.
        /// </param>
        /// <returns>
        /// The <see cref="ValidationResult{TEntity}"/>.
        /// </returns>
        public ValidationResult<FloorPlan> ValidateProperty(
            FloorPlan entity,
            System.Linq.Expressions.Expression<System.Func<FloorPlan, object>> propertyDescriptor)
        {
            return this.floorPlanRepository.ValidateProperty(entity, propertyDescriptor);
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
        public ValidationResult<FloorPlan> Validate(FloorPlan entity)
        {
            return this.floorPlanRepository.Validate(entity);
        }

        /// <summary>
        /// The revert changes.
        /// </summary>
        /// <param name="unTypedEntity">
        /// The un typed entity.
        /// </param>
        public void RevertChanges(object unTypedEntity)
        {
            // A null or non-FloorPlan argument still reaches the final RevertChanges call with
            // null.
            var entity = unTypedEntity as FloorPlan;
            if (entity != null && entity.FloorPlanImage != null)
            {
                // The image is reverted before the plan itself so that its pending edits are
                // discarded as well.
                this.floorPlanRepository.RevertChanges(entity.FloorPlanImage);
            }

            this.floorPlanRepository.RevertChanges(entity);
        }

        /// <summary>
        /// The can delete floor plan.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        /// <returns>
        /// The <see cref="ValidationResult{FloorPlan}"/>.
        /// </returns>
        public ValidationResult<FloorPlan> CanDeleteFloorPlan(FloorPlan entity)
        {
            return this.floorPlanRepository.CanDelete(entity);
        }

        /// <summary>
        /// The delete floor plan.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        public void DeleteFloorPlan(int id)
        {
            // Map positions that reference the plan are deleted first, and the plan only
            // afterwards.
            var lockingplanId = this.userManager.GetCurrentLockingplanId();
            var positions =
                this.entryPointMapPositionRepository
                .GetAllForLockingPlanForFloorPlan(lockingplanId, id);
            foreach (var entryPointMapPosition in positions)
            {
                // Each position is deleted by id, one at a time; an empty result simply skips the
                // loop.
                this.entryPointMapPositionRepository.Delete(entryPointMapPosition.Id);
            }

            this.floorPlanRepository.Delete(id);
        }

        /// <summary>
        /// The load image for floor plan.
        /// </summary>
        /// <param name="floorPlan">
        /// The floor plan.
        /// </param>
        public void LoadImageForFloorPlan(FloorPlan floorPlan)
        {
            // Unsaved plans (id 0 or below) have no stored image, and an image already attached is
            // never overwritten.
            if (floorPlan.Id > 0 && floorPlan.FloorPlanImage == null)
            {
                var image = this.floorPlanRepository.GetFloorPlanImage(floorPlan.Id);
                // The null check is repeated, so an image attached during the fetch is kept rather
                // than replaced.
                if (floorPlan.FloorPlanImage == null && image != null)
                {
                    floorPlan.FloorPlanImage = image;
                }
            }
        }

        /// <summary>
        /// The is entry point map positions assigned to floor plan.
        /// </summary>
        /// <param name="hierarchyId">
        /// The hierarchy id.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool IsEntryPointMapPositionsAssignedToFloorPlan(int hierarchyId)
        {
            // Returns false when the hierarchy has no floor plan in the current locking plan.
            var floorPlanByHierarchyId = this.GetFloorPlanByHierarchyId(hierarchyId);
            // The positions are searched in the floor plan's own locking plan, which here is the
            // current one.
            return floorPlanByHierarchyId != null
                   && this.entryPointMapPositionRepository
                       .GetAllForLockingPlanForFloorPlan(floorPlanByHierarchyId.LockingplanId, floorPlanByHierarchyId.Id).Count()
                   > 0;
        }
    }
}
