/*
 * Wraps an InterCom service and a peripheral connection manager so callers can exchange telegrams
 * with a peripheral and open connections to OSS components behind it. Requests go through one
 * async lock, so they run one at a time. Connection events and IsConnected pass straight through
 * to the manager. A component connection reuses the same service and the peripheral's remote
 * address. After it connects, it asks for a routing table so the hop count to the component can be
 * read later.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using GalleTec.Protocols.InterCom.Net;
using GalleTec.Protocols.InterCom.Service;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Responses;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses;
using GalleTec.Protocols.SepProtocol.Peripheral.Master;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Indications;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses;
using GalleTec.Utility.Core;
using ObroRio.OssAccess.Core.Utility.Async;
using ObroRio.OssAccess.Domain.Communication;
using Network = GalleTec.Protocols.InterCom.Net.Network;

namespace ObroRio.OssAccess.InterCom.InterCom;

internal sealed class SerialConnectionHandler : IPeripheralConnectionHandler {
    private readonly IInterComService              interCom;
    private readonly IPeripheralConnectionManager  manager;
    /// <summary>
    /// Shared by SendReceiveAsync and OpenComponentConnectionAsync, so no peripheral request
    /// overlaps another or overlaps the opening of a component connection.
    /// </summary>
    private readonly AsyncLock                     sendReceiveLock = new ();

    public SerialConnectionHandler(IInterComService interComService, IPeripheralConnectionManager connectionManager) {
        interCom = interComService;
        manager  = connectionManager;
    }

    /// <summary>
    /// Subscriptions go directly onto the manager's event, so this class keeps no handler list of
    /// its own.
    /// </summary>
    public event EventHandler Connected {
        add => manager.Connected += value;

        remove => manager.Connected -= value;
    }

    public event EventHandler Disconnected {
        add => manager.Disconnected += value;

        remove => manager.Disconnected -= value;
    }

    public event EventHandler<DataEventArgs<PeripheralIndicationBase>> IndicationReceived {
        add => manager.IndicationReceived += value;

        remove => manager.IndicationReceived -= value;
    }

    public bool IsConnected => manager.IsConnected;

    /// <summary>
    /// The service is started before the manager, and Dispose stops them in the opposite order.
    /// </summary>
    public void Start() {
        interCom.Start();
        manager.Start();
    }

    public void Dispose() {
        manager.Dispose();
        interCom.Stop();
        sendReceiveLock.Dispose();
    }

    /// <summary>
    /// The lock is held until the manager's response task completes, so a second caller waits for
    /// it.
    /// </summary>
    public async Task<TResponse> SendReceiveAsync<TResponse>(PeripheralCommandBase command) where TResponse : PeripheralResponseBase, new() {
        using var lockAsync = await sendReceiveLock.LockAsync();
        return await manager.SendReceive<TResponse>(command);
    }

    /// <summary>
    /// The lock is held for the whole connect, so peripheral requests wait until the component
    /// connection succeeds or throws.
    /// </summary>
    public async Task<IComponentConnectionHandler<DeviceResponse, DeviceCommand>> OpenComponentConnectionAsync(ComponentConnectionSettingsOss settings) {
        using var lockAsync = await sendReceiveLock.LockAsync();

        // Create manager
        var connection = new ComponentConnectionHandler<ComponentConnectionManagerOss, DeviceResponse, DeviceCommand, ComponentConnectionSettingsOss>(
            new ComponentConnectionManagerOss(interCom),
            interCom, manager.RemoteAddress);

        // Connect to OSS:
        await connection.ConnectAsync(settings);
        // The caller owns the returned handler. Its Dispose only releases its lock, so
        // DisconnectAsync must be called to end the connection.
        return connection;
    }

    #region Classes

    private class ComponentConnectionHandler<TConnection, TResponseBase, TCommandBase, TSettings> : IComponentConnectionHandler<TResponseBase, TCommandBase>
        where TConnection : ComponentConnectionManagerBase<TResponseBase, TCommandBase, TSettings>
        where TResponseBase : DeviceResponseBase
        where TCommandBase : DeviceCommandBase
        where TSettings : ComponentConnectionSettings {
        private readonly TConnection                                    connection;
        private readonly IInterComService                               interComService;
        private readonly Network.NetworkAddress                         peripheralRemoteAddress;
        /// <summary>
        /// Completed exactly once by a routing table callback, because SetResult throws if it is
        /// called a second time.
        /// </summary>
        private readonly TaskCompletionSource<Network.IRoutingTable>    routingTableTcs = new ();
        /// <summary>
        /// This lock is separate from the outer handler's lock, so requests on different component
        /// connections do not block each other.
        /// </summary>
        private readonly AsyncLock                                      sendReceiveLock = new ();
        /// <summary>
        /// Caches the awaited routing table so later hop queries skip the await.
        /// </summary>
        private          Network.IRoutingTable?                         routingTable;

        public ComponentConnectionHandler(TConnection connection, IInterComService interComService, Network.NetworkAddress peripheralRemoteAddress) {
            this.connection              = connection;
            this.interComService         = interComService;
            this.peripheralRemoteAddress = peripheralRemoteAddress;
        }

        public event EventHandler Disconnected {
            add => connection.Disconnected += value;

            remove => connection.Disconnected -= value;
        }

        /// <summary>
        /// Both handlers are attached before Connect, so an event raised during the call is not
        /// lost. TrySet lets whichever event fires first decide the outcome. A failed connect
        /// surfaces as an IOException naming settings.address. The routing table is requested only
        /// if the connection is still up after the await.
        /// </summary>
        public async Task ConnectAsync(TSettings settings) {
            var tcs = new TaskCompletionSource<object?>();
            connection.ConnectFailed += (_, _) => tcs.TrySetException(new IOException($"Couldn't connect to {settings.address}"));
            connection.Connected     += (_, _) => tcs.TrySetResult(null);
            connection.Connect(settings);
            await tcs.Task;

            // When we are connected then request the routing table:
            if (connection.IsConnected) {
                interComService.SendRoutingTableRequest(peripheralRemoteAddress,
                    RoutingTableResult, RoutingTableException);
            }
        }

        public async Task<TResponse> SendReceiveAsync<TResponse>(TCommandBase command) where TResponse : TResponseBase, new() {
            using var lockAsync = await sendReceiveLock.LockAsync();
            return await connection.SendReceive<TResponse>(command);
        }

        /// <summary>
        /// The handler is attached before Disconnect so the event cannot be missed. If the
        /// connection is already down, the method returns without waiting.
        /// </summary>
        public async Task DisconnectAsync() {
            var tcs = new TaskCompletionSource<object?>();
            connection.Disconnected += (_, _) => tcs.TrySetResult(null);

            if (connection.IsConnected) {
                connection.Disconnect();
                await tcs.Task;
            }
        }

        public void Dispose() => sendReceiveLock.Dispose();

        /// <summary>
        /// Waits for the routing table, then returns the hops of the entry whose address matches
        /// the connection's remote address. For example, with entries 5→1 hop and 7→2 hops and
        /// remote address 7, it returns 2. First throws if no entry matches.
        /// </summary>
        public async ValueTask<int> GetNumberOfHopsAsync() {
            routingTable ??= await routingTableTcs.Task;
            return routingTable.First(a => a.Address.Value == connection.RemoteAddress.Value).Hops;
        }

        /// <summary>
        /// Passed as the success callback of SendRoutingTableRequest.
        /// </summary>
        private void RoutingTableResult(Network.IRoutingTable rt) => routingTableTcs.SetResult(rt);

        private void RoutingTableException(Exception exception) => routingTableTcs.SetException(exception);
    }

    #endregion
}
