namespace GalleTec.Peripheries.Connector.Abstractions;

public enum PeripheralState
{
    /// <summary>
    /// Not connected as communication medium is missing.
    /// </summary>
    NotAvailable = 0,

    /// <summary>
    /// Medium available, but no physical connection established.
    /// </summary>
    Disconnected = 1,

    /// <summary>
    /// Reached when the medium is not reregistered before the unregister timeout runs out.
    /// </summary>
    MediumUnregisterTimeoutReached,

    /// <summary>
    /// A medium is unregistered, but it is reregistered during the timeout time.
    /// So the connection is maintained.
    /// </summary>
    MediumUnregisterTimeoutStart,

    /// <summary>
    /// Values without explicit numbers count on from Disconnected = 1, so reordering them changes
    /// their numeric values.
    /// </summary>
    Connected,

    /// <summary>
    /// Send-receive-command does not change the state.
    /// </summary>
    SendReceiveCommand,

    /// <summary>
    /// Connected, but a component connection is not possible yet.
    /// </summary>
    NotReadyToConnectComponent,

    ReadyToConnectComponent,

    ComponentConnected,

    /// <summary>
    /// After component connection was terminated.
    /// </summary>
    ComponentDisconnected,

    /// <summary>
    /// The states of the peripheral state machine; ConnectingOff is its start.
    /// </summary>
    ConnectingOff,
    Connect,
    ReconnectingWaitingForMediumUnregister,
    OperateOffline,
    OperateOnUnregisteredMedium,
    OperateOnRegisteredMedium,
    PartiallyConnected,
    OperateOnline,
    OperateAllConnected = ComponentConnected,

    /// <summary>
    /// The state groups the controller asks for are the states that hold them: no link yet,
    /// peripheral link up, medium registered.
    /// </summary>
    BusPowered = ConnectingOff,
    JumpSupplyActive = OperateOffline,
    Operational = OperateOnRegisteredMedium
}
