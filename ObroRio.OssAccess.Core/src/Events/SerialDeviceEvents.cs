using Prism.Events;

namespace ObroRio.OssAccess.Core.Events;

/// <summary>
/// A serial device (a Jarvis) was plugged in.
/// </summary>
public class SerialDeviceAddedEvent : PubSubEvent<SerialDeviceAddedEventArgs>
{
}

/// <summary>
/// The serial device on the given port was removed.
/// </summary>
public class SerialDeviceRemovedEvent : PubSubEvent<string>
{
}

/// <summary>
/// A serial device was found on the given port.
/// </summary>
public class SerialDeviceDetectedEvent : PubSubEvent<string>
{
}

/// <summary>
/// Connecting to an added serial device failed.
/// </summary>
public class SerialDeviceConnectionFailedEvent : PubSubEvent
{
}
