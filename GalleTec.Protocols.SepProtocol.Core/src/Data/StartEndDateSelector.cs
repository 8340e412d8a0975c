/*
 * Chooses Both (0), Start (1) or End (2) when selecting dates.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	public enum StartEndDateSelector
	{
		Both,
		Start,
		End
	}
}
