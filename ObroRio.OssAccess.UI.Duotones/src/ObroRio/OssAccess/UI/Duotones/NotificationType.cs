namespace ObroRio.OssAccess.UI.Duotones;

/// <summary>
/// The kinds of notification the script shows; each has its icon (NotificationTypeExtensions).
/// </summary>
public enum NotificationType
{
    Info,
    Success,
    Warning,
    Error
}
