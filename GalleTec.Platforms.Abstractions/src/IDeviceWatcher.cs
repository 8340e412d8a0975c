namespace GalleTec.Platforms.Abstractions;

/// <summary>
/// Watches for devices; nothing is reported until Start is called.
/// </summary>
public interface IDeviceWatcher
{
    /// <summary>
    /// Starts the watcher.
    /// </summary>
    void Start();
}
