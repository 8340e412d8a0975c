namespace GalleTec.Peripheries.Connector.Abstractions;

/// <summary>
/// JSON settings of a connection over a serial (USB) port.
/// </summary>
public record ProtocolConnectionSettingsUsb(bool WasResetByJumpStart, string Port);
