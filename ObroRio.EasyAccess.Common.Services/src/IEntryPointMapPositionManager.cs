namespace ObroRio.EasyAccess.Common.Services
{
    using System.Collections.Generic;
    using ObroRio.EasyAccess.Data.DataLayer.Facades;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Data.Model.Visualization;
    using System;
    using System.Linq.Expressions;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;

    /// <summary>
    /// Manager for operations on EntryPointMapPositions.
    /// </summary>
    public interface IEntryPointMapPositionManager : IEntityManipulator<EntryPointMapPosition, int>, IEntityValidator<EntryPointMapPosition, int>
    {
        /// <summary>
        /// Gets an existing entryPoints map position or null if not existing.
        /// </summary>
        /// <param name="entryPointId">The entryPoint ID.</param>
        Tuple<EntryPointMapPosition, Hierarchy> GetEntryPointPosition(int entryPointId);

        /// <summary>
        /// Deletes the entryPoints map position.
        /// </summary>
        /// <param name="position">The positin.</param>
        void DeleteEntryPointMapPosition(EntryPointMapPosition position);

        /// <summary>
        /// Gets all entryPoints map positions for locking plan.
        /// </summary>
        /// <param name="lockingPlanId">The locking plan identifier.</param>
        IList<EntryPointMapPosition> GetEntryPointpositionsForLockingPlan(int lockingPlanId);

        /// <summary>
        /// Gets all entrypoint mapping position for floor plan.
        /// </summary>
        /// <param name="floorPlanId">The floorPlan Id.</param>
        IList<EntryPointMapPosition> GetEntryPointMapPositionForFloorPlan(int floorPlanId);

        /// <summary>
        /// Discards changes on EntryPointMapPosition.
        /// </summary>
        /// <param name="entity">The entity.</param>
        void RevertChanges(EntryPointMapPosition entity);
    }
}
