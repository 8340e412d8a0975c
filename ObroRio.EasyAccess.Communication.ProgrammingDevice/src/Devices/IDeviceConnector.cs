using System.IO;
using System.Net;
using System.Net.Sockets;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Devices
{
    /// <summary>
    /// In DeviceConnector, Address, Client and ConnectionStream are set during EstablishConnection,
    /// and a second EstablishConnection call on the same instance throws DeviceConnectorException.
    /// </summary>
    public interface IDeviceConnector
    {
        /// <summary>
        /// Connection has been established.
        /// </summary>
        bool IsConnectionEstablished { get; }

        /// <summary>
        /// IP address of the connected device.
        /// </summary>
        IPAddress Address { get; }

        /// <summary>
        /// Tcp client that has the established connection to the device.
        /// </summary>
        TcpClient Client { get; }

        /// <summary>
        /// Network stream to the device.
        /// </summary>
        Stream ConnectionStream { get; }

        /// <summary>
        /// Connects to give IP address.
        /// </summary>
        /// <param name="ip">IP address to connect to.</param>
        void EstablishConnection(IPAddress ip);
    }
}
