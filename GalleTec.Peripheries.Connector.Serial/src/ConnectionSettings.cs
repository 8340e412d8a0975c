namespace GalleTec.Peripheries.Connector.Serial;

/// <summary>
/// The JSON settings of a serial connection: a port, or a scan of all ports.
/// </summary>
internal class ConnectionSettings
{
    public string Port { get; set; }

    public bool PortScan { get; set; }
}
