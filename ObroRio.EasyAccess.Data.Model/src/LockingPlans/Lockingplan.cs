namespace ObroRio.EasyAccess.Data.Model.LockingPlans
{
    using ObroRio.EasyAccess.Common.Localization.Model.LockingPlans;
    using ObroRio.EasyAccess.Data.Model.Common;
    using ObroRio.EasyAccess.Data.Model.Media;
    using Localization;
    using System;
    using System.ComponentModel.DataAnnotations.Schema;

    /// <summary>
    /// Represents a locking plan.
    /// </summary>
    public class Lockingplan : IEntity<int>
    {
        /// <summary>
        /// Gets or sets the unique identifier.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the locking plan number.
        /// </summary>
        [LocalizedMaxLength(64, PropertyNameResourceType = typeof(PropertyNames))]
        [LocalizedRequired(PropertyNameResourceType = typeof(PropertyNames))]
        public string LockingplanNumber { get; set; }

        /// <summary>
        /// Gets or sets company code.
        /// </summary>
        [LocalizedRequired]
        public int CompanyCode { get; set; }

        /// <summary>
        /// Gets or sets the name of this locking plan.
        /// </summary>
        [NotMapped]
        public string Name
        {
            // Name has no column of its own. It reads and writes Address.Name, so it throws if
            // Address has been set to null.
            get { return this.Address.Name; }
            set { this.Address.Name = value; }
        }

        /// <inheritdoc />
        public bool Imported { get; set; }

        /// <summary>
        /// Gets or sets the note.
        /// </summary>
        [LocalizedMaxLength(500, PropertyNameResourceType = typeof(PropertyNames))]
        public string Note { get; set; }

        /// <summary>
        /// Gets or sets the address.
        /// </summary>
        public Address Address { get; set; }

        /// <summary>
        /// Gets or sets the phone.
        /// </summary>
        public PhoneInfo Phone { get; set; }

        /// <summary>
        /// Gets or sets the partner address.
        /// </summary>
        public Address PartnerAddress { get; set; }

        /// <summary>
        /// Gets or sets the partner phone.
        /// </summary>
        public PhoneInfo PartnerPhone { get; set; }

        /// <summary>
        /// Gets or sets the creation date.
        /// </summary>
        public DateTime? Created { get; set; }

        /// <summary>
        /// Gets or sets the creator.
        /// </summary>
        [LocalizedMaxLength(50, PropertyNameResourceType = typeof(PropertyNames))]
        public string CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the order date.
        /// </summary>
        public DateTime? OrderDate { get; set; }

        /// <summary>
        /// Gets or sets the locking system.
        /// </summary>
        [ForeignKey("SystemId")]
        public MechanicalSystem System { get; set; }

        /// <summary>
        /// Gets or sets the name of the foreign locking system.
        /// </summary>
        [LocalizedMaxLength(50, PropertyNameResourceType = typeof(PropertyNames))]
        public string ForeignSystem { get; set; }

        /// <summary>
        /// Gets or sets the locking system identifier.
        /// </summary>
        public int? SystemId { get; set; }

        /// <summary>
        /// Gets or sets the Lockingsystem-Code.
        /// </summary>
        [ForeignKey("PhilosophyId")]
        public MediaPhilosophy Philosophy { get; set; }

        /// <summary>
        /// Gets or sets the Lockingsystem-Code.
        /// </summary>
        public int PhilosophyId { get; set; }

        /// <summary>
        /// Gets or sets the planning type.
        /// </summary>
        [ForeignKey("PlanningTypeId")]
        public PlanningType PlanningType { get; set; }

        /// <summary>
        /// Gets or sets the name of the foreign planning type.
        /// </summary>
        [LocalizedMaxLength(50, PropertyNameResourceType = typeof(PropertyNames))]
        public string ForeignPlanningType { get; set; }

        /// <summary>
        /// Gets or sets the planning type ID.
        /// </summary>
        public int? PlanningTypeId { get; set; }

        /// <summary>
        /// Gets or sets the planning type description.
        /// </summary>
        [LocalizedMaxLength(50, PropertyNameResourceType = typeof(PropertyNames))]
        public string PlanningDescription { get; set; }

        /// <summary>
        /// Gets or sets a flag indicating whether the summertime (daylight saving) should be considered by the
        /// <see cref="Clock"/>.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if the summertime (daylight saving) should be considered by the <see cref="Clock"/>;
        /// otherwise <see langword="false"/>.
        /// </value>
        public bool Summertime { get; set; }

        /// <summary>
        /// Gets or sets active status of sending vinet over Web service.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if Vinet has been send over Web service before; otherwise <see langword="false"/>.
        /// </value>
        public bool Vinet { get; set; }

        /// <summary>
        /// Gets or sets status for enabled/disabled conservation time enabled for Jobs logs
        /// </summary>
        public bool JobsConservationTimeEnabled { get; set; }
        /// <summary>
        /// Gets or sets the consrvation time in days for Jobs logs
        /// </summary>
        public int JobsConservationTime { get; set; }

        /// <summary>
        /// Gets or sets status for enabled/disabled events conservation time logs
        /// </summary>
        public bool EventsConservationTimeEnabled { get; set; }

        public bool FourEyesRuleEnabled { get; set; }
        public bool FourEyesRuleForTransaction { get; set; }
        /// <summary>
        /// Gets or sets the consrvation time in days for events logs
        /// </summary>
        public int EventsConservationTime { get; set; }

        public bool IsDemoPlan { get; set; }

        /// <summary>
        /// Gets or sets the state of the locking plan.
        /// </summary>
        /// <seealso cref="LockingPlanState" />
        public LockingPlanState State { get; set; }

        /// <summary>
        /// Represents the source type.
        /// </summary>
        [NotMapped]
        public SourceType SourceType { get; set; }

        /// <summary>
        /// Interval od UIU synchronization
        /// </summary>
        public TimeSpan SynchroIntervalUiu { get; set; }

        /// <summary>
        /// Interval od VNT synchronization
        /// </summary>
        public TimeSpan SynchroIntervalVnt { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Lockingplan" /> class.
        /// </summary>
        public Lockingplan()
        {
            // Every address and phone part is created here so that Name and the other nested
            // fields can be used right away.
            this.Address = new Address();
            this.PartnerAddress = new Address();
            this.Phone = new PhoneInfo();
            this.PartnerPhone = new PhoneInfo();
            // Summertime is the only flag here that defaults to true, so a new plan's Clock
            // follows daylight saving unless it is switched off.
            this.Summertime = true;
        }
    }
}
