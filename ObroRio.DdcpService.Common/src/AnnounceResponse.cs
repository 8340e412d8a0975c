/*
 * Delivered through AnnounceResponseReceived; holds only the inherited address and error fields.
 */
namespace ObroRio.DdcpService.Common
{
	public class AnnounceResponse : DdcpResponseBase
	{
		public AnnounceResponse()
		{
		}
	}
}
