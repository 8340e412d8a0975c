namespace ObroRio.OssAccess.Domain.Communication;

using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data;
using ObroRio.OssAccess.Domain.Devices.Models;

public interface IRemoteComponentService
{
    Task<RemoteComponent> GetComponent(bool cached = true, bool notifyError = true, bool loadCounters = false, bool loadEvents = false);

    Task<IEnumerable<LegicLaunchData>> GetComponentLaunchStamps(bool cached = true, bool notifyError = true);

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
        bool notifyError = true);

    Task<bool> CheckForUpdate();
}
