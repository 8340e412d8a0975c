/*
 * Drives one peripheral connection and, over it, at most one component connection, and reports
 * each change to the state machine it is built with. ConnectAsync picks a connection setup keyed
 * by the connection type, subscribes to the new handler's Connected and Disconnected events, then
 * reads the peripheral's serial number and reports it. Component calls only proceed in Ready, and
 * the component search supplies the settings that ConnectComponentAsync takes. Peripheral commands
 * go over the peripheral handler and device commands over the component handler, chosen by the
 * command's type. The controller registers itself as the machine's context, so transitions read
 * its StartupMedium and serial number and may call UnregisterMedium back.
 */
using Autofac;
using Microsoft.Extensions.Logging;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses;
using GalleTec.Protocols.SepProtocol.Peripheral.Master;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Indications;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses;
using GalleTec.Utility.Core;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Domain.Devices;
using ObroRio.OssAccess.Domain.Devices.Models;
using System;
using System.Threading.Tasks;
using ReadSerialNumberCommand = GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands.ReadSerialNumberCommand;
using ReadSerialNumberResponse = GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses.ReadSerialNumberResponse;

namespace ObroRio.OssAccess.InterCom.InterCom
{
    public sealed class PeripheralController : IPeripheralController, IDeviceCommunicationHandler, IDeviceCommunicator, IPeripheralStateMachineContext
    {
        private readonly ILifetimeScope lifetimeScope;
        private readonly IPeripheralStateMachine stateMachine;
        private readonly ILogger<PeripheralController> logger;
        private IPeripheralConnectionHandler peripheralConnectionHandler;
        private IComponentConnectionHandler<DeviceResponse, DeviceCommand> componentConnectionHandler;
        private string serialNumber;

        public PeripheralController(ILifetimeScope lifetimeScope, IPeripheralStateMachine stateMachine, ILogger<PeripheralController> logger)
        {
            this.lifetimeScope = lifetimeScope;
            this.stateMachine = stateMachine;
            this.logger = logger;


            // From here on the machine's transitions read StartupMedium and SerialNumber from this
            // controller; the machine's own first transition ran earlier, with no context.
            stateMachine.SetContext(this);
        }

        /// <summary>
        /// Subscriptions go straight to the current peripheral handler; one made while no handler
        /// exists is not kept, and ConnectAsync does not carry subscriptions over to a new handler.
        /// </summary>
        public event EventHandler<DataEventArgs<PeripheralIndicationBase>> IndicationReceived
        {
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

        public StartupMedium StartupMedium { get; private set; }

        /// <summary>
        /// Null before the serial number is read and after Disconnect.
        /// </summary>
        string IPeripheralStateMachineContext.SerialNumber => serialNumber;

        public PeripheralState State => stateMachine.State;

        public bool IsInState(PeripheralState state)
        {
            return stateMachine.IsInState(state);
        }

        public async Task ConnectAsync(ConnectionTypes type, string settings)
        {
            // IsInState also matches the substates NoPeripheral and WaitForDisconnect, so a
            // reconnect is allowed during the wait after a loss; in any other state the call
            // returns without doing anything.
            if (!stateMachine.IsInState(PeripheralState.NoConnection))
            {
                return;
            }

            // The previous handler is unsubscribed before it is disposed, so its late events
            // cannot move the machine.
            if (peripheralConnectionHandler != null)
            {
                peripheralConnectionHandler.Connected -= PeripheralConnectionHandlerConnected;
                peripheralConnectionHandler.Disconnected -= PeripheralConnectionHandlerDisconnected;
                peripheralConnectionHandler.Dispose();
            }

            // If no setup is registered for the type, the call throws; if the setup returns null,
            // the call ends with no state change.
            if (lifetimeScope.TryResolveKeyed<IPeripheralConnectionSetup>(type, out var registerToProtocol))
            {
                var handler = await registerToProtocol.ConnectAsync(settings);
                if (handler is not null)
                {
                    peripheralConnectionHandler = handler;
                    // Subscribing before the serial-number request lets a connect or disconnect
                    // during that request reach the machine.
                    peripheralConnectionHandler.Connected += PeripheralConnectionHandlerConnected;
                    peripheralConnectionHandler.Disconnected += PeripheralConnectionHandlerDisconnected;

                    try
                    {
                        var createRequest = new ReadSerialNumberCommand();
                        var response = await peripheralConnectionHandler.SendReceiveAsync<ReadSerialNumberResponse>(createRequest);
                        // Set before the machine is told, because the machine copies the context's
                        // serial number when it leaves NoConnection and compares the next connect
                        // against that copy.
                        serialNumber = response.SerialNumber;
                        // A null serial number fires nothing here; only the handler's Connected
                        // event would then move the machine.
                        if (serialNumber != null)
                        {
                            stateMachine.PeripheralConnectionChanged(true, serialNumber);
                        }
                    }
                    catch (ErrorMessageException ex)
                    {
                        // The machine is still told the peripheral is connected, with no serial
                        // number, before the caller gets the wrapped error; other exception types
                        // propagate with no state change.
                        stateMachine.PeripheralConnectionChanged(true, null);
                        throw new Exception("Error while loading peripheral serial number", ex);
                    }
                }
            }
            else
            {
                throw new Exception($"No Module found for connection type \"{type}\"");
            }
        }

        /// <summary>
        /// Unsubscribing comes after Dispose, so a Disconnected event raised while the handler
        /// disposes still reaches the machine; Disconnect fires no transition of its own.
        /// </summary>
        public void Disconnect()
        {
            serialNumber = null;
            if (peripheralConnectionHandler != null)
            {
                peripheralConnectionHandler.Dispose();
                peripheralConnectionHandler.Connected -= PeripheralConnectionHandlerConnected;
                peripheralConnectionHandler.Disconnected -= PeripheralConnectionHandlerDisconnected;
            }
        }

        public async Task<bool> ConnectComponentAsync(ComponentConnectionSettingsOss settings)
        {
            // Ready includes its substates WithoutComponent and WithComponent; in any other state
            // nothing is opened and false is returned.
            if (stateMachine.IsInState(PeripheralState.Ready) && peripheralConnectionHandler != null)
            {
                componentConnectionHandler = await peripheralConnectionHandler.OpenComponentConnectionAsync(settings);

                // Subscribed before the machine moves to WithComponent, so a drop right after
                // opening is still reported.
                componentConnectionHandler.Disconnected += ComponentConnectionHandlerDisconnected;
                stateMachine.ComponentConnectionChanged(true);
                return true;
            }
            return false;
        }


        public async Task DisconnectComponentAsync()
        {
            // The disconnect command goes over the peripheral link before the component link is
            // closed. No transition is fired here; the machine leaves WithComponent only through
            // the Disconnected event, which stays subscribed while DisconnectAsync runs.
            if (stateMachine.IsInState(PeripheralState.WithComponent) && componentConnectionHandler != null)
            {
                await SendReceiveAsync<DisconnectComponentResponse>(new DisconnectComponentCommand());
                await componentConnectionHandler.DisconnectAsync();

                componentConnectionHandler.Disconnected -= ComponentConnectionHandlerDisconnected;
                componentConnectionHandler = null;
            }
        }

        /// <summary>
        /// The two SendReceiveAsync overloads are told apart by command type: peripheral telegrams
        /// here, device telegrams over the component connection below.
        /// </summary>
        public async Task<TResponse> SendReceiveAsync<TResponse>(PeripheralCommandBase command) where TResponse : PeripheralResponseBase, new()
        {
            if (peripheralConnectionHandler == null)
            {
                throw new NotSupportedException("Can't send commands if peripheral is not connected");
            }

            return await peripheralConnectionHandler.SendReceiveAsync<TResponse>(command);
        }

        public async Task<TResponse> SendReceiveAsync<TResponse>(DeviceCommand command) where TResponse : DeviceResponse, new()
        {
            if (componentConnectionHandler == null)
            {
                throw new NotSupportedException("Can't send commands if component is not connected");
            }

            return await componentConnectionHandler.SendReceiveAsync<TResponse>(command);
        }

        /// <summary>
        /// Like device commands, this needs an open component connection.
        /// </summary>
        public async ValueTask<int> GetNumberOfHopsAsync()
        {
            if (componentConnectionHandler == null)
            {
                throw new NotSupportedException("Can't send commands if component is not connected");
            }

            return await componentConnectionHandler.GetNumberOfHopsAsync();
        }

        public void RegisterMedium(StartupMedium medium)
        {
            // Set before firing so transitions read the new medium; in NoConnection the trigger is
            // ignored and only this property changes, to be read at the next connect.
            StartupMedium = medium;
            stateMachine.MediumRegistered();
        }

        public void UnregisterMedium()
        {
            // Cleared before firing; in Ready the machine then moves to MediumRegistered. The
            // machine itself also calls this on a serial-number mismatch and when the disconnect
            // wait times out.
            StartupMedium = null;
            stateMachine.MediumUnregistered();
        }

        public bool MediumHasStamp(string stamp)
        {
            // The given stamp must be non-null, at least as long as the medium's Stamp, and
            // contained in it. With no medium, the lifted comparison against null yields false.
            if (stamp != null && stamp.Length >= StartupMedium?.Stamp.Length && StartupMedium.Stamp.Contains(stamp))
            {
                return true;
            }
            return false;
        }

        public async Task<OssComponentSearchResult> SearchOssComponentAsync()
        {
            // The component found opens its OSS port keyed by the stamp and UID searched with and
            // its own device key, which the answer carries.
            var command = new SearchOssComponentCommand
            {
                SearchSerialInterface = true,
                SearchRadioInterface = true,
                Identifier = StartupMedium.Stamp,
                CredentialUid = StartupMedium.Uid
            };
            // Needs a registered medium, since the command reads its stamp and UID. Only
            // ObjectNotFound becomes an unsuccessful result with address 0 and no settings; other
            // errors reach the caller.
            try
            {
                var response = await SendReceiveAsync<SearchOssComponentResponse>(command);
                // The settings returned here are the input ConnectComponentAsync takes to open the
                // component connection.
                return new OssComponentSearchResult(true, response.InterComAddress.Value, new ComponentConnectionSettingsOss
                {
                    address = response.InterComAddress,
                    stamp = command.GetIdentifier(),
                    uid = command.GetCredentialUid(),
                    deviceKey = response.GetDeviceKey()
                });
            }
            catch (ErrorMessageException ex) when (ex.Error == CommandError.ObjectNotFound)
            {
                return new OssComponentSearchResult(false, 0, null);
            }
        }

        /// <summary>
        /// The peripheral protocol of this program has no telegram that changes a component's UID
        /// or lists the devices on the bus: an update step that needs them fails.
        /// </summary>
        public Task<bool> ChangeUidAsync(ulong uid) => throw new NotSupportedException("The peripheral protocol has no UID change");

        public Task LoadDevicesAsync() => throw new NotSupportedException("The peripheral protocol has no device list");

        private void PeripheralConnectionHandlerDisconnected(object sender, EventArgs e)
        {
            stateMachine.PeripheralConnectionChanged(false, null);
        }

        private void PeripheralConnectionHandlerConnected(object sender, EventArgs e)
        {
            // A Connected event carries no serial number, so from NoConnection with a medium the
            // machine compares its saved serial number with null.
            stateMachine.PeripheralConnectionChanged(true, null);
        }

        /// <summary>
        /// Runs as async void, so every exception is caught and logged here instead of escaping to
        /// the event source. The disconnect command is sent before ComponentDisconnected fires, so
        /// if the command fails the machine stays in WithComponent. The componentConnectionHandler
        /// field is left as it is.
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
}
