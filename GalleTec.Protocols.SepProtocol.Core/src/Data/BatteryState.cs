/*
 * Battery states valued 0 to 2, with Undefined at 4, so 3 is unused.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	public enum BatteryState
	{
		Good,
		Replace,
		AlmostEmpty,
		Undefined = 4
	}
}
