namespace ObroRio.OssAccess.Domain.Core.ValueObjects;

/// <summary>
/// Records where an image is loaded from. Components given a default image use WwwRoot.
/// </summary>
public enum ImageSource
{
    Database,
    WwwRoot,

    /// <summary>
    /// The names the UI loads images by: the database file storage and a file under the web root.
    /// </summary>
    FileStorage = Database,
    File = WwwRoot
}
