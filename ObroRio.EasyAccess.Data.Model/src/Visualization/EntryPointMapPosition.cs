/*
 * Places one entry point at X, Y on one floor plan within a locking plan. Each ForeignKey
 * attribute names the int property that holds the key of its navigation property.
 */
using System.ComponentModel.DataAnnotations.Schema;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.LockingPlans;

namespace ObroRio.EasyAccess.Data.Model.Visualization
{
    /// <summary>
    /// Where an entry point is drawn on a floor plan (table Visualization.EntryPointMapPosition).
    /// </summary>
    public class EntryPointMapPosition : IEntryPointMapPosition
    {
        public int Id { get; set; }

        [ForeignKey("LockingplanId")]
        public Lockingplan Lockingplan { get; set; }

        /// <summary>
        /// This key is non-nullable, as are FloorPlanId and EntryPointId, so Entity Framework
        /// conventions make each of the three links required.
        /// </summary>
        public int LockingplanId { get; set; }

        public int FloorPlanId { get; set; }

        [ForeignKey("FloorPlanId")]
        public FloorPlan FloorPlan { get; set; }

        public int EntryPointId { get; set; }

        [ForeignKey("EntryPointId")]
        public EntryPoint EntryPoint { get; set; }

        public double X { get; set; }

        public double Y { get; set; }
    }
}
