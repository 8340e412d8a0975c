namespace ObroRio.OssAccess.Domain.Devices.Models;

public enum LegicLaunchCompletion
{
    /// <summary>
    /// None means neither an add nor a removal happened.
    /// </summary>
    None,
    Added,
    Removed,

    /// <summary>
    /// The names the medium search reports by: the launch data was already on the Jarvis, it was
    /// launched, or the medium has to be presented again.
    /// </summary>
    AlreadyExists = None,
    Launched = Added,
    RequiresNewibutton
}
