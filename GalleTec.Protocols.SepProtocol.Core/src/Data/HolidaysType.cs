/*
 * Holiday classes F1 to F4 take values 0 to 3, and None is -1.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	public enum HolidaysType
	{
		None = -1,
		F1,
		F2,
		F3,
		F4
	}
}
