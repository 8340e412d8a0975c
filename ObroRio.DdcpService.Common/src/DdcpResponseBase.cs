/*
 * Base for the callback response types, adding ErrorCode and ErrorMessage beside Address.
 */
namespace ObroRio.DdcpService.Common
{
	public abstract class DdcpResponseBase
	{
		public string Address { get; set; }

		public int ErrorCode { get; set; }
		public string ErrorMessage { get; set; }

		protected DdcpResponseBase()
		{
		}
	}
}
