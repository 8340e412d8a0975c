/*
 * Numbers four peripheral sub-commands from 0 to 3 in declaration order.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Peripherie
{
	public enum PeripherieSubCommandResponseCode
	{
		ReadIdentification,
		SearchMedium,
		DisconnectMedium,
		SearchComponent
	}
}
