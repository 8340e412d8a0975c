namespace ObroRio.OssAccess.Domain.Core.ValueObjects;

/// <summary>
/// Records where an image is loaded from. Components given a default image use WwwRoot.
/// </summary>
public enum ImageSource
{
    Database,
    WwwRoot
}
