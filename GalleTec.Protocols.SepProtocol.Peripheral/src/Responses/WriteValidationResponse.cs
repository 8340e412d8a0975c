/*
 * Response for a validation write, built on the empty base from its code.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
	public class WriteValidationResponse : EmptyPeripheralResponseBase
	{
		public WriteValidationResponse()
			: base(CommandCode.WriteValidation)
		{
		}
	}
}
