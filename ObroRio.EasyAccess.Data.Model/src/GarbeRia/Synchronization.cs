namespace ObroRio.EasyAccess.Data.Model.GarbeRia
{
    using System;
    using System.ComponentModel.DataAnnotations.Schema;
    using LockingPlans;

    /// <summary>
    /// Represents data container for a GarbeRia synchronization.
    /// </summary>
    public class Synchronization : EntityBase, IEntityWithLockingPlan<int>
    {
        /// <inheritdoc />
        [ForeignKey("LockingplanId")]
        public Lockingplan Lockingplan { get; set; }

        /// <inheritdoc />
        public int LockingplanId { get; set; }

        /// <summary>
        /// Determines whether this synchronization is for VNTs.
        /// </summary>
        public bool IsVnt { get; set; }

        /// <summary>
        /// Gets or sets the time and date when the synchronization has actually started.
        /// </summary>
        public DateTime? Started { get; set; }

        /// <summary>
        /// Gets or sets the time and date when the synchronization is planned to start.
        /// </summary>
        public DateTime? Planned { get; set; }
    }
}
