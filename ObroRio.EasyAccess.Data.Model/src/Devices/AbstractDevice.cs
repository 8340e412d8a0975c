namespace ObroRio.EasyAccess.Data.Model.Devices
{
    /// <summary>
    /// Represents a simple device.
    /// </summary>
    public class AbstractDevice : IEntity<int>
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        public int Id { get; set; }
    }
}
