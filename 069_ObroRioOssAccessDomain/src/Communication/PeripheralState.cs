namespace ObroRio.OssAccess.Domain.Communication;

/// <summary>
/// Member order does not follow a connect sequence, so compare states by name, never by numeric
/// order.
/// </summary>
public enum PeripheralState
{
    Disconnected,
    MediumUnregisterTimeoutReached,
    MediumUnregisterTimeoutStart,
    Connected,
    SendReceiveCommand,
    NotReadyToConnectComponent,
    ReadyToConnectComponent,
    ComponentConnected,
    ComponentDisconnected
}
