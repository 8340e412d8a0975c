using ObroRio.EasyAccess.Data.Model.Components;
using System.ComponentModel.DataAnnotations.Schema;

namespace ObroRio.EasyAccess.Data.Model.Visualization
{
    /// <summary>
    /// Places one entry point on a floor plan; each position references exactly one plan and one
    /// entry point.
    /// </summary>
    public interface IEntryPointMapPosition : IEntityWithLockingPlan<int>, IEntity<int>
    {
        /// <summary>
        /// Container for graphical objects. Each floor plan may consist of 1-n fragment(s).
        /// </summary>
        int FloorPlanId { get; set; }
        /// <summary>
        /// Binds the navigation to FloorPlanId, so both must name the same plan.
        /// </summary>
        [ForeignKey("FloorPlanId")]
        FloorPlan FloorPlan { get; set; }
        /// <summary>
        /// Functional injection into the access system.
        /// </summary>
        int EntryPointId { get; set; }
        /// <summary>
        /// Binds the navigation to EntryPointId; renaming either property breaks the mapping.
        /// </summary>
        [ForeignKey("EntryPointId")]
        EntryPoint EntryPoint { get; set; }
    }
}
