namespace ObroRio.EasyAccess.Common.Services
{
    using System.Collections.Generic;
    using ObroRio.EasyAccess.Data.DataLayer.Facades;
    using ObroRio.EasyAccess.Data.Model.Components;

    /// <summary>
    /// Provides operations on existing <see cref="Hierarchy"/> objects.
    /// </summary>
    public interface IHierarchyManager : IEntityManipulator<Hierarchy, int>, IEntityValidator<Hierarchy, int>
    {
        /// <summary>
        /// Gets the validator.
        /// </summary>
        IEntityValidator<Hierarchy, int> Validator { get; }
        
        /// <summary>
        /// Gets the child hierarchies of the Hierarchy with the given Id.
        /// </summary>
        /// <param name="id">The Id</param>
        /// <returns>The child Hierarchy objects</returns>
        IEnumerable<Hierarchy> GetAllChildrenHierarchy(int id);

        /// <summary>
        /// Loads the complete Hierarchies.
        /// </summary>
        /// <returns></returns>
        IEnumerable<Hierarchy> LoadCompleteTreeForCurrentLockingPlan();

        /// <summary>
        /// Gets the hierarchy ids of the entry points that belong to the given door group. The list
        /// can hold the same id more than once when several entry points share a hierarchy node,
        /// and it is empty when the group has no entry points.
        /// </summary>
        IEnumerable<int> GetHierarchyIdListOfEntryPointsOfDoorGroup(int doorGroupId);

        /// <summary>
        /// Loads all Hierarchies for current locking plan.
        /// </summary>
        /// <returns></returns>
        IEnumerable<Hierarchy> LoadAllForCurrentLockingPlan();

        /// <summary>
        /// Gets the entry points for hierarchy.
        /// </summary>
        /// <param name="hierarchyId">The hierarchy identifier.</param>
        /// <returns></returns>
        IEnumerable<EntryPoint> GetEntryPointsForHierarchy(int hierarchyId);

        /// <summary>
        /// Gets the Hierarchy for a specified ID.
        /// </summary>
        /// <param name="id">The entityid.</param>
        Hierarchy GetHierarchy(int id);

        /// <summary>
        /// Deletes the hierarchy.
        /// </summary>
        /// <param name="entity">The entity.</param>
        void Delete(Hierarchy entity);



    }
}
