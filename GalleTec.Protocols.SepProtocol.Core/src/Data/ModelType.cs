/*
 * Device models numbered 0 to 10 in order, ending with Unknown at 9 and BootLoader at 10;
 * Indefinite stands apart at 100.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	public enum ModelType
	{
		Pur,
		Plus,
		PurFocus,
		PlusFocus,
		EasySmall,
		EasyBig,
		EasyIntervention,
		EasyConstructionTimeSmall,
		EasyConstructionTimeBig,
		Unknown,
		BootLoader,
		Indefinite = 100
	}
}
