namespace ObroRio.OssAccess.Core.Events;

/// <summary>
/// Event sent whenever a new notification message is sent from the system.
/// </summary>
/// <param name="Message">Notification text</param>
/// <param name="Description">Detailed description of the notification</param>
/// <param name="Link">Hyperlink associated with the notification</param>
public record NotificationEventArgs(string Message, string Description, string? Link = null);
