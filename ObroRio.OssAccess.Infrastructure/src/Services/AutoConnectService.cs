/*
 * Connects the peripheral controller to a newly added serial device, and disconnects it when that
 * same device is removed. The constructor subscribes both handlers. A successful connect records
 * the device's identifier, so removing any other device is ignored. A failed connect is logged and
 * a connection-failed event is published.
 */
using System.Text.Json;

using Microsoft.Extensions.Logging;

using Prism.Events;

using ObroRio.OssAccess.Core.Events;
using ObroRio.OssAccess.Domain.Communication;

namespace ObroRio.OssAccess.Infrastructure.Services;

public sealed class AutoConnectService
{
	private readonly ILogger<AutoConnectService> logger;
	private readonly IPeripheralController peripheralController;
	private readonly IEventAggregator eventAggregator;
	/// <summary>
	/// Written after an awaited connect and read by the removal handler, which may run on another
	/// thread.
	/// </summary>
	private volatile string connectedDevice;

	public AutoConnectService(ILogger<AutoConnectService> logger, IEventAggregator eventAggregator, IPeripheralController peripheralController)
	{
		this.logger = logger;
		this.peripheralController = peripheralController;
		this.eventAggregator = eventAggregator;
		eventAggregator.GetEvent<SerialDeviceAddedEvent>().Subscribe(SerialDeviceAdded);
		eventAggregator.GetEvent<SerialDeviceRemovedEvent>().Subscribe(SerialDeviceRemoved);
	}

	private async void SerialDeviceAdded(SerialDeviceAddedEventArgs device)
	{
		// When the controller is in any other state, a newly added device is ignored.
		if (peripheralController.IsInState(PeripheralState.NotConnected))
		{
			logger.LogDebug($"Jarvis auto connect to {device.Port} start");
			// Cleared before the attempt, so a removal event during connecting cannot match the
			// earlier device.
			connectedDevice = null;

			try
			{
				// The port is sent as a JSON object with a single Port property.
				await peripheralController.ConnectAsync(ConnectionTypes.SerialPort, JsonSerializer.Serialize(new { Port = device.Port }));
				connectedDevice = device.Id;
			}
			catch (Exception ex)
			{
				// The handler is async void, so this catch is the only place that connect failures
				// are handled.
				logger.LogInformation(ex, $"Jarvis could no connect to {device.Port}");
				eventAggregator.GetEvent<SerialDeviceConnectionFailedEvent>().Publish();
			}
		}
	}

	private void SerialDeviceRemoved(string deviceId)
	{
		if (deviceId == connectedDevice)
		{
			peripheralController.Disconnect();
		}
	}
}
