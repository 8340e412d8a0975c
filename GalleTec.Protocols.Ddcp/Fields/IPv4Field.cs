/*
 * IPv4 address fields for DDCP. The constructor accepts only IPv4 addresses, so GetValueBytes
 * always gives the four bytes that DdcpField.Create requires when it reads an address back.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace GalleTec.Protocols.Ddcp.Fields
{
    /// <summary>An IPv4 address, 4 bytes in network order on the wire.</summary>
    public abstract class IPv4Field : DdcpField
    {
        protected IPv4Field(FieldType type, IPAddress value) : base(type)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));
            // An IPv6 address would encode to 16 bytes, and decoding would then reject the field.
            if (value.AddressFamily != AddressFamily.InterNetwork) throw new ArgumentException("DDCP carries IPv4 addresses only.", nameof(value));
            Value = value;
        }

        public IPAddress Value { get; }

        internal override byte[] GetValueBytes() => Value.GetAddressBytes();
    }
}
