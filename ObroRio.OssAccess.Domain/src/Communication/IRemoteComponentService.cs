namespace ObroRio.OssAccess.Domain.Communication;

using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data;
using ObroRio.OssAccess.Domain.Devices.Models;

public interface IRemoteComponentService
{
    /// <summary>
    /// loadCounters and loadEvents add the event counters and the events, which the callers also
    /// name readStandardEvents and readTransactions. The identification, site id, door groups,
    /// time, setup state and reader versions are read every time, so withData, hasSiteId,
    /// hasGroups, hasTime, readComponentState and readReaderVersion leave the read as it is.
    /// </summary>
    Task<RemoteComponent> GetComponent(bool cached = true, bool notifyError = true, bool loadCounters = false, bool loadEvents = false,
        bool withData = true, bool hasSiteId = true, bool hasGroups = true, bool hasTime = true,
        bool readComponentState = true, bool readTransactions = false, bool readStandardEvents = false, bool readReaderVersion = true);

    /// <summary>
    /// The stamps launched on the component; takeProject leaves the read as it is.
    /// </summary>
    Task<IEnumerable<LegicLaunchData>> GetComponentLaunchStamps(bool cached = true, bool notifyError = true, bool takeProject = false);

    Task<LegicLaunchData> GetLegicLaunchDataOfStamp(string stamp);

    Task<IReadOnlyList<BlackListEntry>> GetBlackList(bool cached = true, bool notifyError = true);

    /// <summary>
    /// Returns the resulting setup state, or null. With notifyError set to false, errors are not
    /// reported to the user.
    /// </summary>
    Task<SetupState?> SetComponent(
        Identifier identifier,
        int stampLength,
        int doorId,
        int siteId,
        string doorName,
        int? unlockTime,
        int? extendedTime,
        DateTime? dateTime,
        int[] doorGroups,
        int[] currentDoorGroups,
        SetupState? setupState,
        bool notifyError = true,
        bool ignoresOnFieldEncryption = false);

    /// <summary>
    /// Puts the component of the given bus UID into its update mode (the component updater's
    /// two-hop MK2 step).
    /// </summary>
    Task StartUpdateMode(ulong uid);

    Task<bool> CheckForUpdate();
}
