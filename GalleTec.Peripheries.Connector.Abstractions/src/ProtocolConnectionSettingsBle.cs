namespace GalleTec.Peripheries.Connector.Abstractions;

/// <summary>
/// JSON settings of a Bluetooth connection.
/// </summary>
public record ProtocolConnectionSettingsBle(Guid DeviceId);
