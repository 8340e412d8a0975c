/*
 * Manages the map positions of entry points on floor plans for the user's current locking plan.
 * Storage, validation and change reverting are passed to a repository resolved once from the
 * repository factory. The class also serves as its own entity manipulator and validator, and the
 * EntryPointMapPositionManipulator property wraps this same instance. Read methods scope their
 * queries by locking plan, taking the id from the user manager except where the caller passes one
 * in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Visualization;
using ObroRio.EasyAccess.Data.DataLayer.Resolvers;
using ObroRio.EasyAccess.Data.Model.Visualization;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Common.Services.Manipulators;

namespace ObroRio.EasyAccess.Common.Services
{
    public class EntryPointMapPositionManager : IEntryPointMapPositionManager, IEntityManipulator<EntryPointMapPosition, int>, IEntityValidator<EntryPointMapPosition, int>
    {
        /// <summary>
        /// Resolved once in the constructor, so every call on this manager uses the same repository
        /// instance.
        /// </summary>
        private readonly IEntryPointMapPositionRepository entrypointMapPositionRepository;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly ICurrentUserManager userManager;
        private readonly IUnitOfWork unitOfWork;

        public EntryPointMapPositionManager(IRepositoryFactory repositoryFactory, ICurrentUserManager userManager, IUnitOfWork unitOfWork)
        {
            this.repositoryFactory = repositoryFactory;
            this.userManager = userManager;
            this.unitOfWork = unitOfWork;

            this.userManager.GetCurrentLockingPlanPhilosophy();

            entrypointMapPositionRepository = this.repositoryFactory.Resolve<IEntryPointMapPositionRepository>();

            // Created last, after the repository is resolved, because the manipulator is given
            // this manager.
            EntryPointMapPositionManipulator = new EntryPointMapPositionManipulator(this);
        }


        /// <summary>
        /// The private setter is used only in the constructor, so the manipulator stays fixed for
        /// the manager's lifetime.
        /// </summary>
        public IEntityManipulator<EntryPointMapPosition, int> EntryPointMapPositionManipulator { get; private set; }


        public IList<EntryPointMapPosition> GetEntryPointMapPositionForFloorPlan(int floorPlanId)
        {
            var lockingPlanId = userManager.GetCurrentLockingplanId();
            // Filters by both the current locking plan and the given floor plan; ToList runs the
            // query before returning.
            return entrypointMapPositionRepository.GetAllForLockingPlanForFloorPlan(lockingPlanId, floorPlanId).ToList();
        }

        public Tuple<EntryPointMapPosition, Hierarchy> GetEntryPointPosition(int entryPointId)
        {
            var lockingPlanId = userManager.GetCurrentLockingplanId();
            
            // The projection fetches each position together with its floor plan's hierarchy in a
            // single query, and FirstOrDefault picks the first one whose EntryPointId matches.
            var res =  entrypointMapPositionRepository.AllForLockingplan(lockingPlanId).Select(ep => new
            {
                Position = ep,
                ConnectedHierarchy = ep.FloorPlan.Hierarchy
            }).FirstOrDefault(epm => epm.Position.EntryPointId == entryPointId);

	        // When the current locking plan has no position for the entry point, null is returned
	        // instead of a tuple.
	        if (res != null)
            {
                return new Tuple<EntryPointMapPosition, Hierarchy>(res.Position, res.ConnectedHierarchy);
            }
            return null;                       
        }
        

        /// <summary>
        /// Delete EntryPointMapPosition for a Entrance
        /// </summary>
        /// <param name="position">Entrance Entry Point.</param>
        public void DeleteEntryPointMapPosition(EntryPointMapPosition position)
        {
            // Null and an Id of 0 are both skipped, so only positions with a nonzero key reach the
            // repository.
            if (position != null && position.Id != 0)
            {
                entrypointMapPositionRepository.Delete(position.Id);
            }            
        }

        /// <summary>
        /// Get all Entrance for a LockingPlan
        /// </summary>
        /// <param name="lockingPlanId">LockingPlan Id.</param>
        public IList<EntryPointMapPosition> GetEntryPointpositionsForLockingPlan(int lockingPlanId)
        {
            // Uses the id passed in rather than the current user's locking plan, unlike the other
            // read methods here.
            return entrypointMapPositionRepository.AllForLockingplan(lockingPlanId).ToList();
        }


        public EntryPointMapPosition CreateNew()
        {
            var newpe = entrypointMapPositionRepository.CreateNew();
            // New positions take the current locking plan so that the plan-scoped queries above
            // can find them.
            newpe.LockingplanId = userManager.GetCurrentLockingplanId();
            return newpe;
        }

        public void InsertOrUpdate(EntryPointMapPosition entity)
        {
            entrypointMapPositionRepository.InsertOrUpdate(entity);
        }

        public ValidationResult<EntryPointMapPosition> ValidateProperty(EntryPointMapPosition entity,
            Expression<Func<EntryPointMapPosition, object>> propertyDescriptor)
        {
            return entrypointMapPositionRepository.ValidateProperty(entity, propertyDescriptor);
        }

        public ValidationResult<EntryPointMapPosition> Validate(EntryPointMapPosition entity)
        {
            return entrypointMapPositionRepository.Validate(entity);
        }

        public void RevertChanges(EntryPointMapPosition entity)
        {
            entrypointMapPositionRepository.RevertChanges(entity);
        }

        public void RevertChanges(object untypedEntity)
        {
            // The cast throws InvalidCastException for an object of another type; null passes
            // through as null.
            entrypointMapPositionRepository.RevertChanges((EntryPointMapPosition) untypedEntity);
        }
    }
}
