namespace ObroRio.EasyAccess.Data.Model.UserPreferences
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using LockingPlans;
    using Security;

    /// <summary>
    /// Represents the saved template for matrix print options for particular user on particular locking plan
    /// </summary>
    public class MatrixPrintOptionLayout : IEntityWithLockingPlan<int>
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
        /// ID of the user that owns this grid layout.
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// Locking plan that owns this layout definition.
        /// </summary>
        [ForeignKey("LockingplanId")]
        public Lockingplan Lockingplan { get; set; }

        /// <summary>
        /// ID of the locking plan that owns this grid layout.
        /// </summary>
        public int LockingplanId { get; set; }

        /// <summary>
        /// Gets or sets the serialized layout.
        /// </summary>
        /// <value>
        /// Serialized grid layout.
        /// </value>
        [MaxLength] // varchar(max)
        public string SerializedLayout { get; set; }
    }
}
