using GalleTec.Protocols.Ddcp.Datagram;

namespace GalleTec.Protocols.Ddcp
{
    /// <summary>A datagram that the server sends to the device (or devices) at the header's address.</summary>
    public class DdcpRequest : DdcpDatagram
    {
        public DdcpRequest(DatagramType type, DdcpAddress address) : base(type, address)
        {
        }

        internal override bool IsResponse => false;
    }
}
