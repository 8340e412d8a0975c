using System;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Data.Model.Components
{
    /// <summary>
    /// Every component belongs to a locking plan through IEntityWithLockingPlan&lt;int&gt;.
    /// </summary>
    public interface IComponent : IEntityWithLockingPlan<int>
    {
        /// <summary>
        /// Components bar code
        /// </summary>
        string ArticleNumber { get; set; }

        /// <summary>
        /// Current components status
        /// </summary>
        ComponentStatus Status { get; set; }

        /// <summary>
        /// The status is optional because StatusId is nullable.
        /// </summary>
        int? StatusId { get; set; }
        /// <summary>
        /// Note
        /// </summary>
        String Note { get; set; }

        /// <summary>
        /// Description of this component - type dependant
        /// </summary>
        String Description1 { get; set; }

        /// <summary>
        /// Description of this component - type dependant
        /// </summary>
        String Description2 { get; set; }

        /// <summary>
        /// Count of components
        /// </summary>
        int Count { get; set; }

    }

    /// <summary>
    /// An electronic component adds cylinder settings, validity dates and access relations to the
    /// base component.
    /// </summary>
    public interface IElectronicComponent : IComponent
    {

        /// <summary>
        /// Identification number of the electronic cylinder.
        /// </summary>
        String CylinderCode { get; set; }

        /// <summary>
        /// If true, automatic adaptation of cylinder clock to summer time is activated
        /// </summary>
        Boolean SummerTime { get; set; }

        /// <summary>
        /// Type of this electronic cylinder
        /// </summary>
        CylinderType Type { get; set; }
        /// <summary>
        /// The type, model and mounting type are required because their ids are non-nullable ints.
        /// </summary>
        int TypeId { get; set; }

        ///<summary>
        ///Model of this electronic cylinder
        ///</summary>
        CylinderModel Model { get; set; }
        int ModelId { get; set; }

        /// <summary>
        /// One of the cylinder mounting types
        /// </summary>
        CylinderMountingType MountingType { get; set; }
        int MountingTypeId { get; set; }

        /// <summary>
        /// Current state of the internal battery
        /// </summary>
        BatteryStatus BatteryStatus { get; set; }

        /// <summary>
        /// Battery status is required, but the date of the last reading may be null.
        /// </summary>
        int BatteryStatusId { get; set; }

        /// <summary>
        /// Current date when cylinder was connected.
        /// </summary>
        DateTime? BatteryStatusDate { get; set; }

        /// <summary>
        /// Starts date of summer time.
        /// </summary>
        DateTime? SummerTimeStart { get; set; }

        /// <summary>
        /// Ends date of summer time.
        /// </summary>
        DateTime? SummerTimeEnd { get; set; }

        /// <summary>
        /// The software configuration is required because SwConfigId is not nullable.
        /// </summary>
        SoftwareConfiguration SwConfig { get; set; }
        int SwConfigId { get; set; }

        /// <summary>
        /// CloseOnLowBattery. Only relevant, if cylinders have new software version
        /// </summary>
        Boolean CloseOnLowBattery { get; set; }

        /// <summary>
        /// KeyCodeMax
        /// </summary>
        int KeyCodeMax { get; set; }

        /// <summary>
        /// Validity start date
        /// </summary>
        Media.ActivableDate StartDate { get; set; }

        /// <summary>
        /// Validity end date
        /// </summary>
        Media.ActivableDate EndDate { get; set; }

        #region Serializable properties

        /// <summary>
        /// Freepass mode
        /// </summary>
        FreepassMode FreepassMode { get; set; }
        /// <summary>
        /// Freepass mode and battery off status are required lookup references.
        /// </summary>
        int FreepassModeId { get; set; }

        /// <summary>
        /// Battery off status enabled
        /// </summary>
        BatteryOffStatus BatteryOffStatus { get; set; }

        int BatteryOffStatusId { get; set; }

        /// <summary>
        /// Transaction limit
        /// </summary>
        int? TransactionLimit { get; set; }

        /// <summary>
        /// Max Transaction limit
        /// </summary>
        int? MaxTransactionLimit { get; set; }

        /// <summary>
        /// EventSegmentLedSetup
        /// </summary>
        Boolean OperationModeLed { get; set; }

        /// <summary>
        /// Transactions
        /// <remarks>
        /// Maxlength = 114
        /// </remarks>
        /// </summary>
        String TransactionsSetup { get; set; }

        /// <summary>
        /// Transactions
        /// <remarks>
        /// Maxlength = 52
        /// </remarks>
        /// </summary>
        String MediumCodeListSetup { get; set; }

        /// <summary>
        /// EventSegmentBatteryStatus;
        /// </summary>
        Boolean EventSegmentBatteryStatusSetup { get; set; }

        /// <summary>
        /// EventSegmentBatteryStatus;
        /// </summary>
        int EventSegmentNoOfBatteryStatus { get; set; }

        /// <summary>
        /// EventSegmentTransactions;
        /// </summary>
        Boolean EventSegmentTransactionSetup { get; set; }

        /// <summary>
        /// EventSegmentTransactions;
        /// </summary>
        int EventSegmentNoOfTransactions { get; set; }

        /// <summary>
        /// EventSegmentWriteProblems;
        /// </summary>
        Boolean EventSegmentWriteErrorSetup { get; set; }

        /// <summary>
        /// Cylinder is managed by an offline system.
        /// </summary>
        Boolean OfflineManaged { get; set; }

        /// <summary>
        /// Hardware number identified by the UIU
        /// </summary>
        String UiuNumber { get; set; }

        /// <summary>
        /// Software batch number
        /// </summary>
        String BatchNumber { get; set; }

        /// <summary>
        /// Software version number - three characters
        /// </summary>
        String SwVersion { get; set; }

        /// <summary>
        /// Performance description eg. "5.1.19" (not null)
        /// </summary>
        String PerformanceProfile { get; set; }
        #endregion

        /// <summary>
        /// Functional status and the time profile are optional lookups.
        /// </summary>
        ComponentFunctionalStatus FunctionalStatus { get; set; }

        int? FunctionalStatusId { get; set; }

        TimeProfiles.ComponentTimeProfile TimeProfile { get; set; }

        int? ComponentTimeProfileId { get; set; }

        /// <summary>
        /// MutationNumber is a plain int; nothing here increments it.
        /// </summary>
        int MutationNumber { get; set; }
        /// <summary>
        /// Entities that this electronic cylinder is authorized for.
        /// </summary>
        ICollection<DoorGroup> DoorGroups { get; set; }
        /// <summary>
        /// Entities that are authorized to use this electronic cylinder.
        /// </summary>
        ICollection<AccessProfiles.AccessProfile> AllowedAccessProfiles { get; set; }
        /// <summary>
        /// Denied profiles and denied media are separate relationships from the allowed ones.
        /// </summary>
        ICollection<AccessProfiles.AccessProfile> DeniedAccessProfiles { get; set; }
        ICollection<Media.ElectronicMediumBase> DeniedMedia { get; set; }
    }
}
