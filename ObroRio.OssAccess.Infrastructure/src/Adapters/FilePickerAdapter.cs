/*
 * Declares contracts for platform services: picking files, images and folders, saving data to a
 * chosen file, storing typed preferences by key, and checking for and installing application
 * updates through two channels that share IApplicationUpdate.
 */
namespace ObroRio.OssAccess.Infrastructure.Adapters;

public interface IApplicationUpdate
{
    Task<bool> HasUpdate();

    Task<bool> DownloadAndInstallUpdatesAsync(IProgress<double>? progressReport = null);
}

public interface IFilePickerAdapter
{
    Task<FileInfo?> PickFileAsync();

    /// <summary>
    /// params lets callers pass any number of extensions, including none.
    /// </summary>
    Task<FileInfo?> PickFileAsync(params string[] allowedFileExtenstions);

    Task<FileInfo?> PickImageAsync();
}

public interface IFileSavePickerAdapter
{
    Task<bool> PickSaveFileAsync(string fileName, FileInfo stream);

    Task<bool> PickSaveFileAsync(string fileName, Stream stream);
}

public interface IFolderPickerAdapter
{
    Task<string?> PickFolderAsync();
}

public interface IMicrosoftStoreAdapter : IApplicationUpdate
{
    Task<bool> HasMandatoryUpdate();
}

public interface IPreferencesAdapter
{
    void Set<T>(string key, T value);

    T? Get<T>(string key, T defaultValue = default);
}

public interface IWingetAdapter : IApplicationUpdate
{
    Task<bool> IsWingetApplication();
}
