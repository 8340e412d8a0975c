/*
 * Counter reads are either ReadOnly (0) or ReadAndReset (1).
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	public enum ReadCountersMode
	{
		ReadOnly,
		ReadAndReset
	}
}
