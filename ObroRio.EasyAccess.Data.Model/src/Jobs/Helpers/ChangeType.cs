/*
 * Enumerates the kinds of change that can be recorded, numbered in blocks of one hundred per
 * subject: medium settings from 1, access profiles from 102, components from 201, then door
 * groups, calendars, medium and component time profiles, the per-component settings of the Uiu
 * device from 701 and the Vnt device from 801, with No_Change at 9999. Every value is set
 * explicitly, so adding a member never shifts the numbers of the others.
 */
namespace ObroRio.EasyAccess.Data.Model.Jobs.Helpers
{
    public enum ChangeType
    {
        /// <summary>
        /// Medium settings run from 1 to 15 without gaps.
        /// </summary>
        Medium_AutoUpdateDateActive = 1,
        Medium_CollectBatteryStatus = 2,
        Medium_CollectEvents = 3,
        Medium_CommunicationFunction = 4,
        Medium_StartDate = 5,
        Medium_StartDateActive = 6,
        Medium_EndDate = 7,
        Medium_EndDateActive = 8,
        Medium_AutoUpdateDistance = 9,
        Medium_AccessProfiles = 10,
        Medium_FullRewrite = 11,
        Medium_MediumTimeProfile = 12,
        Medium_AllowedComponents = 13,
        Medium_FullRewriteBlocking = 14,
        Medium_DisableJobNumberReset = 15,
        /// <summary>
        /// Access profile values start at 102, and 101 is not assigned.
        /// </summary>
        AccessProfile_MediumTimeProfile = 102,
        AccessProfile_StartDate = 103,
        AccessProfile_StartDateActive = 104,
        AccessProfile_EndDate = 105,
        AccessProfile_EndDateActive = 106,
        AccessProfile_AllowedDoorGroups = 107, 
        AccessProfile_AllowedComponents = 108, 
        AccessProfile_DeniedComponents = 109, 
        /// <summary>
        /// Component values run from 201 to 222, then jump to 230 for the SeaNet group, so 223 to
        /// 229 are free.
        /// </summary>
        Component_TransactionLimit = 201,
        Component_FunctionalStatus = 202,
        Component_StartDate = 203,
        Component_StartDateActive = 204,
        Component_EndDate = 205,
        Component_EndDateActive = 206,
        Component_FreepassMode = 207,
        Component_VisualSignaling = 208,
        Component_TimeProfile = 209,
        Component_DeniedMedia = 210, 
        Component_DoorGroups = 211, 
        Component_SummerTime = 212, 
        Component_SoundSignaling = 213,
        Component_Calendar = 214, 
        Component_FullRewrite = 215,
        Component_AllowedMedia = 216,
        Component_WriteTransactionsToMedia = 217, 
        Component_WriteEnabledScToMedia = 218,
        Component_OperationModeLed = 219, 
        Component_FullRewriteBlocking = 220, 
        Component_BatteryOffStatus = 221,
        Component_ValidationMode = 222, 
        Component_SeaNet_RecordBatteryWarnings = 230, 
        Component_SeaNet_TransmitWarningsCount = 231,
        Component_SeaNet_RecordTransactions = 232, 
        Component_SeaNet_TransmitTransactionsCount = 233,
        Component_SeaNet_AllowAccessOnError = 234,
        /// <summary>
        /// Door groups, calendars and the two kinds of time profile each have a single value, at
        /// 301, 401, 501 and 601.
        /// </summary>
        DoorGroup_DoorGroupCode = 301, 
        Calendar_Details = 401, 
        MediumTimeProfile_TimeZones = 501,
        ComponentTimeProfile_TimeZones = 601,

        /// <summary>
        /// Each Uiu setting takes a block of six values, one per component, so a value is the block
        /// start plus the component number minus one: Component3_OpenTimeout is 707 + 3 - 1 = 709,
        /// and Component6_CylinderCode is 719 + 5 = 724.
        /// </summary>
        UiuDevice_Component1_Status = 701,
        UiuDevice_Component2_Status = 702,
        UiuDevice_Component3_Status = 703,
        UiuDevice_Component4_Status = 704,
        UiuDevice_Component5_Status = 705,
        UiuDevice_Component6_Status = 706,

        UiuDevice_Component1_OpenTimeout = 707,
        UiuDevice_Component2_OpenTimeout = 708,
        UiuDevice_Component3_OpenTimeout = 709,
        UiuDevice_Component4_OpenTimeout = 710,
        UiuDevice_Component5_OpenTimeout = 711,
        UiuDevice_Component6_OpenTimeout = 712,

        UiuDevice_Component1_LockTimeout = 713,
        UiuDevice_Component2_LockTimeout = 714,
        UiuDevice_Component3_LockTimeout = 715,
        UiuDevice_Component4_LockTimeout = 716,
        UiuDevice_Component5_LockTimeout = 717,
        UiuDevice_Component6_LockTimeout = 718,

        UiuDevice_Component1_CylinderCode = 719,
        UiuDevice_Component2_CylinderCode = 720,
        UiuDevice_Component3_CylinderCode = 721,
        UiuDevice_Component4_CylinderCode = 722,
        UiuDevice_Component5_CylinderCode = 723,
        UiuDevice_Component6_CylinderCode = 724,
        /// <summary>
        /// Comes after the last per-component block and is outside the six-value pattern.
        /// </summary>
        UiuDevice_FullRewriteBlocking = 725,

        VntDevice_ValidationActive = 801,
        VntDevice_ValidationDays = 802,
        VntDevice_CollectsEvents = 803,
        VntDevice_EventsCount = 804,
        VntDevice_Language = 805,
        VntDevice_DeleteJob = 806,
        VntDevice_FullRewriteBlocking = 807,

        /// <summary>
        /// Stands well apart from every subject block, and the highest of those ends at 807.
        /// </summary>
        No_Change = 9999,
    }
    
}
