namespace GalleTec.Protocols.Ddcp.Fields
{
    /// <summary>What a device reports when it can't do what a request asks.</summary>
    public enum ErrorCode : ushort
    {
        None = 0,

        /// <summary>A Set request whose settings the device can't take, e.g. a fixed address without a mask.</summary>
        InvalidConfiguration = 1
    }
}
