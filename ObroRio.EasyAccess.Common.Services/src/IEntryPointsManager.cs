namespace ObroRio.EasyAccess.Common.Services
{
    using System.Collections.Generic;
    using ObroRio.EasyAccess.Data.DataLayer.Facades;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
    using ObroRio.EasyAccess.Data.Model.Components;
    using System;
    using System.Linq.Expressions;

    /// <summary>
    /// The purpose of this manager is to provide access to existing <see cref="EntryPoint"/>s.
    /// </summary>
    public interface IEntryPointsManager
    {
        /// <summary>
        /// Gets the entry points manipulator.
        /// </summary>
        IEntityManipulator<EntryPoint, int> EntryPointsManipulator { get; }

        /// <summary>
        /// Gets the hierarchy tree.
        /// </summary>
        /// <param name="lockingPlanId">The locking planId.</param>
        IList<Hierarchy> GetHierarchyTree(int lockingPlanId);

        /// <summary>
        /// Gets the hierarchy tree for the open locking plan, the same result as GetHierarchyTree
        /// called with that plan's id. Callers that work on another plan must pass its id to
        /// GetHierarchyTree instead.
        /// </summary>
        IList<Hierarchy> GetHierarchyTreeForCurrentLockingPlan();

        /// <summary>
        /// Gets all <see cref="EntryPoint"/> for current locking plan.
        /// </summary>
        IList<EntryPoint> GetEntryPointsForCurrentLockingPlan();

        /// <summary>
        /// Get all <see cref="EntryPoint"/> for current locking plan without full graph loading.
        /// </summary>
        IList<EntryPoint> GetSimpleEntryPointsForCurrentLockingPlan();

        /// <summary>
        /// Gets the entry points of the open locking plan together with their hierarchy. This sits
        /// between GetSimpleEntryPointsForCurrentLockingPlan, which skips the full graph, and
        /// GetEntryPointsForCurrentLockingPlan.
        /// </summary>
        IList<EntryPoint> GetEntryPointsForCurrentLockingPlanWitHierarchy();

        /// <summary>
        /// Gets all <see cref="EntryPoint"/> for specific locking plan.
        /// </summary>
        IList<EntryPoint> GetEntryPointsForLockingPlan(int lockingplanId);

        /// <summary>
        ///  Create a new <see cref="EntryPoint"/> in the context of current Lockingplan.
        /// </summary>
        /// <returns>The new <see cref="EntryPoint"/></returns>
        EntryPoint CreateNewEntryPoint();

        /// <summary>
        /// Insert or update a <see cref="EntryPoint"/>.
        /// In case an update fails due to parallel modification, this method will try to merge the changes with those recent changes and then try an update again. If it fails again a <see cref="DbConcurrencyException{DoorGroup}"/> will be thrown.
        /// </summary>
        /// <param name="entity">EntryPoint to store</param>
        void InsertOrUpdateEntryPoint(EntryPoint entity);

        /// <summary>
        /// Validates a single property of the <see cref="EntryPoint"/>. It is recommended to use this to prevent unnecessary database hits.
        /// </summary>
        /// <returns>If the result is valid an "empty" <see cref="ValidationResult{DoorGroup}"/> will be returned. If invalid a valid object containing all violated <see cref="ValidationRule"/>s along with the <see cref="ValidationError"/>s.</returns>
        ValidationResult<EntryPoint> ValidatePropertyOnEntryPoint(EntryPoint entity, Expression<Func<EntryPoint, object>> propertyDescriptor);

        /// <summary>
        /// Validates a whole <see cref="EntryPoint"/> that is passed to this method.
        /// </summary>
        /// <returns>If the result is valid an "empty" <see cref="ValidationResult{DoorGroup}"/> will be returned. If invalid a valid object containing all violated <see cref="ValidationRule"/>s along with the <see cref="ValidationError"/>s.</returns>
        ValidationResult<EntryPoint> ValidateEntryPoint(EntryPoint entity);

        /// <summary>
        /// Reverts all changes made to the <see cref="EntryPoint"/>. All values shall be the same as when object was loaded for the first time
        /// </summary>
        void RevertChangesOnEntryPoint(EntryPoint entity);

        /// <summary>
        /// Returns <see cref="ValidationResult{DoorGroup}"/>object to indicate a possible violation of a backreference constraint.
        /// </summary>
        ValidationResult<EntryPoint> CanDeleteEntryPoint(EntryPoint doorGroup);

        /// <summary>
        /// Deletes a <see cref="EntryPoint"/>.
        /// </summary>
        /// <param name="id">EntryPoint to delete</param>
        void DeleteEntryPoint(int id);

        /// <summary>
        /// Loads the photo for EntryPoint.
        /// </summary>
        /// <param name="entryPoint">The EntryPoint.</param>
        void LoadPhotoForEntryPoint(EntryPoint entryPoint);

        /// <summary>
        /// Loads the photo for EntryPoint.
        /// </summary>
        /// <param name="entryPointId">The id of the entry point.</param>
        EntryPointPhoto LoadPhoto(int entryPointId);

        /// <summary>
        /// Gets all not assigned mechanical components in Lockingplan.
        /// </summary>
        IList<MechanicalComponent> GetAllNotAssignedMechanicalComponets();

        /// <summary>
        /// Gets all not assigned electronic components in Lockingplan.
        /// </summary>
        IList<ElectronicComponent> GetAllNotAssignedElectronicComponents();

        /// <summary>
        /// Updates the order of entryPoints.
        /// </summary>
        /// <param name="changedOrderEntryPoints">The changed order of EntryPoints data.</param>
        void UpdateEntryPointOrderNumbers(List<Tuple<int, int>> changedOrderEntryPoints);

        /// <summary>
        /// Treats the order numbers for EntryPoints.
        /// </summary>
        /// <param name="entity">The Entity.</param>
        void TreatOrderNumbers(EntryPoint entity);

        /// <summary>
        /// Gets the entry point with details.
        /// </summary>
        EntryPoint GetEntryPointWithDetails(int id);

        /// <summary>
        /// Reload entryPoint
        /// </summary>
        /// <param name="entity">the entry point to reload.</param>
        void ReloadEntryPoint(EntryPoint entity);

        /// <summary>
        /// Moves an electronic component between entry points when its assignment changes. The
        /// component is detached from the current entry point and attached to the new one.
        /// assignedEntryPointId is nullable, so a component may end up assigned to no entry point
        /// at all.
        /// </summary>
        void SetEntryPointElectronicComponentsRelation(EntryPoint currentEntryPoint, EntryPoint newEntryPoint, int? assignedEntryPointId, ElectronicComponent electronicComponent);

        /// <summary>
        /// Moves a mechanical component between entry points in the same way as the electronic
        /// overload. A null assignedEntryPointId leaves the component without an entry point.
        /// </summary>
        void SetEntryPointMechanicalComponentsRelation(EntryPoint currentEntryPoint, EntryPoint newEntryPoint, int? assignedEntryPointId, MechanicalComponent mechanicalComponent);
    }
}
