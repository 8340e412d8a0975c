/*
 * Holds the current peripheral connection handler and an optional component connection handler,
 * and forwards their connect and disconnect events to a state machine to which it passes itself as
 * context. ConnectAsync resolves a connection setup registered under the connection type's name,
 * opens the link, reads the serial number and reports the result to the state machine. A component
 * connection can be opened only in Operational and closed only in ComponentConnected. Commands are
 * routed by overload: peripheral commands go to the peripheral handler, device commands to the
 * component handler.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using GalleTec.Peripheries.Connector.Abstractions;
using GalleTec.Protocols.InterCom.Service;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses;
using GalleTec.Protocols.SepProtocol.Peripheral.Master;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Indications;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses;
using GalleTec.Utility.Core;
using GalleTec.Utility.IoC.Abstractions;
using ReadSerialNumberCommand = GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands.ReadSerialNumberCommand;
using ReadSerialNumberResponse = GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses.ReadSerialNumberResponse;

namespace GalleTec.Peripheries.Connector.Controller;

public sealed class PeripheralController : IPeripheralController, IPeripheralStateMachineContext
{
	private readonly IServiceProvider serviceProvider;
	private readonly IPeripheralStateMachine stateMachine;
	private readonly ILogger<PeripheralController> logger;
	/// <summary>
	/// Replaced on each successful ConnectAsync after the previous one is unsubscribed and
	/// disposed.
	/// </summary>
	private IPeripheralConnectionHandler peripheralConnectionHandler;
	/// <summary>
	/// Set by ConnectComponentAsync and cleared by DisconnectComponentAsync.
	/// </summary>
	private IComponentConnectionHandler<DeviceResponse, DeviceCommand> componentConnectionHandler;
	/// <summary>
	/// Read during ConnectAsync, cleared by Disconnect, and exposed to the state machine through
	/// the context interface.
	/// </summary>
	private string serialNumber;

	public PeripheralController(
		IServiceProvider serviceProvider,
		IPeripheralStateMachine stateMachine,
		ILogger<PeripheralController> logger)
	{
		this.serviceProvider = serviceProvider;
		this.stateMachine = stateMachine;
		this.logger = logger;
		// Lets the state machine read StartupMedium and SerialNumber from this instance.
		stateMachine.SetContext(this);
	}

	public event EventHandler<DataEventArgs<PeripheralIndicationBase>> IndicationReceived
	{
		// Subscriptions go to whichever handler exists at that moment: they are dropped when no
		// handler exists, and they do not move to a new handler that ConnectAsync installs later.
		add
		{
			if (peripheralConnectionHandler != null)
			{
				peripheralConnectionHandler.IndicationReceived += value;
			}
		}
		remove
		{
			if (peripheralConnectionHandler != null)
			{
				peripheralConnectionHandler.IndicationReceived -= value;
			}
		}
	}

	public IStartupMedium StartupMedium { get; private set; }
	public ConnectionTypes ConnectionType { get; private set; }
	IStartupMedium IPeripheralStateMachineContext.StartupMedium => StartupMedium;
	string IPeripheralStateMachineContext.SerialNumber => serialNumber;
	public PeripheralState State => stateMachine.State;

	public bool IsInState(PeripheralState state) => stateMachine.IsInState(state);

	public async Task ConnectAsync(ConnectionTypes type, string settings)
	{
		// Connecting is allowed only from BusPowered; in any other state the call returns without
		// error.
		if (!stateMachine.IsInState(PeripheralState.BusPowered))
		{
			return;
		}

		// Handlers are detached before Dispose so the old link's events no longer reach the state
		// machine.
		if (peripheralConnectionHandler != null)
		{
			peripheralConnectionHandler.Connected -= PeripheralConnectionHandlerConnected;
			peripheralConnectionHandler.Disconnected -= PeripheralConnectionHandlerDisconnected;
			peripheralConnectionHandler.Dispose();
		}
		// The name is the enum value's name, for example "Serial" for ConnectionTypes.Serial.
		if (serviceProvider.TryResolveNamed(type.ToString(), out IPeripheralConnectionSetup connectionSetup))
		{
			IPeripheralConnectionHandler connectionHandler = await connectionSetup.ConnectAsync(settings);
			// A null handler leaves the connection type and state unchanged and raises no error.
			if (connectionHandler != null)
			{
				ConnectionType = type;
				peripheralConnectionHandler = connectionHandler;
				peripheralConnectionHandler.Connected += PeripheralConnectionHandlerConnected;
				peripheralConnectionHandler.Disconnected += PeripheralConnectionHandlerDisconnected;

				try
				{
					ReadSerialNumberResponse response = await peripheralConnectionHandler
						.SendReceiveAsync<ReadSerialNumberResponse>(new ReadSerialNumberCommand());
					serialNumber = response.SerialNumber;
					// A null serial number leaves the state machine unchanged.
					if (serialNumber != null)
					{
						stateMachine.PeripheralConnectionChanged(true, serialNumber);
					}
				}
				catch (ErrorMessageException e)
				{
					// The state machine is told the peripheral is connected without a serial
					// number before the wrapped exception is thrown; other exception types
					// propagate unchanged.
					stateMachine.PeripheralConnectionChanged(true, null);
					throw new Exception("Error while loading peripheral serial number", e);
				}
			}
	
		}
		else
		{
			throw new Exception($"No Module found for connection type \"{type}\"");
		}
	}

	public void Disconnect()
	{
		// Dispose runs before the events are detached, so a Disconnected event raised during
		// disposal still reaches the state machine.
		serialNumber = null;
		ConnectionType = ConnectionTypes.None;
		if (peripheralConnectionHandler != null)
		{
			peripheralConnectionHandler.Dispose();
			peripheralConnectionHandler.Connected -= PeripheralConnectionHandlerConnected;
			peripheralConnectionHandler.Disconnected -= PeripheralConnectionHandlerDisconnected;
		}
	}

	public async Task<bool> ConnectComponentAsync(ComponentConnectionSettings settings)
	{
		// The settings are cast to ComponentConnectionSettingsOss, so any other subtype throws
		// InvalidCastException.
		if (stateMachine.IsInState(PeripheralState.Operational) && peripheralConnectionHandler != null)
		{
			componentConnectionHandler = await peripheralConnectionHandler.OpenComponentConnectionAsync<ComponentConnectionManagerOss, ComponentConnectionSettingsOss, DeviceResponse, DeviceCommand>((ComponentConnectionSettingsOss)settings);
			if (componentConnectionHandler == null)
			{
				return false;
			}
			componentConnectionHandler.Disconnected += ComponentConnectionHandlerDisconnected;
			stateMachine.ComponentConnectionChanged(true);
			return true;
		}
		return false;
	}

	/// <summary>
	/// The settings are built from the current StartupMedium, which is null if no medium is
	/// registered.
	/// </summary>
	public async Task<bool> ConnectComponentAsync(Func<IStartupMedium, ComponentConnectionSettings> settings) => 
		await ConnectComponentAsync(settings.Invoke(StartupMedium));

	public async Task DisconnectComponentAsync()
	{
		// The Disconnected handler is still attached during DisconnectAsync, so if the component
		// raises it there, ComponentConnectionHandlerDisconnected also runs.
		if (stateMachine.IsInState(PeripheralState.ComponentConnected) && componentConnectionHandler != null)
		{
			await componentConnectionHandler.DisconnectAsync();
			await SendReceiveAsync<DisconnectComponentResponse>(new DisconnectComponentCommand());
			componentConnectionHandler.Disconnected -= ComponentConnectionHandlerDisconnected;
			componentConnectionHandler = null;
		}
	}

	public async Task<TResponse> SendReceiveAsync<TResponse>(PeripheralCommandBase command)
		where TResponse : PeripheralResponseBase, new()
	{
		if (peripheralConnectionHandler == null)
		{
			throw new NotSupportedException("Can't send commands if peripheral is not connected");
		}

		return await peripheralConnectionHandler.SendReceiveAsync<TResponse>(command);
	}

	public async Task<TResponse> SendReceiveAsync<TResponse>(DeviceCommand command)
		where TResponse : DeviceResponse, new()
	{
		if (componentConnectionHandler == null)
		{
			throw new NotSupportedException("Can't send commands if component is not connected");
		}

		return await componentConnectionHandler.SendReceiveAsync<TResponse>(command);
	}

	public async ValueTask<int> GetNumberOfHopsAsync()
	{
		if (componentConnectionHandler == null)
		{
			throw new NotSupportedException("Can't send commands if component is not connected");
		}

		return await componentConnectionHandler.GetNumberOfHopsAsync();
	}

	/// <summary>
	/// The medium is stored before notifying, so the state machine can read it through the context.
	/// </summary>
	public void RegisterMedium(IStartupMedium medium)
	{
		StartupMedium = medium;
		stateMachine.MediumRegistered();
	}

	public void UnregisterMedium()
	{
		StartupMedium = null;
		stateMachine.MediumUnregistered();
	}

	private void PeripheralConnectionHandlerDisconnected(object sender, EventArgs e)
	{
		stateMachine.PeripheralConnectionChanged(false, null);
	}

	private void PeripheralConnectionHandlerConnected(object sender, EventArgs e)
	{
		// Reports the cached serial number, which is null after Disconnect or a failed read.
		stateMachine.PeripheralConnectionChanged(true, serialNumber);
	}

	/// <summary>
	/// Async void event handler: failures are logged, and the state machine hears of the component
	/// disconnect only after the disconnect command succeeds.
	/// </summary>
	private async void ComponentConnectionHandlerDisconnected(object sender, EventArgs e)
	{
		try
		{
			await SendReceiveAsync<DisconnectComponentResponse>(new DisconnectComponentCommand());
			stateMachine.ComponentConnectionChanged(false);
		}
		catch (Exception ex)
		{
			logger.LogError(ex, "Error on disconnect component");
		}
	}
}
