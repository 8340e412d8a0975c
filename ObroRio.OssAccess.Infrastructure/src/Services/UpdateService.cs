/*
 * Finds device update packages and release notes in file storage and filters them by a device's
 * current version. Per-component update lists come from FindUpdates through a LazyCache keyed by
 * component type, emptied by ClearCache. The firmware and OS list methods keep updates whose
 * supported ranges contain the current version; the OS list is also capped by the Legic version
 * the local update store requires, and both drop duplicate names before sorting. Release notes are
 * re-read on every call.
 */
using Microsoft.Extensions.Logging;
using GalleTec.Utility.Core.Collections;
using ObroRio.Common.Persistence.Storage;
using ObroRio.Common.UpdateDownload.Store;
using ObroRio.OssAccess.Core.Xml;
using ObroRio.OssAccess.Domain.Devices;
using ObroRio.OssAccess.Domain.Devices.Entities.Update;
using System.Xml.Serialization;

namespace ObroRio.OssAccess.Infrastructure.Services;

public class UpdateService : IUpdateService
{
    private readonly ILogger logger;
    private readonly IStorageAdapter fileStorage;
    private readonly IUpdateStore updateStore;
    private readonly LazyCache<string, List<UpdateFileInformation>> cache;

    public UpdateService(
        ILogger<UpdateService> logger,
        IStorageAdapter fileStorage,
        IUpdateStore updateStore)
    {
        this.logger = logger;
        this.fileStorage = fileStorage;
        this.updateStore = updateStore;

        this.cache = new LazyCache<string, List<UpdateFileInformation>>(this.FindUpdates);
    }

    public ReleaseNotes? GetReleaseNotes() => this.FindReleaseNotes();

    public void ClearCache() => this.cache.Clear();

    public IEnumerable<UpdateFileInformation> GetFirmwareList(string? currentVersion)
    {
        List<UpdateFileInformation> updates = [];

        // The first three characters, trailing spaces trimmed, name the component and the rest
        // parses as an int: "AB 123" gives "AB" and 123. Shorter or null versions yield an empty
        // list.
        if (currentVersion?.Length >= 6)
        {
            updates.AddRange(this.FindCachedUpdates(
                currentVersion.Substring(0, 3).TrimEnd(),
                currentVersion[3..],
                int.Parse));
        }

        // Distinct keeps the first update for each Name.
        return updates
            .Distinct(new SameUpdateNameComparer())
            .OrderBy(a => a.Name);
    }

    public IEnumerable<UpdateFileInformation> GetLegicOSList(string componentVersion, string? currentVersion, string osType)
    {
        List<UpdateFileInformation> updates = [];

        if (!String.IsNullOrEmpty(osType))
        {
            // A null version fails this test and instead takes every cached update at 350;
            // versions longer than 11 characters add nothing.
            if (currentVersion?.Length <= 11)
            {
                updates.AddRange(this.FindCachedUpdates(osType, currentVersion, Version.Parse));
            }

            if (currentVersion == null)
            {
                updates.AddRange(this.FindCachedUpdates(osType));
            }
        }

        // Drops updates whose name's last word exceeds the required version: with maximum 2.5, "OS
        // 2.6" goes and "OS 2.4" stays.
        string? legicVersion = this.GetRequiredLegicVersion(componentVersion);
        if (legicVersion != null)
        {
            Version maximumVersion = Version.Parse(legicVersion);
            updates = updates.Where(a => Version.Parse(a.Name.Split(' ').LastOrDefault() ?? String.Empty) <= maximumVersion).ToList();
        }

        // Sorting is by text, so "OS 9.0" precedes "OS 10.0".
        return updates
            .Distinct(new SameUpdateNameComparer())
            .OrderByDescending(a => a.Name);
    }

    public ReleaseNoteEntry? GetRecommendedUpdateNote(string osType, string componentFirmware)
    {
        // A three-character type returns the newest note; otherwise the note whose Version equals
        // the required Legic version.
        if (osType.Length == 3)
        {
            return this.GetLatestReleaseNote(osType);
        }

        string? legicVersion = this.GetRequiredLegicVersion(componentFirmware);

        return this.GetReleaseNotes()?.ReleaseNoteList?
            .ToList()
            .Find(a => a.Types.Contains(osType) && a.Version.Equals(legicVersion));
    }

    public ReleaseNoteEntry? GetLatestReleaseNote(string osType)
    {
        if (osType == null)
        {
            return null;
        }

        return this.GetReleaseNotes()?.ReleaseNoteList?
            .Where(a => a.Types.Contains(osType))
            .MaxBy(a => a.Date);
    }

    /// <summary>
    /// Both bounds are inclusive: range 100 to 200 matches 100 and 200 but not 201.
    /// </summary>
    private IEnumerable<UpdateFileInformation> FindCachedUpdates<T>(string componentType, string currentVersion, Parser<T> parser)
        where T : IComparable<T>
    {
        T currentVersionNumber = parser(currentVersion);

        return this.cache[componentType].Where(u => u.SupportedVersions.Any(v =>
            parser(v.Minimum).CompareTo(currentVersionNumber) <= 0 &&
            !(parser(v.Maximum).CompareTo(currentVersionNumber) < 0)
        ));
    }

    private List<UpdateFileInformation> FindCachedUpdates(string componentType)
    {
        return this.cache[componentType];
    }

    private List<UpdateFileInformation> FindUpdates(string componentType)
    {
        List<UpdateFileInformation> updates = [];

        if (!this.fileStorage.DirectoryExists(componentType))
        {
            return updates;
        }

        // Each subfolder is one version; an unreadable descriptor is logged and skipped so others
        // still load.
        foreach (string versionDirectory in this.fileStorage.GetDirectoryNames($"{componentType}/*"))
        {
            try
            {
                using Stream stream = this.fileStorage.OpenFile(Path.Combine(componentType, versionDirectory, UpdateFileInformation.GetXmlFileName()), FileMode.Open, FileAccess.Read);

                UpdateFileInformation? update = stream.Deserialize<UpdateFileInformation>();
                if (update != null)
                {
                    foreach (SoftwareFile file in update.Files)
                    {
                        // Prefixes component and version folders: "fw.bin" in "1.2" of "XYZ"
                        // becomes "XYZ/1.2/fw.bin".
                        file.Filename = Path.Combine(componentType, versionDirectory, file.Filename);
                    }

                    updates.Add(update);
                }
            }
            catch (Exception e)
            {
                logger.LogWarning(e, "Couldn't get update information for {versionDirectory}", versionDirectory);
            }
        }

        return updates;
    }

    private ReleaseNotes? FindReleaseNotes()
    {
        try
        {
            using Stream stream = this.fileStorage.OpenFile(ReleaseNotes.GetXmlFileName(), FileMode.Open, FileAccess.Read);
            return stream.Deserialize<ReleaseNotes>();
        }
        catch (Exception e)
        {
            logger!.LogWarning(e, "Couldn't get release notes");
        }

        return null;
    }

    /// <summary>
    /// Waits synchronously on the store, matches the component by the first three characters of
    /// componentVersion, and returns the last word of its Legic version: "LEGIC 3.1" gives "3.1".
    /// </summary>
    private string? GetRequiredLegicVersion(string componentVersion) => this.updateStore.GetLocalUpdatesAsync().GetAwaiter().GetResult()
        .Updates.Components.Where(a => a.Name == (componentVersion is { Length: > 3 } ? componentVersion[..3] : componentVersion)).FirstOrDefault()?.LegicVersion?.Split(' ').LastOrDefault();

    private class UpdateVersionPersistence
    {
        internal static readonly string FileName = "Info.xml";

        public string? Component { get; set; }

        public string? Name { get; set; }

        public string? Version { get; set; }

        public List<VersionRange> SupportedVersions { get; set; } = [];

        public List<SoftwareFile> Files { get; set; } = [];
    }

    private sealed class VersionRange
    {
        public string? Minimum { get; set; }

        public string? Maximum { get; set; }
    }

    /// <summary>
    /// Equal means identical Name text, case-sensitive.
    /// </summary>
    private class SameUpdateNameComparer : IEqualityComparer<UpdateFileInformation>
    {
        public bool Equals(UpdateFileInformation? x, UpdateFileInformation? y)
        {
            return x != null && y != null && x.Name.Equals(y.Name);
        }

        public int GetHashCode(UpdateFileInformation obj)
        {
            return obj.Name.GetHashCode();
        }
    }

    // delegate for parsing strings
    private delegate T Parser<T>(string input) where T : IComparable<T>;
}
