/*
 * Three FocusPro time zone sub-functions numbered 0 to 2.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	public enum TimeZoneFocusProSubFunc
	{
		SingleTimeZone,
		SingleDate,
		ClearAll
	}
}
