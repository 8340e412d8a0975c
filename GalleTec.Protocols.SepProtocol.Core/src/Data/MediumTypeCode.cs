/*
 * Medium type codes 0 to 4, with code 3 kept as Reserved.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	public enum MediumTypeCode
	{
		StandardMedium,
		ComfortMedium,
		FocusMedium,
		Reserved,
		FocusProMedium
	}
}
