/*
 * Prism pub-sub event with no payload, so subscribers get only the notification.
 */
using Prism.Events;

namespace GalleTec.Platforms.Abstractions.Events;

public class SerialDeviceConnectionFailedEvent : PubSubEvent;
