namespace ObroRio.OssAccess.Core.Extensions;

public static class BooleanExtensions
{
    /// <summary>
    /// The value as text, or "-" while the device has not reported it.
    /// </summary>
    public static string ToMayBeString(this bool? value) => value?.ToString() ?? "-";
}
