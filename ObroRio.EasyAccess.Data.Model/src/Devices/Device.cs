using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.Model.Extensions;

namespace ObroRio.EasyAccess.Data.Model.Devices
{
    /// <summary>
    /// This operational unit is the basis of the locking system running in the building. 
    /// It holds battery and all media/events can only reach one device.
    /// </summary>
    public class Device : EntityBase, IDeviceInfo
    {
        /// <summary>
        /// This is just a rename of the name.
        /// </summary>
        /// <value>
        /// The name of the device.
        /// </value>
        [Serializer("Name", 0)]
        public string DeviceName { get; set; }

        /// <summary>
        /// Gets or sets this devices serial number.
        /// </summary>
        /// <value>
        /// The serial number.
        /// </value>
        [Serializer("SerialNumber", 1)]
        public string SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the current loaded firmware version.
        /// </summary>
        /// <value>
        /// The firmware version.
        /// </value>
        [Serializer("FirmwareVersion", 2)]
        public string FirmwareVersion { get; set; }

        /// <summary>
        /// Gets or sets the memory used.
        /// </summary>
        /// <value>
        /// The memory used.
        /// </value>
        [Serializer("MemoryUsed", 3, SerializerType.PassThrough)]
        public long MemoryUsed { get; set; }
        
        /// <summary>
        /// Gets or sets the memory available.
        /// </summary>
        /// <value>
        /// The memory available.
        /// </value>
        [Serializer("InstalledMemory", 4, SerializerType.PassThrough)]
        public long InstalledMemory { get; set; }

        /// <summary>
        /// Gets the installed ram.
        /// </summary>
        [Serializer("InstalledRam", 5, SerializerType.PassThrough)]
        public int InstalledRam { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is synchronized.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is synchronized; otherwise, <c>false</c>.
        /// </value>
        public bool IsSynchronized { get; set; }

        /// <summary>
        /// Gets or sets the locking plan details.
        /// </summary>
        /// <value>
        /// The locking plan details.
        /// </value>
        public ICollection<DeviceDetails> LockingPlanDetails { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is new added.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is new added; otherwise, <c>false</c>.
        /// </value>
        [NotMapped]
        public bool IsNewAdded { get; set; }
    }
}
