/*
 * Prism pub/sub event that carries PeripheralStateEventArgs to its subscribers.
 */
using Prism.Events;

namespace GalleTec.Peripheries.Connector.Abstractions;

public class PeripheralStateEvent : PubSubEvent<PeripheralStateEventArgs>
{
}
