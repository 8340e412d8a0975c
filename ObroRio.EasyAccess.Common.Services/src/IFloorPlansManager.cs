namespace ObroRio.EasyAccess.Common.Services
{
    using System.Collections.Generic;
    using ObroRio.EasyAccess.Data.DataLayer.Facades;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Data.Model.Visualization;
    using System.Linq.Expressions;

    /// <summary>
    /// Manager for operations on floor plans.
    /// </summary>
    public interface IFloorPlansManager : IEntityManipulator<FloorPlan, int>, IEntityValidator<FloorPlan, int>
    {
        /// <summary>
        /// Gets all FloorPlans for current locking plan.
        /// </summary>
        IList<FloorPlan> GetFloorPlansForCurrentLockingPlan();

        /// <summary>
        /// Gets all FloorPlans for locking plan.
        /// </summary>
        /// <param name="lockingplanId">The id of the locking plan.</param>
        IList<FloorPlan> GetFloorPlansForLockingPlan(int lockingplanId);

        /// <summary>
        /// Gets the complete FloorPlan details for a specified identifier.
        /// </summary>
        FloorPlan GetFloorPlanWithDetails(int id);

        /// <summary>
        /// Determines whether [is floorplan image avilable] [the specified id].
        /// </summary>
        /// <param name="id">The identifier.</param>
        bool HasFloorplanImage(int id);

        /// <summary>
        /// Reloads the floor plan from the database and discards any unsaved values on the given
        /// instance. Use it after a concurrency conflict or a revert, when the in-memory copy may
        /// be stale.
        /// </summary>
        void ReloadFloorPlan(FloorPlan entity);

        /// <summary>
        /// Validates the operation to delete an existing <see cref="FloorPlan"/>.
        /// </summary>
        ValidationResult<FloorPlan> CanDeleteFloorPlan(FloorPlan entity);

        /// <summary>
        /// Deletes an existing <see cref="FloorPlan"/>.
        /// </summary>
        void DeleteFloorPlan(int id);

        /// <summary>
        /// Loads the image for FloorPlan.
        /// </summary>
        /// <param name="floorPlan">The floor plan.</param>
        void LoadImageForFloorPlan(FloorPlan floorPlan);

        /// <summary>
        /// Gets the floor plan by hierarchy identifier.
        /// </summary>
        FloorPlan GetFloorPlanByHierarchyId(int hierarchyId);

        /// <summary>
        /// Determines whether [is entry point map positions assigned to floor plan] [the specified hierarchy identifier].
        /// </summary>
        /// <param name="hierarchyId">The hierarchy identifier.</param>
        bool IsEntryPointMapPositionsAssignedToFloorPlan(int hierarchyId);
    }
}
