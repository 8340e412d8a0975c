using System.Text.Json;
using ObroRio.OssAccess.Domain.Models;
using ObroRio.OssAccess.Infrastructure.Adapters;

namespace ObroRio.OssAccess.Host.Adapters;

/// <summary>
/// The folders of the program on this machine: the data folder (database, preferences, backups)
/// and a cache folder inside it.
/// </summary>
public class SystemFilePaths(string dataDirectory) : ISystemFilePaths
{
    public string AppDataDirectory => dataDirectory;

    public string CacheDirectory => Directory.CreateDirectory(Path.Combine(dataDirectory, "cache")).FullName;
}

/// <summary>
/// Preferences kept as JSON in preferences.json in the data folder.
/// </summary>
public class PreferencesAdapter(string dataDirectory) : IPreferencesAdapter
{
    private readonly string file = Path.Combine(dataDirectory, "preferences.json");
    private readonly object sync = new();

    public void Set<T>(string key, T value)
    {
        lock (sync)
        {
            var preferences = Read();
            preferences[key] = JsonSerializer.SerializeToElement(value);
            File.WriteAllText(file, JsonSerializer.Serialize(preferences));
        }
    }

    public T? Get<T>(string key, T defaultValue)
    {
        lock (sync)
        {
            return Read().TryGetValue(key, out var value) ? value.Deserialize<T>() : defaultValue;
        }
    }

    private Dictionary<string, JsonElement> Read() =>
        File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)) : new();
}

/// <summary>
/// The browser runs on the machine of the program, so files are exchanged through one folder
/// (OssAccess:FileDirectory, by default "files" in the data folder): a pick takes the newest file
/// there that fits, a save writes there, and the folder pick answers with it.
/// </summary>
public class FileFolderAdapter(string fileDirectory) : IFilePickerAdapter, IFileSavePickerAdapter, IFolderPickerAdapter
{
    public Task<FileInfo?> PickFileAsync() => PickFileAsync([]);

    public Task<FileInfo?> PickFileAsync(string[] fileTypeFilter)
    {
        var newest = new DirectoryInfo(fileDirectory).EnumerateFiles()
            .Where(file => fileTypeFilter.Length == 0 || fileTypeFilter.Contains(file.Extension, StringComparer.OrdinalIgnoreCase))
            .OrderByDescending(file => file.LastWriteTimeUtc)
            .FirstOrDefault();
        return Task.FromResult(newest);
    }

    public Task<FileInfo?> PickImageAsync() => PickFileAsync(ApplicationInformation.ImageExtensions);

    public Task<bool> PickSaveFileAsync(string filename, FileInfo stream)
    {
        stream.CopyTo(Path.Combine(fileDirectory, Path.GetFileName(filename)), true);
        return Task.FromResult(true);
    }

    public async Task<bool> PickSaveFileAsync(string filename, Stream stream)
    {
        await using var file = File.Create(Path.Combine(fileDirectory, Path.GetFileName(filename)));
        await stream.CopyToAsync(file);
        return true;
    }

    public Task<string?> PickFolderAsync() => Task.FromResult<string?>(fileDirectory);
}

/// <summary>
/// Not installed from the Microsoft Store: no update is offered.
/// </summary>
public class MicrosoftStoreAdapter : IMicrosoftStoreAdapter
{
    public Task<bool> HasUpdate() => Task.FromResult(false);

    public Task<bool> HasMandatoryUpdate() => Task.FromResult(false);

    public Task<bool> DownloadAndInstallUpdatesAsync(IProgress<double>? progressReport = null) => Task.FromResult(false);
}

/// <summary>
/// Not installed by winget: no update is offered.
/// </summary>
public class WingetAdapter : IWingetAdapter
{
    public Task<bool> IsWingetApplication() => Task.FromResult(false);

    public Task<bool> HasUpdate() => Task.FromResult(false);

    public Task<bool> DownloadAndInstallUpdatesAsync(IProgress<double>? progressReport = null) => Task.FromResult(false);
}
