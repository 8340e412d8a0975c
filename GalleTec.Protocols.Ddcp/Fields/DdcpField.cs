/*
 * Field encoding and decoding for DDCP datagrams. Each subclass turns its value into bytes through
 * GetValueBytes for DdcpDatagram.Encode, and Create does the reverse for DdcpDatagram.Decode. A
 * wrong value length makes Create throw a FormatException, which Decode lets through to its
 * caller.
 */
using System;
using System.Net;
using System.Text;

namespace GalleTec.Protocols.Ddcp.Fields
{
    /// <summary>One typed value of a datagram; each subclass encodes and decodes its own value.</summary>
    public abstract class DdcpField
    {
        protected DdcpField(FieldType type)
        {
            Type = type;
        }

        public FieldType Type { get; }

        internal abstract byte[] GetValueBytes();

        /// <summary>The field for a type and value read from the wire; null for a type this version does not know.</summary>
        internal static DdcpField Create(FieldType type, byte[] value)
        {
            // Text fields accept any length, including zero. UTF-8 decoding replaces invalid byte
            // sequences with U+FFFD instead of throwing.
            switch (type)
            {
                case FieldType.SerialNumber: return new SerialNumberField(Encoding.UTF8.GetString(value));
                case FieldType.SoftwareVersion: return new SoftwareVersionField(Encoding.UTF8.GetString(value));
                case FieldType.ErrorMessage: return new ErrorMessageField(Encoding.UTF8.GetString(value));
                case FieldType.IpAddress: return new IpAddressField(ReadAddress(type, value));
                case FieldType.NetworkMask: return new NetworkMaskField(ReadAddress(type, value));
                case FieldType.Gateway: return new GatewayField(ReadAddress(type, value));
                case FieldType.DhcpEnabled: return new DhcpEnabledField(ReadExactly(type, value, 1)[0] != 0);
                // Little-endian: the value bytes 0x01, 0x00 give 0x0001, which is
                // InvalidConfiguration. A code this enum does not name is still kept as its
                // number.
                case FieldType.ErrorCode: return new ErrorCodeField((ErrorCode)(ReadExactly(type, value, 2)[0] | value[1] << 8));
                default: return null;
            }
        }

        /// <summary>
        /// Every IPv4 field must be exactly 4 bytes, in network order, as IPv4Field writes them.
        /// </summary>
        private static IPAddress ReadAddress(FieldType type, byte[] value) => new IPAddress(ReadExactly(type, value, 4));

        private static byte[] ReadExactly(FieldType type, byte[] value, int length)
        {
            // The same array is returned unchanged, so callers index into the value only after its
            // length has been checked.
            if (value.Length != length) throw new FormatException("Field " + type + " has " + value.Length + " bytes instead of " + length + ".");
            return value;
        }
    }
}
