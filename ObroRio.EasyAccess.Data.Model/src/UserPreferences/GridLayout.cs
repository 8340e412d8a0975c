namespace ObroRio.EasyAccess.Data.Model.UserPreferences
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using LockingPlans;
    using Security;

    /// <summary>
    /// Represents the saved layouts for grids.
    /// </summary>
    public class GridLayout : IEntity<int>
    {
        #region Public Properties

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
        /// ID of the user that owns this grid layout.
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// Gets or sets the path of the navigation source.
        /// </summary>
        /// <value>
        /// The path.
        /// </value>
        [Required]
        public string NavigationPath { get; set; }

        /// <summary>
        /// Gets or sets the serialized layout.
        /// </summary>
        /// <value>
        /// Serialized grid layout.
        /// </value>
        [MaxLength] // varchar(max)
        public string SerializedLayout { get; set; }

        /// <summary>
        /// Locking system that owns this layout definition (may be null if the layout is not bound to any locking
        /// system).
        /// </summary>
        [ForeignKey("PhilosophyId")]
        public MediaPhilosophy Philosophy { get; set; }

        /// <summary>
        /// ID of the locking system that owns this grid layout (may be <see langword="null"/> if the layout
        /// is not bound to any locking system).
        /// </summary>
        public int? PhilosophyId { get; set; }

        #endregion
    }
}
