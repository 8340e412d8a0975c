namespace ObroRio.OssAccess.Domain.Devices.Models;

public enum LegicLaunchCompletion
{
    /// <summary>
    /// None means neither an add nor a removal happened.
    /// </summary>
    None,
    Added,
    Removed
}
