using Prism.Events;

namespace GalleTec.Platforms.Abstractions.Events;

/// <summary>
/// Event that is raised when a serial device is removed or disconnected.
/// </summary>
public class SerialDeviceRemovedEvent : PubSubEvent<string>;
