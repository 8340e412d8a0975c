/*
 * Three freepass states numbered 0 to 2, FreepassActive first.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	public enum FreepassStatus
	{
		FreepassActive,
		FreepassStop,
		FreepassOff
	}
}
