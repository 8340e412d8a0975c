/*
 * Puts a peripheral connection manager and an InterCom service behind one handler. The handler
 * passes on the manager's connection events, indications and statistics, and uses an async lock so
 * that command/response exchanges run one at a time. Start starts the InterCom service and then
 * the manager, and Dispose shuts them down in the reverse order. To open a component, the handler
 * builds a manager of the requested type by reflection and wraps it in a nested handler. That
 * nested handler connects, waits for a Connected or Disconnected event, and then asks the
 * peripheral for its routing table, from which it reads hop counts.
 */
using GalleTec.Peripheries.Connector.Abstractions;
using GalleTec.Protocols.InterCom.Net.DataLink;
using GalleTec.Protocols.InterCom.Net.Network;
using GalleTec.Protocols.InterCom.Service;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Responses;
using GalleTec.Protocols.SepProtocol.Peripheral.Master;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Indications;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses;
using GalleTec.Utility.Async;
using GalleTec.Utility.Core;

namespace GalleTec.Peripheries.Connector.Controller;

internal sealed class SerialConnectionHandler(
    IInterComService interComService, 
    IPeripheralConnectionManager connectionManager) : 
    IPeripheralConnectionHandler
{
    private readonly IInterComService interCom = interComService;
    private readonly IPeripheralConnectionManager manager = connectionManager;
    /// <summary>
    /// Each SendReceiveAsync call holds this lock, so only one command waits for its response
    /// through the manager at a time.
    /// </summary>
    private readonly AsyncLock sendReceiveLock = new();


    /// <summary>
    /// Subscriptions go straight to the manager's events, so this class stores no handlers of its
    /// own.
    /// </summary>
    public event EventHandler Connected
    {
        add { manager.Connected += value; }
        remove { manager.Connected -= value; }
    }
    public event EventHandler Disconnected
    {
        add { manager.Disconnected += value; }
        remove { manager.Disconnected -= value; }
    }

    public bool IsConnected => manager.IsConnected;

    public bool IsAutoReconnect { get; set; }

    public IDataLinkLayerStatistics Statistics => interCom.Statistics;

    public event EventHandler<DataEventArgs<PeripheralIndicationBase>> IndicationReceived
    {
        add { manager.IndicationReceived += value; }
        remove { manager.IndicationReceived -= value; }
    }

    public void Start()
    {
        interCom.Start();
        manager.Start();
    }

    public void Dispose()
    {
        manager.Dispose();
        interCom.Stop();
    }

    public async Task<TResponse> SendReceiveAsync<TResponse>(
        PeripheralCommandBase command) 
        where TResponse : PeripheralResponseBase, new()
    {
        // The releaser is disposed whether the manager's call returns or throws, so a faulted
        // exchange still frees the lock.
        using var releaser = await sendReceiveLock.LockAsync();
        return await manager.SendReceiveAsync<TResponse>(command);
    }

    public async Task<IComponentConnectionHandler<TDeviceResponse, TDeviceCommand>?> OpenComponentConnectionAsync<TManager, TSettings, TDeviceResponse, TDeviceCommand>(TSettings settings, IInterComService? componentInterCom = null)
        where TDeviceResponse : DeviceResponseBase
        where TDeviceCommand : DeviceCommandBase
        where TManager : IComponentConnectionManager<TDeviceResponse, TDeviceCommand, TSettings>
        where TSettings : ComponentConnectionSettings
    {
        // CreateInstance looks for a constructor that takes one IInterComService argument. It is
        // given the component-specific service if one was passed, otherwise the shared one. If
        // TManager has no matching constructor, CreateInstance throws instead of returning null.
        if (Activator.CreateInstance(typeof(TManager), componentInterCom ?? interCom) is not TManager connectionManager)
            return null;

        // The nested handler gets the shared interCom even when componentInterCom was given, along
        // with the peripheral's remote address for the routing-table request.
        var connection = new ComponentConnectionHandler<TManager, TDeviceResponse, TDeviceCommand, TSettings>(connectionManager, interCom, manager.RemoteAddress);
        // Awaiting here means the caller only gets a handler after the connect succeeds. A failed
        // connect surfaces as the IOException from ConnectAsync.
        await connection.ConnectAsync(settings);
        return connection;
    }

    /// <summary>
    /// Wraps one component's connection manager, serializes its exchanges, and resolves its hop
    /// count from the peripheral's routing table.
    /// </summary>
    private class ComponentConnectionHandler<TConnectionManager, TResponseBase, TCommandBase, TSettings> : IComponentConnectionHandler<TResponseBase, TCommandBase>
        where TConnectionManager : IComponentConnectionManager<TResponseBase, TCommandBase, TSettings>
        where TResponseBase : DeviceResponseBase
        where TCommandBase : DeviceCommandBase
        where TSettings : ComponentConnectionSettings
    {
        private readonly TConnectionManager connectionManager;
        private readonly IInterComService interComService;
        private readonly NetworkAddress peripheralRemoteAddress;
        private readonly AsyncLock sendReceiveLock = new();
        /// <summary>
        /// The routing-table callbacks complete this source, so GetNumberOfHopsAsync waits until
        /// the table arrives or fails with the request's exception.
        /// </summary>
        private readonly TaskCompletionSource<IRoutingTable> routingTableTcs = new();
        private IRoutingTable? routingTable;
        private NetworkAddress componentAddress;

        public ComponentConnectionHandler(TConnectionManager connectionManager, IInterComService interComService, 
            NetworkAddress peripheralRemoteAddress)
        {
            this.connectionManager = connectionManager;
            this.interComService = interComService;
            this.peripheralRemoteAddress = peripheralRemoteAddress;
        }

        public event EventHandler Disconnected
        {
            add { connectionManager.Disconnected += value; }
            remove { connectionManager.Disconnected -= value; }
        }

        public async Task ConnectAsync(TSettings settings)
        {
            // Both handlers use TrySet, so whichever event fires first decides the outcome and any
            // later event is ignored.
            var tcs = new TaskCompletionSource<object?>();
            void ConnectedHandler(object? s, EventArgs e) => tcs.TrySetResult(null);
            void DisconnectedHandler(object? s, EventArgs e) => tcs.TrySetException(new IOException($"Couldn't connect to {settings.address}"));
            connectionManager.Connected += ConnectedHandler;
            connectionManager.Disconnected += DisconnectedHandler;
            // The result of this call is not awaited; completion is observed only through the two
            // events.
            connectionManager.ConnectAsync(settings);
            await tcs.Task;
            // The peripheral's routing table lists the components behind it, with their hop counts.
            componentAddress = settings.address;
            // The table is requested without waiting, and its result or error goes to
            // routingTableTcs. Because this runs only after the connect succeeds, a failed connect
            // never sends a request.
            interComService.SendRoutingTableRequest(peripheralRemoteAddress, RoutingTableResult, RoutingTableException);
        }
        public async Task<TResponse> SendReceiveAsync<TResponse>(TCommandBase command) 
            where TResponse : TResponseBase, new()
        {
            using var releaser = await sendReceiveLock.LockAsync();
            var responseTask = connectionManager.SendReceiveAsync<TResponse>(command);
            return await responseTask;
        }

        public async Task DisconnectAsync()
        {
            var tcs = new TaskCompletionSource<object?>();
            // Only the Disconnected event completes this wait, so the method has no failure path
            // and finishes only when the manager raises that event.
            void DisconnectedHandler(object? s, EventArgs e) => tcs.TrySetResult(null);
            connectionManager.Disconnected += DisconnectedHandler;
            connectionManager.DisconnectAsync();

            await tcs.Task;
        }

        public async ValueTask<int> GetNumberOfHopsAsync()
        {
            // The ??= caches the table after the first successful wait, so later calls skip the
            // task.
            routingTable ??= await routingTableTcs.Task;
            // Throws when no entry matches the component's address.
            return routingTable.First(rt => rt.Address.Value == componentAddress.Value).Hops;

        }

        private void RoutingTableResult(IRoutingTable rt)
        {
            // SetResult and SetException throw if the source is already complete, so only the
            // first callback of either kind can complete it.
            routingTableTcs.SetResult(rt);
        }

        private void RoutingTableException(Exception exception)
        {
            routingTableTcs.SetException(exception);
        }
    }
}
