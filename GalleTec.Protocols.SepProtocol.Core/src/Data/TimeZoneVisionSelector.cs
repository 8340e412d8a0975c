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
		EndDate,

		// The same selectors by number, as the peripheral telegrams name them.
		One = Monday,
		Two = Tuesday,
		Three = Wednesday,
		Four = Thursday,
		Five = Friday,
		Six = Saturday,
		Seven = Sunday,
		Eight = Holidays,
		Nine = StartDate,
		Ten = EndDate
	}
}
