/*
 * Names the channels an update can come from, or Unknown.
 */
namespace ObroRio.OssAccess.Infrastructure.Update;

public enum ApplicationUpdateSource
{
    Winget,
    MicrosoftStore,
    Unknown
}
