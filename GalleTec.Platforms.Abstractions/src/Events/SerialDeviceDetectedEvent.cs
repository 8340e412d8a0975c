using Prism.Events;

namespace GalleTec.Platforms.Abstractions.Events;

/// <summary>
/// Event that is raised when a serial device is detected or connected.
/// </summary>
public class SerialDeviceDetectedEvent : PubSubEvent<string>;
