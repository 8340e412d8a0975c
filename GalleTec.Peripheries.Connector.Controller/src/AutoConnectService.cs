/*
 * Connects the peripheral controller to serial and Bluetooth devices as they are reported added,
 * and disconnects when the remembered device is reported removed. Once a connection leaves the
 * controller in JumpSupplyActive, it requests the certificate password and passes it to the
 * callback given to Start. Three fields carry state across calls: the last successfully connected
 * device (used for removal and resume), a flag that skips overlapping attempts, and a suspend flag
 * that makes device-added events be ignored. No device events are handled until Start subscribes
 * to them.
 */
using System;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Prism.Events;
using GalleTec.Peripheries.Connector.Abstractions;
using GalleTec.Platforms.Abstractions.Events;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses;

namespace GalleTec.Peripheries.Connector.Controller;

public sealed class AutoConnectService : IAutoConnectService
{
	private readonly ILogger<AutoConnectService> logger;
	private readonly IPeripheralController peripheralController;
	private readonly IEventAggregator eventAggregator;
	/// <summary>
	/// Set by Start; while null, Connect skips the password request.
	/// </summary>
	private Func<string, Task> onSecretReceivedAsync;
	/// <summary>
	/// Last device whose connect call returned without error; read by SerialDeviceRemoved and
	/// ResumeConnection.
	/// </summary>
	private SerialDeviceAddedEventArgs connectedDeviceInfo;
	private bool connecting;
	/// <summary>
	/// Set by SuspendConnection and cleared by ResumeConnection; while true, SerialDeviceAdded does
	/// nothing.
	/// </summary>
	private bool isSuspended;

	public AutoConnectService(
		ILogger<AutoConnectService> logger,
		IEventAggregator eventAggregator,
		IPeripheralController peripheralController)
	{
		this.logger = logger;
		this.peripheralController = peripheralController;
		this.eventAggregator = eventAggregator;
	}

	public void Start(Func<string, Task> onSecretReceived)
	{
		onSecretReceivedAsync = onSecretReceived;
		eventAggregator.GetEvent<SerialDeviceAddedEvent>().Subscribe(SerialDeviceAdded);
		eventAggregator.GetEvent<SerialDeviceRemovedEvent>().Subscribe(SerialDeviceRemoved);
	}

	public void SuspendConnection()
	{
		isSuspended = true;
		// Only a Bluetooth link is dropped on suspend; a serial link stays open, though new
		// devices are ignored until resume.
		if (connectedDeviceInfo?.type == ConnectionTypes.Bluetooth.ToString())
		{
			peripheralController.Disconnect();
		}
	}

	/// <summary>
	/// Calling this without a prior suspend does nothing; otherwise the suspend flag is cleared
	/// after the reconnect attempt, whether it succeeded or was logged as failed.
	/// </summary>
	public async void ResumeConnection()
	{
		if (!isSuspended)
		{
			return;
		}

		if (connectedDeviceInfo != null)
		{
			try
			{
				await Connect(connectedDeviceInfo);
			}
			catch (Exception e)
			{
				logger.LogError(e, "Jarvis reconnect failed");
			}
		}

		isSuspended = false;
	}

	/// <summary>
	/// Event handler, hence async void; exceptions are logged here because nothing awaits it.
	/// </summary>
	private async void SerialDeviceAdded(SerialDeviceAddedEventArgs device)
	{
		if (!isSuspended)
		{
			try
			{
				await Connect(device);
			}
			catch (Exception e)
			{
				logger.LogError(e, "Jarvis auto connect failed");
			}
		}
	}

	private void SerialDeviceRemoved(string deviceId)
	{
		// With no remembered device the right side is null, so only a null deviceId would match.
		if (deviceId == connectedDeviceInfo?.Id)
		{
			peripheralController.Disconnect();
		}
	}

	private async Task Connect(SerialDeviceAddedEventArgs device)
	{
		// Skips when a jump supply is already active or another attempt is still running.
		if (peripheralController.IsInState(PeripheralState.JumpSupplyActive) || connecting)
		{
			return;
		}

		try
		{
			connecting = true;
			// The type is compared as the enum's name, so any other string takes the serial path.
			if (device.type == ConnectionTypes.Bluetooth.ToString())
			{
				await ConnectWithBle(device);
			}
			else
			{
				await ConnectWithSerial(device);
			}

			// The state is checked again after connecting; the password is fetched only when the
			// new connection reached JumpSupplyActive.
			if (peripheralController.IsInState(PeripheralState.JumpSupplyActive) && onSecretReceivedAsync != null)
			{
				GetCertificatePasswordResponse response = await peripheralController.SendReceiveAsync<GetCertificatePasswordResponse>(
					new GetCertificatePasswordCommand());
				await onSecretReceivedAsync.Invoke(response.Password);
			}
		}
		finally
		{
			// Reset in finally so a thrown exception does not block later attempts.
			connecting = false;
		}
	}

	private async Task ConnectWithSerial(SerialDeviceAddedEventArgs args)
	{
		try
		{
			logger.LogDebug($"Jarvis auto connect to serial device {args.Port} start");
			// Cleared first so that a failed serial attempt leaves no remembered device.
			connectedDeviceInfo = null;
			ProtocolConnectionSettingsUsb deviceInfo = new(WasResetByJumpStart: false, args.Port);
			await peripheralController.ConnectAsync(ConnectionTypes.Serial, JsonSerializer.Serialize(deviceInfo));
			connectedDeviceInfo = args;
		}
		catch (Exception e)
		{
			// Failures are not rethrown: a failure event is published and Connect goes on to its
			// state check.
			logger.LogInformation(e, $"Jarvis could no connect to {args.Port}");
			eventAggregator.GetEvent<SerialDeviceConnectionFailedEvent>().Publish();
		}
	}

	private async Task ConnectWithBle(SerialDeviceAddedEventArgs args)
	{
		// Port must parse as an unsigned 64-bit number and Id as a Guid; otherwise a failure event
		// is published and no connection is tried.
		if (!ulong.TryParse(args.Port, out ulong connectionAddress) || !Guid.TryParse(args.Id, out Guid deviceId))
		{
			logger.LogError($"Failed to parse {args.Port} to ulong");
			eventAggregator.GetEvent<SerialDeviceConnectionFailedEvent>().Publish();
			return;
		}
			
		logger.LogDebug($"Jarvis auto connect to BLE device {deviceId} start");
		try
		{
			// Only the parsed Guid goes into the serialized settings.
			ProtocolConnectionSettingsBle deviceInfo = new(deviceId);
			await peripheralController.ConnectAsync(ConnectionTypes.Bluetooth, JsonSerializer.Serialize(deviceInfo));
			connectedDeviceInfo = args;
		}
		catch (Exception e)
		{
			logger.LogInformation(e, $"Jarvis could no connect to {deviceId}");
			eventAggregator.GetEvent<SerialDeviceConnectionFailedEvent>().Publish();
		}
	}
}
