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
		F4 = 0x8
	}
}
