namespace GalleTec.Protocols.Ddcp.Fields
{
    /// <summary>Whether the device takes its IP settings from DHCP; one byte, 0 or 1.</summary>
    public class DhcpEnabledField : DdcpField
    {
        public DhcpEnabledField(bool value) : base(FieldType.DhcpEnabled)
        {
            Value = value;
        }

        public bool Value { get; }

        internal override byte[] GetValueBytes() => new[] { Value ? (byte)1 : (byte)0 };
    }
}
