using Prism.Events;

namespace ObroRio.OssAccess.Core.Events;

/// <summary>
/// Published by the peripheral state machine on every state it enters.
/// </summary>
public class PeripheralStateEvent : PubSubEvent<PeripheralStateEventArgs>
{
}
