using ObroRio.EasyAccess.Data.Model.Components;
using System.ComponentModel.DataAnnotations.Schema;

namespace ObroRio.EasyAccess.Data.Model.Visualization
{
    /// <summary>
    /// A floor plan is attached to exactly one hierarchy node, as HierarchyId is non-nullable.
    /// </summary>
    public interface IFloorPlan : IEntityWithLockingPlan<int>, IEntity<int>
    {
        /// <summary>
        /// Identifies the hierarchy node that this floor plan belongs to.
        /// </summary>
        int HierarchyId { get; set; }
        /// <summary>
        /// The hierarchy node that this floor plan belongs to.
        /// </summary>
        [ForeignKey("HierarchyId")]
        Hierarchy Hierarchy { get; set; }
    }
}
