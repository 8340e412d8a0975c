namespace GalleTec.Peripheries.Connector.Abstractions;

/// <summary>
/// Application software must know about connection types and their underlying connection-dependent transport APIs.
/// This is a powerful abstraction and hence bound to specific keywords.
/// </summary>
public enum ConnectionTypes
{
    /// <summary>
    /// Default value, meaning no connection type has been chosen.
    /// </summary>
    None,
    /// <summary>
    /// As serial connection (incl. emulated com-ports) is the physical layer and carries (de)serialized data.
    /// </summary>
    Serial,
    /// <summary>
    /// As bluetooth is an abstract invocation mechanism and does not carry any serialized data by definition.
    /// </summary>
    Bluetooth,
    /// <summary>
    /// A serial device found by the platform's device watcher.
    /// </summary>
    SERIAL_UDP
}
