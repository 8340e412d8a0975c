/*
 * Transaction data kinds: Undefined is 0 and so the default, followed by FocusPro and Vision.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	public enum TransactionDataType
	{
		Undefined,
		FocusPro,
		Vision
	}
}
