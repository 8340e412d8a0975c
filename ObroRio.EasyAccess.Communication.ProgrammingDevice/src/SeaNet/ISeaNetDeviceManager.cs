using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet
{
    /// <summary>
    /// Connection and synchronization contract shared by networked controller devices, keyed by Id.
    /// </summary>
    public interface ISeaNetDeviceManager
    {
        /// <summary>
        /// Device identifier
        /// </summary>
        int Id { get; }
        /// <summary>
        /// Device name
        /// </summary>
        string Name { get; }
        /// <summary>
        /// True if device is connected/synchronized, false otherwise
        /// </summary>
        bool IsOnline { get; }
        /// <summary>
        /// True if device is currently being synchronized, false otherwise
        /// </summary>
        bool IsSynchronizing { get; }
        /// <summary>
        /// Last synchronization date
        /// </summary>
        DateTime LastSynchronization { get; }
        /// <summary>
        /// Functional status
        /// </summary>
        int FunctionalStatusId { get; }
        /// <summary>
        /// Network settings and software version reported for the device.
        /// </summary>
        string DefaultGateway { get; }
        string SoftwareVersion { get; }
        string SubnetMask { get; }

        /// <summary>
        /// Reload device values from database
        /// </summary>
        void Reload();

        /// <summary>
        /// Tries to connect to current device.
        /// </summary>
        Task<bool> TryConnect();

        /// <summary>
        /// Tries to disconnect from the device.
        /// </summary>
        Task TryDisconnect();

        /// <summary>
        /// Sends all jobs for the device
        /// </summary>
        Task<bool> SendDeviceJobs(System.Threading.CancellationToken cancellationToken = default);

        /// <summary>
        /// Synchronize current device. Returns a list of file ids which were successfully synchronized
        /// </summary>
        Task<IEnumerable<int>> Synchronize(System.Threading.CancellationToken cancellationToken = default);
    }
}
