/*
 * Maps each NotificationType to its icon name from Icons; any other value, such as an undefined
 * cast integer, throws ArgumentOutOfRangeException.
 */
namespace ObroRio.OssAccess.UI.Duotones;

public static class NotificationTypeExtensions
{
    public static string ToIconString(this NotificationType notificationType)
    {
        return notificationType switch {
            NotificationType.Info => Icons.Info,
            NotificationType.Success => Icons.Check,
            NotificationType.Warning => Icons.Warning,
            NotificationType.Error => Icons.Error,
            _ => throw new ArgumentOutOfRangeException($"Icon {notificationType} not found")
        };
    }
}
