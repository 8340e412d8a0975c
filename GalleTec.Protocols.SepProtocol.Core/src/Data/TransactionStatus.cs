/*
 * Transaction states held in one byte, from Empty at 0 to Corrupted at 4.
 */
using System;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	[Serializable]
	public enum TransactionStatus : byte
	{
		Empty,
		Normal,
		Full,
		Overflow,
		Corrupted
	}
}
