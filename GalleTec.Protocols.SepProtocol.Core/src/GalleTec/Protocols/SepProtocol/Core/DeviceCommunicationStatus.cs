/*
 * Link status, where Disconnected is 0 and so the default.
 */
namespace GalleTec.Protocols.SepProtocol.Core
{
	public enum DeviceCommunicationStatus
	{
		Disconnected,
		Connected
	}
}
