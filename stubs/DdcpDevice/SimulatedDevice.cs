// Device stand-in: a network device that answers DDCP (GalleTec.Protocols.Ddcp) over UDP, from the
// identity and IP settings it holds. A Set changes those settings; it does not move the socket.
using System;
using System.Net;
using System.Net.Sockets;
using GalleTec.Protocols.Ddcp;
using GalleTec.Protocols.Ddcp.Datagram;
using GalleTec.Protocols.Ddcp.Fields;

namespace DdcpDevice
{
    public class SimulatedDevice : IDisposable
    {
        private readonly UdpClient udp;

        /// <summary>Listens on endPoint (port 0 takes a free one); its IP settings start as that address, mask 255.0.0.0.</summary>
        public SimulatedDevice(IPEndPoint endPoint, DdcpAddress address, string serialNumber, string softwareVersion)
        {
            udp = new UdpClient(endPoint);
            Address = address;
            SerialNumber = serialNumber;
            SoftwareVersion = softwareVersion;
            IpAddress = endPoint.Address;
            NetworkMask = IPAddress.Parse("255.0.0.0");
        }

        public DdcpAddress Address { get; }
        public string SerialNumber { get; }
        public string SoftwareVersion { get; }
        public IPAddress IpAddress { get; private set; }
        public IPAddress NetworkMask { get; private set; }
        public IPAddress Gateway { get; private set; }
        public bool DhcpEnabled { get; private set; }
        public int AnnounceCount { get; private set; }

        public IPEndPoint LocalEndPoint => (IPEndPoint)udp.Client.LocalEndPoint;

        public event EventHandler<DdcpDatagramEventArgs<DdcpRequest>> RequestHandled;

        public void Start() => udp.BeginReceive(OnReceive, null);

        public void Dispose() => udp.Close();

        /// <summary>The answer to a request for this device or for every device; null for a request to another device.</summary>
        public DdcpResponse Answer(DdcpRequest request)
        {
            if (!request.Header.Address.Equals(Address) && !request.Header.Address.IsBroadcast)
            {
                return null;
            }

            var response = new DdcpResponse(request.Header.Type, Address);
            switch (request.Header.Type)
            {
                case DatagramType.Get:
                    response.Fields.Add(new SerialNumberField(SerialNumber));
                    response.Fields.Add(new SoftwareVersionField(SoftwareVersion));
                    response.Fields.Add(new IpAddressField(IpAddress));
                    response.Fields.Add(new NetworkMaskField(NetworkMask));
                    if (Gateway != null)
                    {
                        response.Fields.Add(new GatewayField(Gateway));
                    }
                    response.Fields.Add(new DhcpEnabledField(DhcpEnabled));
                    break;

                case DatagramType.Set:
                    var dhcp = request.GetField<DhcpEnabledField>()?.Value ?? DhcpEnabled;
                    var ip = request.GetField<IpAddressField>()?.Value;
                    var mask = request.GetField<NetworkMaskField>()?.Value;
                    if (!dhcp && (ip == null || mask == null))
                    {
                        response.Fields.Add(new ErrorCodeField(ErrorCode.InvalidConfiguration));
                        response.Fields.Add(new ErrorMessageField("A fixed IP address needs an address and a network mask."));
                        break;
                    }
                    DhcpEnabled = dhcp;
                    if (!dhcp)
                    {
                        IpAddress = ip;
                        NetworkMask = mask;
                        Gateway = request.GetField<GatewayField>()?.Value;
                    }
                    break;

                case DatagramType.Announce:
                    AnnounceCount++;
                    Console.WriteLine("Device " + SerialNumber + " announces itself (" + AnnounceCount + ")");
                    break;
            }
            return response;
        }

        private void OnReceive(IAsyncResult result)
        {
            IPEndPoint sender = null;
            byte[] data;
            try
            {
                data = udp.EndReceive(result, ref sender);
            }
            catch (ObjectDisposedException)
            {
                return;
            }

            DdcpRequest request = null;
            try
            {
                request = DdcpDatagram.Decode(data) as DdcpRequest;
            }
            catch (FormatException)
            {
            }
            var response = request == null ? null : Answer(request);
            if (response != null)
            {
                var bytes = response.Encode();
                udp.Send(bytes, bytes.Length, sender);
                RequestHandled?.Invoke(this, new DdcpDatagramEventArgs<DdcpRequest>(request));
            }
            udp.BeginReceive(OnReceive, null);
        }
    }
}
