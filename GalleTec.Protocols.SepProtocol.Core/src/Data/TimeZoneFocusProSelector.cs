/*
 * Chooses StartDate (0) or EndDate (1) for a FocusPro time zone.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	public enum TimeZoneFocusProSelector
	{
		StartDate,
		EndDate
	}
}
