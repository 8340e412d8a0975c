using System;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace GalleTec.Protocols.Ddcp
{
    /// <summary>
    /// Sends requests to the devices over UDP and raises the responses they send back. Requests go to
    /// the broadcast address of every network this machine is on, so devices are reached whatever IP
    /// settings they have. Two settings of the program (appSettings) change that: DdcpPort, the UDP
    /// port the devices listen on (DefaultPort when unset), and DdcpRemoteAddress, one address that
    /// takes every request instead of the broadcast addresses.
    /// </summary>
    public class DdcpServer
    {
        public const int DefaultPort = 17300;

        private readonly int port;
        private readonly IPAddress remoteAddress;
        private volatile UdpClient client;
        private volatile IPAddress[] targets = new IPAddress[0];

        public DdcpServer()
        {
            var settings = ConfigurationManager.AppSettings;
            port = int.TryParse(settings["DdcpPort"], out var configuredPort) ? configuredPort : DefaultPort;
            var remote = settings["DdcpRemoteAddress"];
            remoteAddress = string.IsNullOrEmpty(remote) ? null : IPAddress.Parse(remote);
        }

        public event EventHandler<DdcpDatagramEventArgs<DdcpResponse>> ResponseReceived;

        /// <summary>Opens the socket on a free port, finds the networks and starts receiving.</summary>
        public void Start()
        {
            var udp = new UdpClient(new IPEndPoint(IPAddress.Any, 0)) { EnableBroadcast = true };
            client = udp;
            RescanAvailableNetworks();
            udp.BeginReceive(OnReceive, udp);
        }

        public void Stop()
        {
            var udp = client;
            client = null;
            udp?.Close();
        }

        public void SendDatagram(DdcpDatagram datagram)
        {
            var udp = client ?? throw new InvalidOperationException("The DDCP server is not started.");
            var data = datagram.Encode();
            foreach (var target in targets)
            {
                udp.Send(data, data.Length, new IPEndPoint(target, port));
            }
        }

        /// <summary>Finds the broadcast address of each IPv4 network that is up, or takes DdcpRemoteAddress.</summary>
        public void RescanAvailableNetworks()
        {
            targets = remoteAddress != null
                ? new[] { remoteAddress }
                : NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                    .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork && a.IPv4Mask != null)
                    .Select(a => GetBroadcastAddress(a.Address, a.IPv4Mask))
                    .Distinct()
                    .ToArray();
        }

        private static IPAddress GetBroadcastAddress(IPAddress address, IPAddress mask)
        {
            var bytes = address.GetAddressBytes();
            var maskBytes = mask.GetAddressBytes();
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] |= (byte)~maskBytes[i];
            }
            return new IPAddress(bytes);
        }

        private void OnReceive(IAsyncResult result)
        {
            var udp = (UdpClient)result.AsyncState;
            IPEndPoint sender = null;
            byte[] data = null;
            try
            {
                data = udp.EndReceive(result, ref sender);
            }
            catch (Exception) when (client != udp)
            {
                // Stopped: the socket is closed.
                return;
            }
            catch (SocketException)
            {
                // Windows reports an ICMP "port unreachable" for an earlier send here; keep receiving.
            }

            if (data != null)
            {
                DdcpResponse response = null;
                try
                {
                    response = DdcpDatagram.Decode(data) as DdcpResponse;
                }
                catch (FormatException)
                {
                    // Not a DDCP datagram: ignored.
                }
                if (response != null)
                {
                    ResponseReceived?.Invoke(this, new DdcpDatagramEventArgs<DdcpResponse>(response));
                }
            }

            try
            {
                udp.BeginReceive(OnReceive, udp);
            }
            catch (ObjectDisposedException)
            {
                // Stopped meanwhile.
            }
        }
    }
}
