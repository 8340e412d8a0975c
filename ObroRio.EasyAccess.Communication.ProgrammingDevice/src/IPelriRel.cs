using System.Collections.Generic;
using System.Threading.Tasks;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Devices;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice
{
    /// <summary>
    /// Per-device calls take an IDeviceInfo rather than an ISeaDevice, so callers name a device by
    /// its info and can check IsConnectedDevice before sending or synchronizing. SyncMutationMedium
    /// returns a Task like the other async methods despite lacking the Async suffix, and must be
    /// awaited to get its result.
    /// </summary>
    public interface IPelriRel
    {   
        /// <summary>
        /// Returns all connected SEP devices.
        /// </summary>
        ICollection<ISeaDevice> ConnectedDevices { get; }

        /// <summary>
        /// Starts device search thread.
        /// </summary>
        void StartDeviceDiscovery();

        /// <summary>
        /// Returns if given device is of type SEP and is connected.
        /// </summary>
        /// <param name="device">Device info.</param>
        bool IsConnectedDevice(IDeviceInfo device);

        /// <summary>
        /// Asynchronously sends a packet to the device with the handle of the call.
        /// </summary>
        /// <param name="device">Device to which the message is sent.</param>
        /// <param name="message">Message to be sent.</param>
        /// <returns>Response from the device.</returns>
        Task<PacketBaseRx> SendToDeviceAsync(IDeviceInfo device, PacketBaseTx message);

        /// <summary>
        /// Asynchronously synchronizes data from the easy to the device.
        /// </summary>
        /// <param name="device">Device to which the message is sent.</param>
        Task<bool> SynchronizeAsync(IDeviceInfo device);

        /// <summary>
        /// Asynchronously synchronizes the given mutation medium with the device.
        /// </summary>
        /// <param name="device">Device to which the message is sent.</param>
        /// <param name="medium">Mutation medium to synchronize.</param>
        Task<bool> SyncMutationMedium(IDeviceInfo device, MutationMedium medium);

        /// <summary>
        /// Returns whether the device is currently sycnhronizing.
        /// </summary>
        /// <param name="device">Device to which the message is sent.</param>
        bool IsSyncingDevice(IDeviceInfo device);
    }
}
