/*
 * Text fields that are UTF-8 on the wire, with no terminator; the field length gives the size.
 */
using System.Text;

namespace GalleTec.Protocols.Ddcp.Fields
{
    /// <summary>A text value, UTF-8 on the wire.</summary>
    public abstract class StringField : DdcpField
    {
        protected StringField(FieldType type, string value) : base(type)
        {
            // A null value becomes the empty string, which encodes as a field of length zero.
            Value = value ?? string.Empty;
        }

        public string Value { get; }

        internal override byte[] GetValueBytes() => Encoding.UTF8.GetBytes(Value);
    }
}
