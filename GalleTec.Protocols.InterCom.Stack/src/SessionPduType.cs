namespace GalleTec.Protocols.InterCom.Stack
{
    /// <summary>
    /// The session header nibble (PacketBuffer.SessionDataType).
    /// </summary>
    internal enum SessionPduType : byte
    {
        Connect = 1,
        Data = 2,
        KeepAlive = 3,
        Disconnect = 4
    }
}
