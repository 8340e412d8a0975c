namespace ObroRio.OssAccess.InterCom.Serial
{
	/// <summary>
	/// The JSON settings of a serial peripheral connection: a port, or a scan of all ports that
	/// tries the port first when one is given.
	/// </summary>
	internal class ConnectionSettings
	{
		public bool PortScan { get; set; }

		public string? Port { get; set; }
	}
}
