namespace GalleTec.Utility.Core.Converter
{
    /// <summary>
    /// Bit fields inside bytes. Bit 0 is the least significant bit; a field of count bits starting at
    /// start holds bits start .. start + count - 1.
    /// </summary>
    public static class BitCopy
    {
        public static byte GetBits(this byte value, int start, int count)
        {
            return (byte)((value >> start) & ((1 << count) - 1));
        }

        public static bool GetBitToBoolean(this byte value, int bit)
        {
            return ((value >> bit) & 1) != 0;
        }

        public static bool GetBitToBoolean(this int value, int bit)
        {
            return ((value >> bit) & 1) != 0;
        }

        public static ushort GetBitToUShort(this byte value, int bit)
        {
            return (ushort)((value >> bit) & 1);
        }

        /// <summary>
        /// Joins two bit fields into one value: the field of the first byte gives the high bits, the
        /// field of the second byte the low bits.
        /// </summary>
        public static byte AppendBits(this byte high, int highStart, int highCount, byte low, int lowStart, int lowCount)
        {
            return (byte)((GetBits(high, highStart, highCount) << lowCount) | GetBits(low, lowStart, lowCount));
        }
    }
}
