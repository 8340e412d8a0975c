/*
 * Scrambles payload bytes in place. Encrypt XORs each byte with the per-frame code, rotates it
 * right by one bit, XORs it with 66 and swaps its nibbles. Decrypt applies the inverse steps in
 * reverse order, so the same code restores the bytes.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Framing
{
	internal static class FrameCryptography
	{
		private const byte DefaultEncryptionCode = 66;

		public static void Encrypt(byte[] inputBuffer, int inputCount, byte encryptionCode)
		{
			// Example with code 0: 0x01 rotates to 0x80, XOR 0x42 gives 0xC2, and the nibble swap
			// gives 0x2C.
			for (int i = 0; i < inputCount; i++)
			{
				inputBuffer[i] ^= encryptionCode;
				inputBuffer[i] = (byte)((inputBuffer[i] >> 1) + (inputBuffer[i] << 7));
				inputBuffer[i] ^= DefaultEncryptionCode;
				inputBuffer[i] = (byte)((inputBuffer[i] >> 4) + (inputBuffer[i] << 4));
			}
		}

		public static void Decrypt(byte[] inputBuffer, int inputCount, byte encryptionCode)
		{
			for (int i = 0; i < inputCount; i++)
			{
				inputBuffer[i] = (byte)((inputBuffer[i] << 4) + (inputBuffer[i] >> 4));
				inputBuffer[i] ^= DefaultEncryptionCode;
				inputBuffer[i] = (byte)((inputBuffer[i] << 1) + (inputBuffer[i] >> 7));
				inputBuffer[i] ^= encryptionCode;
			}
		}
	}
}
