using System.ComponentModel.DataAnnotations.Schema;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.LockingPlans;

namespace ObroRio.EasyAccess.Data.Model.Visualization
{
    /// <summary>
    /// The floor plan picture of one hierarchy node (table Visualization.FloorPlan). The full
    /// picture is kept apart in <see cref="FloorPlanImage"/>, which shares its Id.
    /// </summary>
    public class FloorPlan : EntityBase, IFloorPlan
    {
        [ForeignKey("LockingplanId")]
        public Lockingplan Lockingplan { get; set; }

        public int LockingplanId { get; set; }

        public int HierarchyId { get; set; }

        [ForeignKey("HierarchyId")]
        public Hierarchy Hierarchy { get; set; }

        /// <summary>
        /// A small JPEG of the picture (see FloorplanImageHelper).
        /// </summary>
        public byte[] Thumbnail { get; set; }

        public FloorPlanImage FloorPlanImage { get; set; }
    }
}
