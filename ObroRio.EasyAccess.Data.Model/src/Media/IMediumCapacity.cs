namespace ObroRio.EasyAccess.Data.Model.Media
{
    /// <summary>
    /// A class for common properties of medium capacity entities (used blocks, total blocks).
    /// Every medium has a capacity which is determined by physics and features.
    /// </summary>
    public interface IMediumCapacity : IEntity<int>
    {
        /// <summary>
        /// OccupiedBlocks should not exceed BlockCount.
        /// </summary>
        int BlockCount { get; set; }
        int OccupiedBlocks { get; set; }
    }
}
