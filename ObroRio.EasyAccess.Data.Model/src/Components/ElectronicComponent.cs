namespace ObroRio.EasyAccess.Data.Model.Components
{
    using ObroRio.EasyAccess.Data.Model.AccessProfiles;
    using ObroRio.EasyAccess.Data.Model.Calendars;
    using ObroRio.EasyAccess.Data.Model.Extensions;
    using ObroRio.EasyAccess.Data.Model.Localization;
    using ObroRio.EasyAccess.Data.Model.Media;
    using ObroRio.EasyAccess.Data.Model.GarbeRia;
    using ObroRio.EasyAccess.Data.Model.TimeProfiles;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Linq;
    
    /// <summary>
    /// An electronic lock cylinder. The constructor always sets StartDate and EndDate, so a newly
    /// created instance never has them null.
    /// </summary>
    public class ElectronicComponent : Component
    {
        /// <summary>
        /// Separator used to pack OldBatchNumbers into one string. A batch number that itself
        /// contains ';' comes back as two entries.
        /// </summary>
        private const char OldBatchNumbersDelimiter = ';';

		[LocalizedRequired(PropertyNameResourceType = typeof(ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.PropertyNames))]
        [SerializerEntityCode]
        public int CylinderCode { get; set; }

        public bool SummerTime { get; set; }

        public DateTime? SummerTimeStart { get; set; }

        public DateTime? SummerTimeEnd { get; set; }

        [ForeignKey("TypeId")]
        public CylinderType Type { get; set; }

        public int TypeId { get; set; }

        [ForeignKey("ModelId")]
        public CylinderModel Model { get; set; }

        public int ModelId { get; set; }

        [ForeignKey("MountingTypeId")]
        public CylinderMountingType MountingType { get; set; }

        public int MountingTypeId { get; set; }
        
		/// <summary>
		/// At most 7 characters.
		/// </summary>
		[LocalizedMaxLength(7, PropertyNameResourceType = typeof(ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.PropertyNames))]
        public string SwVersion { get; set; }

        [ForeignKey("SwConfigId")]
        public SoftwareConfiguration SwConfig { get; set; }

        public int SwConfigId { get; set; }

        /// <summary>
        /// Gets or sets the maximum number of keys the cylinder can keep in its memory.
        /// Range 0-16, 0 means as many as possible
        /// </summary>
        public int KeyCodeMax { get; set; }

        public ActivableDate StartDate { get; set; }

        public ActivableDate EndDate { get; set; }

        public bool FreepassEnabled { get; set; }

        public bool FreepassTimeProfileEnabled { get; set; }

        [ForeignKey("FreepassModeId")]
        public FreepassMode FreepassMode { get; set; }

        public int FreepassModeId { get; set; }

        public bool BatteryOffStatusEnabled { get; set; }

        [ForeignKey("BatteryOffStatusId")]
        public BatteryOffStatus BatteryOffStatus { get; set; }

        public int BatteryOffStatusId { get; set; }

        [ForeignKey("BatteryStatusId")]
        public BatteryStatus BatteryStatus { get; set; }

        /// <summary>
        /// Nullable, unlike BatteryOffStatusId, so Entity Framework treats the battery status link
        /// as optional and the battery-off status link as required.
        /// </summary>
        public int? BatteryStatusId { get; set; }

        public DateTime? BatteryStatusDate { get; set; }

        public int? TransactionLimit { get; set; }

        public int? MaxTransactionLimit { get; set; }

        public bool HasVisualSignalingFunction { get; set; }

        public bool VisualSignaling { get; set; }

        public bool HasSoundSignalingFunction { get; set; }

        public bool SoundSignaling { get; set; }

        public bool HasOperationModelLedFunction { get; set; }

        public bool OperationModeLed { get; set; }

        public bool HasWriteTransactionOnMediumFunction { get; set; }

        public bool WriteTransactionOnMedium { get; set; }

        public bool HasCylinderCodeListOnMediumFunction { get; set; }

        public bool CylinderCodeListOnMedium { get; set; }

        public bool LogBatteryStatus { get; set; }

        public int LogBatteryStatusCount { get; set; }

        public bool HasLogBatteryStatusFunction { get; set; }

        public bool LogTransactions { get; set; }

        public int LogTransactionsCount { get; set; }

        public bool HasLogTransactionsFunction { get; set; }

        /// <summary>
        /// Gets or sets whether the access authorization is maintained by the GMM in the cylinders or in the mediums.
        /// </summary>
        public bool OfflineManaged { get; set; }

        /// <summary>
        /// Gets or sets whether access is given if the temporal validation of the medium fails.
        /// This feature is avaliable from firmware version 52 on.
        /// </summary>
        public bool AllowAccessOnError { get; set; }

        /// <remarks>
        /// Null = None, ValidationMode.CheckAux == false => NC validation, newly set to HasRealTimeClock, ValidationMode.CheckAux == true => RC validation, newly set what was in the tag 06
        /// </remarks>
        [ForeignKey("ValidationModeId")]
        public ValidationMode ValidationMode { get; set; }

        public int? ValidationModeId { get; set; }

        public bool HasRealTimeClock { get; set; }

        /// <summary>
        /// Gets or sets wherther the field Calendar is activated.  
        /// </summary>
        public bool CalendarEnabled { get; set; }

        /// <summary>
        /// Gets or sets the calendar associated with this cylinder.
        /// </summary>
        [ForeignKey("CalendarId")]
        public Calendar Calendar { get; set; }

        public int? CalendarId { get; set; }

        public bool CalendarType { get; set; }

        /// <summary>
        /// At most 20 characters.
        /// </summary>
        [LocalizedMaxLength(20, PropertyNameResourceType = typeof(ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.PropertyNames))]
        public string BatchNumber { get; set; }

        /// <summary>
        /// Not stored itself: a view over OldBatchNumbersAsString. The getter builds a new array on
        /// each read, so Add on the result throws and nothing is saved. Assign a whole collection
        /// to change it, e.g. {"A1","B2"} is stored as "A1;B2".
        /// </summary>
        public ICollection<string> OldBatchNumbers
        {
            get
            {
                // A null, empty or whitespace-only string gives an empty collection, never null.
                if (string.IsNullOrWhiteSpace(this.OldBatchNumbersAsString))
                {
                    return new string[] { };
                }

                // Empty entries are kept, so "A1;;B2" reads back as three items with an empty
                // middle one.
                return this.OldBatchNumbersAsString.Split(OldBatchNumbersDelimiter);
            }
            set
            {
                // An empty collection is stored as an empty string and reads back as empty.
                // Assigning null makes string.Join throw.
                this.OldBatchNumbersAsString = string.Join(OldBatchNumbersDelimiter.ToString(), value);
            }
        }

        /// <summary>
        /// Mapped column behind OldBatchNumbers. Writing it directly changes what OldBatchNumbers
        /// returns.
        /// </summary>
        public string OldBatchNumbersAsString { get; set; }

        [ForeignKey("FunctionalStatusId")]
        public ComponentFunctionalStatus FunctionalStatus { get; set; }
        
        public int? FunctionalStatusId { get; set; }

        [ForeignKey("ComponentTimeProfileId")]
        public ComponentTimeProfile TimeProfile { get; set; }

        public int? ComponentTimeProfileId { get; set; }

        public int MutationNumber { get; set; }

        /// <summary>
        /// Gets or sets the value that indicates whether the mutation number has to be ignored in mediums creation. Is is used only in client programming.
        /// </summary>
        public bool IgnoreMutationNumber { get; set; }

        public ICollection<DoorGroup> DoorGroups { get; set; }

        public ICollection<AccessProfile> AllowedAccessProfiles { get; set; }
        
        public ICollection<AccessProfile> DeniedAccessProfiles { get; set; }

        public ICollection<ElectronicMediumBase> DeniedMedia { get; set; }
		
		/// <summary>
        /// Gets or sets the cylinder's UIU number (COM-Server) where this cylinder is connected to.
        /// </summary>
        public int UiuNumber { get; set; }

        /// <summary>
        /// Gets or sets the UIU this cylinder is connected to.
        /// </summary>
        public UiuDevice UiuDevice { get; set; }

        public int? UiuDeviceId { get; set; }

        /// <summary>
        /// Both dates are created here so that callers can set their fields without a null check.
        /// </summary>
        public ElectronicComponent()
        {
            this.StartDate = new ActivableDate();
            this.EndDate = new ActivableDate();
        }
    }
}
