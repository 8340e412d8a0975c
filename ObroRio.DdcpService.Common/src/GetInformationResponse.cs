namespace ObroRio.DdcpService.Common
{
	/// <summary>
	/// Reply to BroadcastGetInformation and SendGetInformation: the identity and IP settings of the
	/// device at Address, delivered through GetInformationResponseReceived.
	/// </summary>
	public class GetInformationResponse : DdcpResponseBase
	{
		public string SerialNumber { get; set; }
		public string SoftwareVersion { get; set; }
		public string IpAddress { get; set; }
		public string NetworkMask { get; set; }
		public string Gateway { get; set; }
		public bool DhcpEnabled { get; set; }

		public GetInformationResponse()
		{
		}
	}
}
