/*
 * Three cylinder sides numbered 0 to 2, with Undefined last.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	public enum CylinderSide
	{
		Outside,
		Inside,
		Undefined
	}
}
