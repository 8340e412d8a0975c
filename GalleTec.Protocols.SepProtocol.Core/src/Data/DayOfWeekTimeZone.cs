/*
 * Day bit flags, one bit per day from Sunday (0x01) to Saturday (0x40); Weekday combines Monday to
 * Friday as 0x3E.
 */
using System;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	[Flags]
	public enum DayOfWeekTimeZone
	{
		None = 0,
		Sunday = 1,
		Monday = 2,
		Tuesday = 4,
		Wednesday = 8,
		Thursday = 0x10,
		Friday = 0x20,
		Saturday = 0x40,
		Weekday = Monday | Tuesday | Wednesday | Thursday | Friday
	}
}
