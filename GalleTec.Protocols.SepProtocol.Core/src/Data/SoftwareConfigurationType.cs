/*
 * Four software configuration kinds numbered 0 to 3 in declaration order.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	public enum SoftwareConfigurationType
	{
		Normalkonfiguration,
		OnlineKonfiguration,
		RemoteKonfiguration,
		Offline
	}
}
