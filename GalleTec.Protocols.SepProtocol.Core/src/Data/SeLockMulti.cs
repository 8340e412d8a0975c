/*
 * Two values: Private is 0 and so the default, Public is 1.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	public enum SeLockMulti
	{
		Private,
		Public
	}
}
