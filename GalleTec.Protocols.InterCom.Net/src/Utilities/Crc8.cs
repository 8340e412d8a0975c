/*
 * Table-driven CRC-8 with polynomial 0x07, a zero start value and no final XOR;
 * PacketBuffer.CalculateCrc uses it for the frame checksum.
 */
namespace GalleTec.Protocols.InterCom.Net.Utilities
{
    public static class Crc8
    {
        private const int GP = 0x107;
        private const int DI = 0x07;

        private static readonly byte[] CrcTable;

        /// <summary>
        /// Each entry is the CRC of one byte: shift it left eight times, XORing 0x07 whenever bit 7
        /// was set before the shift, and keep the low byte, so entry 1 becomes 0x07.
        /// </summary>
        static Crc8()
        {
            CrcTable = new byte[256];

            for (int i = 0; i < 256; ++i)
            {
                var iter = i;

                for (var j = 0; j < 8; ++j)
                {
                    iter = (iter << 1) ^ ((iter & 0x80) != 0 ? DI : 0);
                }

                CrcTable[i] = (byte)(iter & 0xFF);
            }
        }

        /// <summary>
        /// An empty range returns 0.
        /// </summary>
        public static byte Compute(byte[] buffer, int offset, int length)
        {
            byte crc = 0;

            for (int i = offset, end = offset + length; i < end; ++i)
            {
                crc = CrcTable[crc ^ buffer[i]];
            }

            return crc;
        }
    }
}
