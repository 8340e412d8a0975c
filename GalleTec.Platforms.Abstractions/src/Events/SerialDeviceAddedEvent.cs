/*
 * Prism pub-sub event whose subscribers receive a SerialDeviceAddedEventArgs payload.
 */
using Prism.Events;

namespace GalleTec.Platforms.Abstractions.Events;

public class SerialDeviceAddedEvent : PubSubEvent<SerialDeviceAddedEventArgs>;
