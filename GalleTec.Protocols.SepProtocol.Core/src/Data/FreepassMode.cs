/*
 * Freepass modes 0 to 3, with NOT_Implemented set apart at 100.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	public enum FreepassMode
	{
		Off,
		Time,
		MediumTime,
		Medium,
		NOT_Implemented = 100
	}
}
