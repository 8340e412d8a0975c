namespace ObroRio.OssAccess.Domain.Communication;

/// <summary>
/// Member order does not follow a connect sequence, so compare states by name, never by numeric
/// order.
/// </summary>
public enum PeripheralState
{
    MediumUnregisterTimeoutReached,
    MediumUnregisterTimeoutStart,
    Connected,
    SendReceiveCommand,
    NotReadyToConnectComponent,
    ReadyToConnectComponent,
    ComponentConnected,
    ComponentDisconnected,

    /// <summary>
    /// The states of the peripheral state machine (073), a hierarchy: NoConnection holds
    /// NoPeripheral and WaitForDisconnect; NoMedium (the peripheral is connected) holds
    /// MediumRegistered, Connected and Ready (a medium is registered), which holds WithoutComponent
    /// and WithComponent.
    /// </summary>
    NoConnection,
    NoPeripheral,
    WaitForDisconnect,
    NoMedium,
    MediumRegistered,
    Ready,
    WithoutComponent,
    WithComponent,

    /// <summary>
    /// States the views name that the state machine has no state for.
    /// </summary>
    Error,
    Prepared,
    Outdated,
    Scanning,
    FirmwareUpdateAvailable,

    /// <summary>
    /// The names the views and services ask for, each the state machine's state that holds it.
    /// </summary>
    Disconnected = NoConnection,
    NotConnected = NoConnection,
    Offline = NoConnection,
    Peripheral = NoMedium,
    Command = NoMedium,
    FirmwareUpdatePossible = NoMedium,
    Medium = Ready,
    Legic = Ready,
    Component = WithComponent,
    Authenticated = WithComponent,
    Online = WithComponent,
    Unlocked = WithComponent,
    CurrentComponentReseted = WithoutComponent,
    Locked = WithoutComponent
}
