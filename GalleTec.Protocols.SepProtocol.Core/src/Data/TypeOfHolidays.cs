using System;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	/// <summary>
	/// Holiday class bit mask; classes combine with bitwise OR.
	/// </summary>
	[Flags]
	public enum TypeOfHolidays
	{
		None = 0x0,
		F1 = 0x1,
		F2 = 0x2,
		F3 = 0x4,
		F4 = 0x8,

		// The Vision day records (selectors 1 to 7) carry no holiday class and the holiday record
		// (selector 8) carries F1, as GetTimeZoneDataForVision reads them.
		StateHolidays = None,
		CompanyHolidays = F1
	}
}
