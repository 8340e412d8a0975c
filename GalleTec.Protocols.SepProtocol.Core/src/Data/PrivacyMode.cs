/*
 * Privacy mode held in one byte, with Undefined at 255, the byte maximum.
 */
using System;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	[Serializable]
	public enum PrivacyMode : byte
	{
		DefaultMode = 0,
		AssistedLiving = 1,
		Undefined = byte.MaxValue
	}
}
