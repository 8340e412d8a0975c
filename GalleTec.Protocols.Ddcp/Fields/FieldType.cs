namespace GalleTec.Protocols.Ddcp.Fields
{
    /// <summary>The type byte that opens each field of a datagram.</summary>
    public enum FieldType : byte
    {
        SerialNumber = 1,
        SoftwareVersion = 2,
        IpAddress = 3,
        NetworkMask = 4,
        Gateway = 5,
        DhcpEnabled = 6,
        ErrorCode = 7,
        ErrorMessage = 8
    }
}
