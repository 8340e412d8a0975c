namespace GalleTec.Protocols.Ddcp.Datagram
{
    /// <summary>
    /// The header of every datagram: in a request, Address names the device that shall answer (or
    /// every device, with the broadcast address); in a response, the device that answers.
    /// </summary>
    public class DatagramHeader
    {
        public DatagramHeader(DatagramType type, DdcpAddress address)
        {
            Type = type;
            Address = address;
        }

        public DatagramType Type { get; }

        public DdcpAddress Address { get; }
    }
}
