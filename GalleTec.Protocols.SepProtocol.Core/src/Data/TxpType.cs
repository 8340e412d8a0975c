/*
 * TxpType codes run from 1 to 13 and skip 5. No member has the value 0, so a default value matches
 * no name.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	public enum TxpType
	{
		MIM256 = 1,
		MIM1024,
		ATC128,
		ATC256,
		ATC512 = 6,
		ATC1024,
		ATC2048,
		ATC4096_MP310,
		ATC4096_MP311,
		AFS4096_JP10_JP11,
		MIM22,
		CTC4096
	}
}
