/*
 * Wraps a device error code as a DDCP field of type ErrorCode, encoded in two bytes.
 */
namespace GalleTec.Protocols.Ddcp.Fields
{
    /// <summary>A device's error code; two bytes, little-endian.</summary>
    public class ErrorCodeField : DdcpField
    {
        public ErrorCodeField(ErrorCode errorCode) : base(FieldType.ErrorCode)
        {
            ErrorCode = errorCode;
        }

        public ErrorCode ErrorCode { get; }

        internal override byte[] GetValueBytes()
        {
            // Low byte first, matching DdcpField.Create. InvalidConfiguration (1) gives the bytes
            // 0x01, 0x00.
            var value = (ushort)ErrorCode;
            return new[] { (byte)value, (byte)(value >> 8) };
        }
    }
}
