using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ObroRio.EasyAccess.Data.Model.Visualization
{
    /// <summary>
    /// The full picture of a <see cref="FloorPlan"/> (table Visualization.FloorPlanImage), one to
    /// one with it through the shared Id.
    /// </summary>
    public class FloorPlanImage : IEntity<int>
    {
        [Key, ForeignKey("FloorPlan")]
        public int Id { get; set; }

        public byte[] Bitmap { get; set; }

        public FloorPlan FloorPlan { get; set; }
    }
}
