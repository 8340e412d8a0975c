namespace ObroRio.EasyAccess.Data.Model.Devices
{
    /// <summary>
    /// Interface representing device statistics and informations
    /// </summary>
    public interface IDeviceInfo
    {
        /// <summary>
        /// Unique device Id
        /// </summary>
        int Id { get; }
        /// <summary>
        /// Returns true if device was added in current application run, otherwise false
        /// </summary>
        bool IsNewAdded { get;  }
        /// <summary>
        /// Device name
        /// </summary>
        string DeviceName { get; }
        /// <summary>
        /// Device serial number
        /// </summary>
        string SerialNumber { get; }
        /// <summary>
        /// Device firmware version
        /// </summary>
        string FirmwareVersion { get; }
        /// <summary>
        /// Memory used by device
        /// </summary>
        long MemoryUsed { get; }
        /// <summary>
        /// Returns true if this device has been sucessfully synchronized, otherwise false
        /// </summary>
        bool IsSynchronized { get; }
    }
}
