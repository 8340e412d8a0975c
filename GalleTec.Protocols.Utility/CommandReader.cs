using System;
using System.Text;

namespace GalleTec.Protocols.Utility
{
    /// <summary>
    /// Reads telegram fields from a bit stream in the order CommandWriter writes them: bits from the
    /// least significant bit of each byte up, fields low bits first. Size and Position count bits.
    /// Reading past the end throws.
    /// </summary>
    public class CommandReader
    {
        private readonly byte[] data;
        private int position;

        public CommandReader(byte[] data) : this(data, null) { }

        /// <summary>Reads the first length bytes of data, or all of it when length is null.</summary>
        public CommandReader(byte[] data, int? length) : this(data, 0, length) { }

        /// <summary>Reads length bytes of data from offset on, or all the rest when length is null.</summary>
        public CommandReader(byte[] data, int offset, int? length)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            int count = length ?? data.Length - offset;
            if (count < 0 || offset + count > data.Length) throw new ArgumentOutOfRangeException(nameof(length));
            this.data = new byte[count];
            Array.Copy(data, offset, this.data, 0, count);
        }

        /// <summary>Reads the bytes of a base64 text.</summary>
        public CommandReader(string base64) : this(Convert.FromBase64String(base64)) { }

        /// <summary>The size of the data in bits.</summary>
        public int Size => data.Length * 8;

        /// <summary>The read position in bits.</summary>
        public int Position
        {
            get { return position; }
            set
            {
                if (value < 0 || value > Size) throw new ArgumentOutOfRangeException(nameof(value));
                position = value;
            }
        }

        public int ReadInt() => ReadInt(8);

        public int ReadInt(int bits)
        {
            if (bits < 0 || bits > 32) throw new ArgumentOutOfRangeException(nameof(bits));
            if (position + bits > Size) throw new InvalidOperationException("Read past the end of the data.");
            int value = 0;
            for (int i = 0; i < bits; i++)
            {
                if ((data[position / 8] & (1 << (position % 8))) != 0)
                {
                    value |= 1 << i;
                }
                position++;
            }
            return value;
        }

        public bool ReadBool() => ReadBool(8);

        public bool ReadBool(int bits) => ReadInt(bits) != 0;

        public byte ReadByte() => (byte)ReadInt(8);

        /// <summary>Reads the whole bytes that are left.</summary>
        public byte[] ReadBytes() => ReadBytes((Size - position) / 8);

        public byte[] ReadBytes(int count)
        {
            var result = new byte[count];
            for (int i = 0; i < count; i++)
            {
                result[i] = ReadByte();
            }
            return result;
        }

        /// <summary>Reads count bytes of ASCII text and drops the NUL padding at its end.</summary>
        public string ReadAsciiString(int count)
        {
            return Encoding.ASCII.GetString(ReadBytes(count)).TrimEnd('\0');
        }

        /// <summary>True when the last byte is the checksum CommandWriter.WriteCheckSum gives for the bytes before it.</summary>
        public bool ValidateCheckSum()
        {
            if (data.Length < 1) return false;
            return CommandWriter.Checksum(data, data.Length - 1) == data[data.Length - 1];
        }

        public byte[] GetBinaryData() => (byte[])data.Clone();

        public override string ToString() => Convert.ToBase64String(data);
    }
}
