namespace ObroRio.EasyAccess.Data.Model.GarbeRia
{
    using System;
    using System.ComponentModel.DataAnnotations.Schema;
    using Common;
    using Localization;
    using LockingPlans;
    using ObroRio.EasyAccess.Common.Localization.Model.GarbeRia;

    /// <summary>
    /// Base class for all GarbeRia devices.
    /// </summary>
    public abstract class GarbeRiaDevice : EntityBase, IEntityWithLockingPlan<int>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GarbeRiaDevice"/> class.
        /// </summary>
        protected GarbeRiaDevice()
        {
            // The address parts start as empty objects, so callers can set their fields on a new
            // device without null checks.
            this.IpAddress = new IpAddress();
            // When the entity is loaded from the store, the loaded values replace these defaults.
            this.Address = new Address();
        }

        /// <inheritdoc />
        [ForeignKey("LockingplanId")]
        public Lockingplan Lockingplan { get; set; }

        /// <inheritdoc />
        public int LockingplanId { get; set; }

        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// Gets or sets the IP address of the component.
        /// </summary>
        public IpAddress IpAddress { get; set; }

        /// <summary>
        /// Gets or sets the address of the component.
        /// </summary>
        public Address Address { get; set; }

        /// <summary>
        /// Gets or sets the functional status.
        /// </summary>
        [ForeignKey("FunctionalStatusId")]
        public SeaNetFunctionalStatus FunctionalStatus { get; set; }

        /// <summary>
        /// Gets or sets the functional status ID.
        /// </summary>
        public int FunctionalStatusId { get; set; }

        /// <summary>
        /// Gets or sets the article number.
        /// </summary>
        [LocalizedMaxLength(30)]
        public string ArticleNumber { get; set; }

        /// <summary>
        /// Gets or sets the name of the unit.
        /// </summary>
        [LocalizedMaxLength(64, PropertyNameResourceType = typeof(PropertyNames))]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the number.
        /// </summary>
        public int Number { get; set; }

        /// <summary>
        /// Gets or sets the note.
        /// </summary>
        [LocalizedMaxLength(512, PropertyNameResourceType = typeof(PropertyNames))]
        public string Note { get; set; }

        /// <summary>
        /// Gets or sets the software version.
        /// </summary>
        [LocalizedMaxLength(32, PropertyNameResourceType = typeof(PropertyNames))]
        public string SoftwareVersion { get; set; }

        /// <summary>
        /// Gets or sets the unit count.
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// Gets or sets the date time of the last synchronization of this GarbeRia device.
        /// </summary>
        public DateTime? LastSynchronized { get; set; }
    }
}
