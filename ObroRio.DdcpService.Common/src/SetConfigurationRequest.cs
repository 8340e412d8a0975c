/*
 * Passed to SendSetConfiguration; carries IP address, mask and gateway as strings plus a DHCP
 * flag.
 */
namespace ObroRio.DdcpService.Common
{
	public class SetConfigurationRequest : DdcpRequestBase
	{
		public string IpAddress { get; set; }
		public string NetworkMask { get; set; }
		public string Gateway { get; set; }
		public bool DhcpEnabled { get; set; }

		public SetConfigurationRequest()
		{
		}
	}
}
