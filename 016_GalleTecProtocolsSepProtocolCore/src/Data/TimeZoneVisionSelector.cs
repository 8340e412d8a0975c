namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	/// <summary>
	/// Day selector for Vision time zones, numbered from 1 starting Monday.
	/// </summary>
	public enum TimeZoneVisionSelector
	{
		Monday = 1,
		Tuesday,
		Wednesday,
		Thursday,
		Friday,
		Saturday,
		Sunday,
		Holidays,
		StartDate,
		EndDate
	}
}
