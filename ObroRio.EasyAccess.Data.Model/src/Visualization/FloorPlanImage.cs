namespace ObroRio.EasyAccess.Data.Model.Visualization
{
    /// <summary>
    /// The full picture of a <see cref="FloorPlan"/> (table Visualization.FloorPlanImage), one to
    /// one with it through the shared Id.
    /// </summary>
    public class FloorPlanImage : IEntity<int>
    {
        public int Id { get; set; }

        public byte[] Bitmap { get; set; }

        /// <summary>
        /// The floor plan this is the picture of.
        /// </summary>
        public FloorPlan ImageOf { get; set; }
    }
}
