/*
 * Update service: reads release notes, the recommended and latest notes per OS type, firmware and
 * Legic OS file lists for given versions, and clears a cache.
 */
namespace ObroRio.OssAccess.Domain.Devices;

using ObroRio.OssAccess.Domain.Devices.Entities.Update;

public interface IUpdateService
{
    ReleaseNotes GetReleaseNotes();
    ReleaseNoteEntry GetRecommendedUpdateNote(string osType, string componentFirmware);
    ReleaseNoteEntry GetLatestReleaseNote(string osType);
    IEnumerable<UpdateFileInformation> GetFirmwareList(string currentVersion);
    IEnumerable<UpdateFileInformation> GetLegicOSList(string componentVersion, string currentVersion, string osType);
    void ClearCache();
}
