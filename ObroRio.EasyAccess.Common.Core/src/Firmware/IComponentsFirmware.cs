/*
 * Declares firmware capability queries for electronic components. They answer from a cylinder type
 * code, a media philosophy code, a software version string or a configuration id, saying whether a
 * feature exists and which limits or option values apply. Two members read a log capacity from a
 * whole ElectronicComponent. Three others change components: they set functions, set defaults, or
 * move state from an original component onto a replacement.
 */
using ObroRio.EasyAccess.Data.Model.Components;

namespace ObroRio.EasyAccess.Common.Core.Firmware
{
    public interface IComponentsFirmware
    {
        int MaximumTransactionCount(int cylinderType);
        bool RealTimeClockEnabled(int cylinderType);
        bool SummertimeAvailable(int cylinderType);
        bool CalendarEnabled(int cylinderType);
        int[] GetCylinderTypesAllowingCalendar();
        bool CalendarStoreType(int mediaPhilosophy);

        /// <summary>
        /// Takes only the version string, while the freepass option queries below also take the
        /// cylinder type.
        /// </summary>
        bool FreepassModeEnabled(string softwareVersion);
        bool FreepassModeMediumOptionEnabled(int cylinderType, string softwareVersion);
        bool FreepassModeTimeOptionEnabled(int cylinderType, string softwareVersion);
        bool FreepassModeMediumTimeOptionEnabled(int cylinderType, string softwareVersion);
        int[] AvailableFreepassModeValues(int cylinderType, string softwareVersion);

        bool HasSoundSignalingFunction(int cylinderType, string softwareVersion);
        bool HasVisualSignalingFunction(int cylinderType, string softwareVersion);

        bool HasBatteryOffStatusFunction(int cylinderType, string softwareVersion);
        int[] AvailableBatteryOffValues(int cylinderType, string softwareVersion);

        bool CanWriteTransactionLogOnMedium(int mediaPhilosophy, string softwareVersion);
        /// <summary>
        /// Takes an integer software configuration where its neighbours take a version string.
        /// </summary>
        bool CylinderCodeListOnMedium(int mediaPhilosophy, int softwareConfiguration);
        bool CylinderCodeListSyncOnMediumCmdSupport(string softwareVersion);

        bool HasOperationModeLed(int mediaPhilosophy, string softwareVersion);

        bool CanCollectBatteryLog(int mediaPhilosophy, string softwareVersion);
        /// <summary>
        /// Capacity queries take the whole component rather than separate type and version codes.
        /// </summary>
        int MaxBatteryLogCount(ElectronicComponent component);

        /// <summary>
        /// Only this query combines cylinder model and configuration id with philosophy and
        /// version.
        /// </summary>
        bool CanCollectTransactionLog(int mediaPhilosophy, int cylinderModel, string softwareVersion, int softwareConfigId);
        int MaxTransactionLogCount(ElectronicComponent component);

        bool AllowAccessOnError(string softwareVersion, int softwareConfigId);

        bool SupportsValidationMode(int cylinderTypeId);
        void SetElectronicComponentFunctions(ElectronicComponent electronicComponent, int mediaPhilosophy);
        void SetElectronicComponentDefaults(ElectronicComponent electronicComponent, int mediaPhilosophy);
        /// <summary>
        /// Mounting type and model are both derived from the version string alone.
        /// </summary>
        int GetComponentCylinderMountingType(string softwareVersion);
        int GetComponentCylinderModel(string softwareVersion);
        /// <summary>
        /// The name refers to FocusPro, the member of the Philosophy enum with value 0.
        /// </summary>
        void ReplaceFocusProComponent(ElectronicComponent original, ElectronicComponent replacement);
    }
}
