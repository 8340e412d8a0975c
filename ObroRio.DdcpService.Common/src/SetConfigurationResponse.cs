/*
 * Delivered through SetConfigurationResponseReceived; holds only the inherited address and error
 * fields.
 */
namespace ObroRio.DdcpService.Common
{
	public class SetConfigurationResponse : DdcpResponseBase
	{
		public SetConfigurationResponse()
		{
		}
	}
}
