/*
 * Login levels 0 to 2, where Undefined is 0 and so the default.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	public enum LoginLevel
	{
		Undefined,
		User,
		Service
	}
}
