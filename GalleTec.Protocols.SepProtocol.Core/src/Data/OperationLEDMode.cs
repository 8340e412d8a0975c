/*
 * Operation LED off is 0, on is 1 and NotImplemented is 2.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	public enum OperationLEDMode
	{
		OperationLEDOff,
		OperationLEDOn,
		NotImplemented
	}
}
