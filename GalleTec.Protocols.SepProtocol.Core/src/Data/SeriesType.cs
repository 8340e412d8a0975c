/*
 * Series are either Repeated (0, the default) or OneTimeOnly (1).
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	public enum SeriesType
	{
		Repeated,
		OneTimeOnly
	}
}
