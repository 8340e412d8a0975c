/*
 * Opens a TLS connection to a device over TCP port 443 and exposes the client, the encrypted
 * stream and a flag marking success. EstablishConnection works once per instance: a second call
 * after it succeeds throws. ObtainIpAddress resolves a fixed host name and returns the first IPv4
 * address it finds, or null when the lookup fails or finds none.
 */
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Devices
{
    public class DeviceConnector : IDeviceConnector
    {
        private const int ReadTimeout = 500000;
        private const int WriteTimeout = 2000;
        private const int PortConnection = 443;

        public bool IsConnectionEstablished { get; private set; }

        public IPAddress Address { get; private set; }

        public TcpClient Client { get; private set; }

        public System.IO.Stream ConnectionStream { get; private set; }

        public void EstablishConnection(IPAddress deviceAddress)
        {
            // The flag is set only after authentication succeeds, so a call that threw partway
            // through can be attempted again.
            if (this.IsConnectionEstablished)
            {
                throw new DeviceConnectorException("Connection is already established.");
            }

            this.Address = deviceAddress;

            this.Client = new TcpClient()
            {
                ReceiveTimeout = ReadTimeout,
                SendTimeout = WriteTimeout
            };

            this.Client.Connect(deviceAddress, PortConnection);

            var sslStream = new SslStream(this.Client.GetStream(), true, delegate { return true; });
            this.ConnectionStream = sslStream;

            sslStream.AuthenticateAsClient("Sea.SEP");

            this.IsConnectionEstablished = true;
        }
        public IPAddress ObtainIpAddress()
        {
            IPHostEntry ent = null;
            try
            {
                ent = Dns.GetHostEntry("SEP");
            }
            catch (SocketException) { }
            // A SocketException leaves ent null, so a failed lookup returns null instead of
            // throwing.
            if (ent == null)
            {
                return null;
            }

            return ent
                .AddressList
                .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
        }


    }
}
