/*
 * Status names stored as lowercase strings. Warning, Error and Info have the same values as
 * Icons.Warning, Icons.Error and Icons.Info.
 */
namespace ObroRio.OssAccess.UI.Duotones;

public static class MiniStatus
{
    public static readonly string Disabled = "disabled";
    public static readonly string Success = "success";
    public static readonly string Warning = "warning";
    public static readonly string Error = "error";
    public static readonly string Info = "info";
}
