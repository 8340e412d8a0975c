using Microsoft.JSInterop;
using ObroRio.OssAccess.UI.Duotones;

namespace ObroRio.OssAccess.Infrastructure.Services;

public class NotificationMessageService : INotificationMessageService
{
	private readonly IJSRuntime jSRuntime;
	
	public NotificationMessageService(IJSRuntime jSRuntime)
	{
		this.jSRuntime = jSRuntime;
	}
	
	/// <inheritdoc />
	public Task InfoAsync(string message)
	{
		return this.ShowAsync(message, NotificationType.Info);
	}

	/// <inheritdoc />
	public Task SuccessAsync(string message)
	{
		return this.ShowAsync(message, NotificationType.Success);
	}

	/// <inheritdoc />
	public Task WarningAsync(string message)
	{
		return this.ShowAsync(message, NotificationType.Warning);
	}

	/// <inheritdoc />
	public Task ErrorAsync(string message, bool autoclose)
	{
		return this.ShowAsync(message, NotificationType.Error, autoclose);
	}

	/// <summary>
	/// Shows the snackbar with the specified message.
	/// </summary>
	/// <param name="message">The message to show on the snackbar.</param>
	/// <param name="notificationType">The snackbar type to display.</param>
	/// <param name="autoclose">A value indicating whether the snackbar should close after showing the message.</param>
	/// <returns>A task.</returns>
	private async Task ShowAsync(string message, NotificationType notificationType, bool autoclose = true)
	{
		// The property names of this anonymous object become the field names the script function
		// receives.
		var options = new
		{
			message,
			notificationType = notificationType.ToString().ToLower(),
			icon = Path.Combine(Icons.IconPath, notificationType.ToIconString() + ".svg"),
			closeIcon = Path.Combine(Icons.IconPath, Icons.Close + ".svg"),
			autocloseTimeout = autoclose ? 5000 : 0
		};
		
		try
		{
			await this.jSRuntime.InvokeVoidAsync(InteropFunctions.TriggerNotification, options);
		}
		catch (InvalidOperationException)
		{
			// These exceptions will be thrown when using the notification during prerendering. Ignore this exception.
			// An invalid operation exception is thrown if the method is called during prerendering without providing a timeout.
		}
	}
}
