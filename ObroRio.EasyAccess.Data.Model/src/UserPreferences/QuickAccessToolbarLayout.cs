namespace ObroRio.EasyAccess.Data.Model.UserPreferences
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using Security;

    /// <summary>
    /// Represents the saved quick access toolbar layout for particular user.
    /// </summary>
    public class QuickAccessToolbarLayout : IEntity<int>
    {
        /// <summary>
        /// Gets or sets the ID of the layout.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// User that owns this layout definition.
        /// </summary>
        [ForeignKey("UserId")]
        public User User { get; set; }

        /// <summary>
        /// ID of the user that owns this layout.
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// Gets or sets the serialized layout.
        /// </summary>
        /// <value>
        /// Serialized toolbar layout.
        /// </value>
        [MaxLength] // varchar(max)
        public string SerializedLayout { get; set; }
    }
}
