using System;
using System.Text;

namespace GalleTec.Protocols.Utility
{
    /// <summary>
    /// Writes telegram fields as a bit stream. Bits fill each byte from the least significant bit up,
    /// and a field of several bits is written low bits first, so a 16-bit field on a byte boundary is a
    /// little-endian word. Position counts bits and may be moved; the buffer grows as needed.
    /// </summary>
    public class CommandWriter
    {
        private byte[] buffer;
        private int position;
        private int length;

        public CommandWriter() : this(16) { }

        public CommandWriter(int initialSize)
        {
            buffer = new byte[Math.Max(initialSize, 1)];
        }

        /// <summary>The write position in bits.</summary>
        public int Position
        {
            get { return position; }
            set
            {
                if (value < 0) throw new ArgumentOutOfRangeException(nameof(value));
                position = value;
            }
        }

        /// <summary>The number of whole bytes written so far.</summary>
        public int Length => (length + 7) / 8;

        public void Write(int value, int bits)
        {
            if (bits < 0 || bits > 32) throw new ArgumentOutOfRangeException(nameof(bits));
            for (int i = 0; i < bits; i++)
            {
                WriteBit(((value >> i) & 1) != 0);
            }
        }

        public void Write(int value) => Write(value, 8);

        public void Write(byte value) => Write(value, 8);

        public void Write(bool value) => Write(value ? 1 : 0, 8);

        public void Write(bool value, int bits) => Write(value ? 1 : 0, bits);

        public void Write(byte[] data) => Write(data, 0, data.Length);

        public void Write(byte[] data, int offset, int count)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            for (int i = 0; i < count; i++)
            {
                Write(data[offset + i], 8);
            }
        }

        /// <summary>Writes the text as ASCII in exactly length bytes: cut when longer, padded when shorter.</summary>
        public void Write(string text, int length, char pad)
        {
            var value = (text ?? string.Empty).PadRight(length, pad).Substring(0, length);
            Write(Encoding.ASCII.GetBytes(value));
        }

        /// <summary>Appends the checksum of all the bytes before the write position as one byte.</summary>
        public void WriteCheckSum()
        {
            var data = GetBinaryData();
            Write(Checksum(data, (position + 7) / 8), 8);
        }

        /// <summary>The bytes written, up to the furthest bit written.</summary>
        public byte[] GetBinaryData()
        {
            var result = new byte[Length];
            Array.Copy(buffer, result, Math.Min(result.Length, buffer.Length));
            return result;
        }

        public byte[] ToArray() => GetBinaryData();

        public override string ToString() => Convert.ToBase64String(GetBinaryData());

        internal static byte Checksum(byte[] data, int count)
        {
            int sum = 0;
            for (int i = 0; i < count && i < data.Length; i++)
            {
                sum += data[i];
            }
            return unchecked((byte)sum);
        }

        private void WriteBit(bool bit)
        {
            int index = position / 8;
            if (index >= buffer.Length)
            {
                Array.Resize(ref buffer, Math.Max(buffer.Length * 2, index + 1));
            }
            int mask = 1 << (position % 8);
            buffer[index] = (byte)(bit ? buffer[index] | mask : buffer[index] & ~mask);
            position++;
            length = Math.Max(length, position);
        }
    }
}
