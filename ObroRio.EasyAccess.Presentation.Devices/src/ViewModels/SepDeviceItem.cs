/*
 * Wraps a Device in the IDeviceItem shape. Device-wide values are read straight from the device.
 * The detail entity, last synchronization and per-plan memory come from the device's details for
 * the current user's locking plan.
 */
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Common.Services.Security;
using System;
using System.Linq;

namespace ObroRio.EasyAccess.Presentation.Devices.ViewModels
{
    public class SepDeviceItem : IDeviceItem
    {
        private readonly Device device;
        private readonly ICurrentUserManager userManager;

        public SepDeviceItem(Device device, ICurrentUserManager userManager)
        {
            this.device = device;
            this.userManager = userManager;
        }

        public Device Device => device;

        public int Id => device.Id;

        /// <summary>
        /// This is evaluated on every read, and GetCurrentLockingplanId is called per detail
        /// checked. It is null when no detail matches, which makes LastSynchronizationDate and
        /// MemoryUsedByLockingPlan null too.
        /// </summary>
        public DeviceDetails DetailEntity => device.LockingPlanDetails.FirstOrDefault(d => d.LockingplanId == userManager.GetCurrentLockingplanId());
        public bool IsDevice => true;
        public string DeviceName => device.DeviceName;
        public string SerialNumber => device.SerialNumber;
        public string FirmwareVersion => device.FirmwareVersion;
        public string MediumCode => string.Empty;
        public long MemoryUsed => device.MemoryUsed;
        public long InstalledMemory => device.InstalledMemory;
        public int? InstalledRam => device.InstalledRam;
        public bool IsSynchronized => device.IsSynchronized;

        /// <summary>
        /// Each read repeats the DetailEntity lookup.
        /// </summary>
        public DateTime? LastSynchronizationDate => DetailEntity?.LastSynchronization;

        public long? MemoryUsedByLockingPlan => DetailEntity?.MemoryUsedByLockingPlan;


    }
}
