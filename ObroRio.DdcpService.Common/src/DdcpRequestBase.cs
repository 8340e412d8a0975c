/*
 * Base for request types such as SetConfigurationRequest, giving each an Address.
 */
namespace ObroRio.DdcpService.Common
{
	public abstract class DdcpRequestBase
	{
		public string Address { get; set; }

		protected DdcpRequestBase()
		{
		}
	}
}
