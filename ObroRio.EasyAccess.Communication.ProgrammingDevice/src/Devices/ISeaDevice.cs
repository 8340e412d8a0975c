using System;
using System.Net;
using System.Threading.Tasks;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Devices
{
    /// <summary>
    /// A SEP device reached over the network. The handler given to SetErrorHandler receives the
    /// failing device together with the exception, so a single handler can serve several devices
    /// and still tell them apart. ConnectAsync takes its connector from the caller instead of
    /// creating one. Synchronization and keep-alive report their outcome only through the returned
    /// bool.
    /// </summary>
    public interface ISeaDevice
    {
        /// <summary>
        /// Returns whether the device is connected to the network
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Gets device net id.
        /// </summary>
        string DeviceNetworkId { get; }

        /// <summary>
        /// Gets IP address of the device.
        /// </summary>
        IPAddress DeviceAddress { get; }

        /// <summary>
        /// Returns attached instance of <see cref="Device"/>
        /// </summary>
        Device Device { get; }

        /// <summary>
        /// Connects to this device.
        /// </summary>
        /// <param name="connector">Device connector instance.</param>
        /// <returns>Returns true if device connected.</returns>
        Task<bool> ConnectAsync(IDeviceConnector connector);

        /// <summary>
        /// Sends SEAMS packet to SEP, waits for a response. Response call must have the same handle as the sent call.
        /// </summary>
        /// <param name="deviceCall">Call to send.</param>
        /// <returns>Response from the device</returns>
        Task<PacketBaseRx> SendAsync(PacketBaseTx deviceCall);

        /// <summary>
        /// Sends a command to keep alive this device.
        /// </summary>
        /// <returns>If true the device is still alive.</returns>
        Task<bool> KeepAliveBeatAsync();

        /// <summary>
        /// Synchronizes the all job folders with the device.
        /// </summary>
        Task<bool> SynchronizeAsync();

        /// <summary>
        /// Synchronizes the given mutation medium with the device.
        /// </summary>
        /// <param name="medium">Mutation medium to synchronize.</param>
        Task<bool> SynchronizeMutationMediumAsync(MutationMedium medium);

        /// <summary>
        /// Attaches the given action to this device on error.
        /// </summary>
        /// <param name="handler">Action as handler.</param>
        void SetErrorHandler(Action<ISeaDevice, Exception> handler);

        /// <summary>
        /// Sets up newly constructed device information like device name.
        /// </summary>
        /// <param name="device">Device result call.</param>
        void SetUpDeviceInfo(Device device);
    }
}
