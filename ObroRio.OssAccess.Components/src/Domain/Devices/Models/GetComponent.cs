/*
 * Reads a device's identity and state over a device communication handler and packs them into one
 * RemoteComponent. SendListOfForSendCommands sends read commands in a fixed order. Some of these
 * reads must succeed, while others use the error-ignoring variant and their results are treated as
 * possibly null. Counters, transactions and the blacklist are read only when the constructor flags
 * ask for them. The finished component is kept in a field, and BuildResponseObject returns that
 * field, so it gives null until a send has run.
 */
using Microsoft.Extensions.Logging;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses;
using GalleTec.Utility.Logging;
using ObroRio.OssAccess.Core.Extensions;
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Domain.Devices;
using ObroRio.OssAccess.Domain.Devices.Models;

namespace ObroRio.OssAccess.Components.Domain.Devices.Models;
public class GetComponent : CommunicationGenerateDeviceCommands<RemoteComponent>
{
    /// <summary>
    /// These flags are set once in the constructor and choose which optional reads
    /// SendListOfForSendCommands makes; all three default to false.
    /// </summary>
    private readonly bool loadCounters;
    private readonly bool loadEvents;
    private readonly bool loadBlackList;

    private readonly ILogger logger;

    /// <summary>
    /// Stays null until SendListOfForSendCommands reaches its end, and each later run replaces it.
    /// </summary>
    private RemoteComponent component;

    public GetComponent(bool loadCounters = false, bool loadEvents = false, bool loadBlackList = false)
    {
        this.loadCounters = loadCounters;
        this.loadEvents = loadEvents;
        this.loadBlackList = loadBlackList;
        logger = LogHelper.CreateLogger<GetComponent>();
    }

    public override RemoteComponent BuildResponseObject()
    {
        return component;
    }

    public override async Task<WorkflowCommandsReturnCode> SendListOfForSendCommands(IDeviceCommunicationHandler deviceCommunication)
    {
        // Identification is read first because its SetupState decides whether the bootloader is
        // queried, and its fields fill most of the component without null checks.
        var identification = await deviceCommunication.SendReceiveAsync<ReadIdentificationResponse>(new ReadIdentificationCommand()).ConfigureAwait(false);
        // The error-ignoring variant is used here, so the result is accessed with ?. below.
        var serialNumber = await deviceCommunication.SendReceiveAndIgnoreErrorAsync<ReadSerialNumberResponse>(new ReadSerialNumberCommand()).ConfigureAwait(false);

        // boot loader version not for ktm supported
        ReadBootloaderInfoResponse booterLoaderInfo = null;
        // In the RepairSwup and RepairFirmwareUpdate states no bootloader command is sent, so
        // booterLoaderInfo stays null and the bootloader text in the component is null.
        if (identification.SetupState is not SetupState.RepairSwup and not SetupState.RepairFirmwareUpdate)
        {
            booterLoaderInfo = await deviceCommunication.SendReceiveAndIgnoreErrorAsync<ReadBootloaderInfoResponse>(new ReadBootloaderInfoCommand()).ConfigureAwait(false);
        }

        ReadLegicOsVersionResponse legicOsInfoResponse = await deviceCommunication.SendReceiveAndIgnoreErrorAsync<ReadLegicOsVersionResponse>(new ReadLegicOsVersionCommand()).ConfigureAwait(false);
        // The defect decision is computed once so that the firmware text and the application type
        // below follow the same outcome.
        bool isLegicOsDefect = IsLegicOsDefect(legicOsInfoResponse);

        var batteryStatus = await deviceCommunication.SendReceiveAndIgnoreErrorAsync<ReadBatteryStateResponse>(new ReadBatteryStateCommand()).ConfigureAwait(false);

        var unlockTime = await deviceCommunication.SendReceiveAsync<ReadUnlockTimeResponse>(new ReadUnlockTimeCommand()).ConfigureAwait(false);

        var time = await deviceCommunication.SendReceiveAsync<ReadTimeDateResponse>(new ReadTimeDateCommand()).ConfigureAwait(false);
        var dst = await deviceCommunication.SendReceiveAsync<ReadDaylightSavingStatusResponse>(new ReadDaylightSavingStatusCommand()).ConfigureAwait(false);

        var doorIdList = await deviceCommunication.DoorGroupIdListCommand(logger).ConfigureAwait(false);

        IReadOnlyList<int> counters = null;
        DateTime? lastInitialized = null;
        DateTime? lastManualReset = null;
        if (loadCounters)
        {
            var countersResponse = await deviceCommunication.SendReceiveAndIgnoreErrorAsync<ReadCountersResponse>(new ReadCountersCommand()).ConfigureAwait(false);
            // If the counters read returns null, counters and both dates stay null even though
            // loadCounters is true.
            if (countersResponse is not null)
            {
                // The list carries no names, so position is the only key: index 0 is the wake-up
                // counter and index 8 is the initialized counter, in the order added below.
                List<int> counterList = new();
                counterList.Add(countersResponse.WakeupCounter);
                counterList.Add(countersResponse.MediumCounter);
                counterList.Add(countersResponse.MediumErrorCounter);
                counterList.Add(countersResponse.DoorOpenCounter);
                counterList.Add(countersResponse.DoorCloseCounter);
                counterList.Add(countersResponse.CpuResetCounter);
                counterList.Add(countersResponse.ProgDetectedCounter);
                counterList.Add(countersResponse.BatteryWarnSignallingCounter);
                counterList.Add(countersResponse.InitializedCounter);

                counters = counterList;
                lastInitialized = countersResponse.LastInitialized;
                lastManualReset = countersResponse.LastManualReset;
            }

        }

        IReadOnlyList<Transaction> transactions = null;
        if (loadEvents)
        {
            transactions = await deviceCommunication.TransactionListCommand(logger).ConfigureAwait(false);
        }

        IReadOnlyList<BlackListEntry> blacklist = null;
        if (loadBlackList)
        {
            blacklist = await deviceCommunication.BlacklistListCommand(logger).ConfigureAwait(false);
        }

        // The bootloader text joins type, major and minor; a type X with Major 2 and Minor 5 gives
        // "X 2.5". A stamp, door name or serial number that is empty or only whitespace becomes
        // null.
        component = new RemoteComponent(
            identification.Firmware.ToComponentType(),
            identification.Firmware,
            booterLoaderInfo is null ? null : $"{booterLoaderInfo.BootloaderType} {booterLoaderInfo.Major}.{booterLoaderInfo.Minor}",
            isLegicOsDefect ? null : legicOsInfoResponse?.LegicOsInfo.FirmwareText,
            isLegicOsDefect ? LegicOSType.Unknown : legicOsInfoResponse?.LegicOsInfo.ApplicationType,
            identification.OssStamp.NullIfWhiteSpaceOrEmpty(),
            identification.StampLength,
            identification.DoorId,
            identification.SiteId,
            identification.DoorName.NullIfWhiteSpaceOrEmpty(),
            identification.SetupState,
            batteryStatus?.State,
            identification.ManufacturerID,
            serialNumber?.SerialNumber.NullIfWhiteSpaceOrEmpty(),
            unlockTime?.DefaultSeconds,
            unlockTime?.ExtendedSeconds,
            dst?.Status,
            time?.DateTime,
            doorIdList,
            transactions,
            counters,
            lastInitialized,
            lastManualReset,
            blacklist);

        // Ok is returned whenever this point is reached; missing optional data shows up only as
        // nulls in the component.
        return WorkflowCommandsReturnCode.Ok;
    }

    /// <summary>
    /// Every product id of this protocol names a LEGIC reader chip.
    /// A LEGIC product whose application type is not a defined LegicOSType value counts as
    /// defective. Its firmware text is then dropped and its type is reported as Unknown. A null
    /// response or a non-LEGIC product is never defective.
    /// </summary>
    private bool IsLegicOsDefect(ReadLegicOsVersionResponse response)
    {
        // For example, a non-null response with a defined ProductType whose ApplicationType value
        // has no LegicOSType member returns true.
        if (response is not null
            && Enum.IsDefined(response.ProductType)
            && !Enum.IsDefined(typeof(LegicOSType), response.LegicOsInfo.ApplicationType)
        )
        {
            return true;
        }
        return false;
    }
}
