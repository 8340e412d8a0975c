using System;

namespace GalleTec.Utility.Core.Converter
{
    /// <summary>
    /// Reads and writes integral values in a fixed byte order, whatever the machine's order is.
    /// The overloads with a byte count read or write only that many low-order bytes.
    /// </summary>
    public abstract class EndianBitConverter
    {
        /// <summary>
        /// Shared instances. They hold no state, so they can be used from any thread.
        /// </summary>
        public static EndianBitConverter Little { get; } = new LittleEndianBitConverter();

        public static EndianBitConverter Big { get; } = new BigEndianBitConverter();

        public abstract bool IsLittleEndian { get; }

        /// <summary>Index of the byte of the given significance (0 = lowest) within a field of count bytes.</summary>
        protected abstract int Position(int significance, int count);

        /// <summary>
        /// Byte i takes bits 8i to 8i+7, and Position decides where it lands in the buffer. Higher
        /// bits are dropped: 0x12345 with 2 bytes writes 45 23 little-endian or 23 45 big-endian.
        /// </summary>
        public void CopyBytes(long value, int bytes, byte[] buffer, int index)
        {
            if (buffer == null) throw new ArgumentNullException(nameof(buffer));
            // Every range is checked before any byte is written, so a failing call leaves the
            // buffer untouched. A count of 0 writes nothing.
            if (bytes < 0 || bytes > 8 || index < 0 || index + bytes > buffer.Length) throw new ArgumentOutOfRangeException(nameof(index));
            for (int i = 0; i < bytes; i++)
            {
                // The shift keeps the sign, so a negative value fills with 0xFF: -1 with 2 bytes
                // writes FF FF.
                buffer[index + Position(i, bytes)] = unchecked((byte)(value >> (8 * i)));
            }
        }

        public void CopyBytes(bool value, byte[] buffer, int index) => CopyBytes(value ? 1 : 0, 1, buffer, index);

        public void CopyBytes(byte value, byte[] buffer, int index) => CopyBytes(value, 1, buffer, index);

        public void CopyBytes(short value, byte[] buffer, int index) => CopyBytes(value, 2, buffer, index);

        public void CopyBytes(ushort value, byte[] buffer, int index) => CopyBytes(value, 2, buffer, index);

        public void CopyBytes(int value, byte[] buffer, int index) => CopyBytes(value, 4, buffer, index);

        public void CopyBytes(uint value, byte[] buffer, int index) => CopyBytes(value, 4, buffer, index);

        public void CopyBytes(long value, byte[] buffer, int index) => CopyBytes(value, 8, buffer, index);

        /// <summary>
        /// The bit pattern passes unchanged through the long cast, so values above long.MaxValue
        /// still round-trip through ToUInt64.
        /// </summary>
        public void CopyBytes(ulong value, byte[] buffer, int index) => CopyBytes(unchecked((long)value), 8, buffer, index);

        /// <summary>Copies a byte sequence as it is; byte order does not apply to it.</summary>
        public void CopyBytes(byte[] value, byte[] buffer, int index) => Buffer.BlockCopy(value, 0, buffer, index, value.Length);

        /// <summary>Copies the text as ASCII, one byte a character; byte order does not apply to it.</summary>
        public void CopyBytes(string value, byte[] buffer, int index) => CopyBytes(System.Text.Encoding.ASCII.GetBytes(value), buffer, index);

        public byte[] GetBytes(long value, int bytes)
        {
            var result = new byte[bytes];
            CopyBytes(value, bytes, result, 0);
            return result;
        }

        /// <summary>
        /// The low-order bytes of value. Unless truncate is set, a value that does not fit in that many
        /// bytes is refused.
        /// </summary>
        public byte[] GetBytes(long value, int bytes, bool truncate)
        {
            // Negative values and values too wide for the field are refused unless truncate is
            // set. With 1 byte, 255 passes but 300 throws, since 300 >> 8 is 1. With 8 bytes every
            // long fits.
            if (!truncate && bytes < 8 && (value < 0 || value >> (8 * bytes) != 0)) throw new ArgumentOutOfRangeException(nameof(value));
            return GetBytes(value, bytes);
        }

        public byte[] GetBytes(bool value) => GetBytes(value ? 1 : 0, 1);

        public byte[] GetBytes(short value) => GetBytes(value, 2);

        public byte[] GetBytes(ushort value) => GetBytes(value, 2);

        public byte[] GetBytes(int value) => GetBytes(value, 4);

        public byte[] GetBytes(uint value) => GetBytes(value, 4);

        public byte[] GetBytes(long value) => GetBytes(value, 8);

        public long ToInt64(byte[] value, int startIndex, int bytes)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));
            // A count of 0 returns 0.
            if (bytes < 0 || bytes > 8 || startIndex < 0 || startIndex + bytes > value.Length) throw new ArgumentOutOfRangeException(nameof(startIndex));
            long result = 0;
            for (int i = 0; i < bytes; i++)
            {
                // Nothing is sign-extended, so FF FF read as 2 bytes gives 65535. ToInt16 turns
                // that into -1 only through its unchecked cast.
                result |= (long)value[startIndex + Position(i, bytes)] << (8 * i);
            }
            return result;
        }

        public bool ToBoolean(byte[] value, int startIndex) => ToInt64(value, startIndex, 1) != 0;

        public short ToInt16(byte[] value, int startIndex) => unchecked((short)ToInt64(value, startIndex, 2));

        public ushort ToUInt16(byte[] value, int startIndex) => (ushort)ToInt64(value, startIndex, 2);

        public int ToInt32(byte[] value, int startIndex) => unchecked((int)ToInt64(value, startIndex, 4));

        /// <summary>
        /// With fewer than 4 bytes the result is never negative, e.g. FF FF FF gives 16777215.
        /// </summary>
        public int ToInt32(byte[] value, int startIndex, int bytes) => unchecked((int)ToInt64(value, startIndex, bytes));

        public uint ToUInt32(byte[] value, int startIndex) => (uint)ToInt64(value, startIndex, 4);

        public uint ToUInt32(byte[] value, int startIndex, int bytes) => (uint)ToInt64(value, startIndex, bytes);

        public long ToInt64(byte[] value, int startIndex) => ToInt64(value, startIndex, 8);

        public ulong ToUInt64(byte[] value, int startIndex) => unchecked((ulong)ToInt64(value, startIndex, 8));

        private sealed class LittleEndianBitConverter : EndianBitConverter
        {
            public override bool IsLittleEndian => true;

            /// <summary>
            /// Little-endian: the byte of significance i sits at offset i.
            /// </summary>
            protected override int Position(int significance, int count) => significance;
        }

        private sealed class BigEndianBitConverter : EndianBitConverter
        {
            public override bool IsLittleEndian => false;

            /// <summary>
            /// Big-endian: the byte of significance i sits at count-1-i, so the lowest byte of a
            /// 2-byte field is at offset 1.
            /// </summary>
            protected override int Position(int significance, int count) => count - 1 - significance;
        }
    }
}
