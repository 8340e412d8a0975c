/*
 * Contract for showing info, success, warning and error messages; errors can close automatically.
 */
namespace ObroRio.OssAccess.Infrastructure.Services;

public interface INotificationMessageService
{
    Task InfoAsync(string message);

    Task SuccessAsync(string message);

    Task WarningAsync(string message);

    Task ErrorAsync(string message, bool autoclose = false);
}
