using GalleTec.Protocols.Ddcp.Datagram;

namespace GalleTec.Protocols.Ddcp
{
    /// <summary>A device's answer to a request of the same type; the header carries the device's address.</summary>
    public class DdcpResponse : DdcpDatagram
    {
        public DdcpResponse(DatagramType type, DdcpAddress address) : base(type, address)
        {
        }

        internal override bool IsResponse => true;
    }
}
