using System;
using System.Globalization;
using System.Linq;

namespace GalleTec.Protocols.Ddcp
{
    /// <summary>
    /// The hardware (MAC) address of a device. Devices are addressed by it rather than by their IP
    /// address, which is what DDCP looks up and changes.
    /// </summary>
    public sealed class DdcpAddress : IEquatable<DdcpAddress>
    {
        public const int Length = 6;

        /// <summary>Every device answers a datagram sent to this address.</summary>
        public static readonly DdcpAddress BroadcastAddress =
            new DdcpAddress(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF });

        private readonly byte[] bytes;

        public DdcpAddress(byte[] bytes)
        {
            if (bytes == null) throw new ArgumentNullException(nameof(bytes));
            if (bytes.Length != Length) throw new ArgumentException("A DDCP address has " + Length + " bytes.", nameof(bytes));
            this.bytes = (byte[])bytes.Clone();
        }

        public bool IsBroadcast => Equals(BroadcastAddress);

        /// <summary>Reads six hexadecimal bytes separated by '-' or ':', the form ToString gives.</summary>
        public static DdcpAddress Parse(string text)
        {
            var parts = (text ?? throw new ArgumentNullException(nameof(text))).Split('-', ':');
            var result = new byte[Length];
            if (parts.Length != Length) throw new FormatException("Not a DDCP address: " + text);
            for (int i = 0; i < Length; i++)
            {
                if (parts[i].Length != 2 || !byte.TryParse(parts[i], NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out result[i]))
                {
                    throw new FormatException("Not a DDCP address: " + text);
                }
            }
            return new DdcpAddress(result);
        }

        public byte[] GetBytes() => (byte[])bytes.Clone();

        public bool Equals(DdcpAddress other) => other != null && Enumerable.SequenceEqual(bytes, other.bytes);

        public override bool Equals(object obj) => Equals(obj as DdcpAddress);

        public override int GetHashCode() => BitConverter.ToInt32(bytes, 2);

        public override string ToString() => BitConverter.ToString(bytes);
    }
}
