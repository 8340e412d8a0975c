/*
 * Wraps a MutationMedium in the IDeviceItem shape so it can be listed with devices.
 * Medium-specific values come from the wrapped medium, and device-only values are fixed as empty
 * strings, false or null.
 */
using System;

using ObroRio.EasyAccess.Common.Localization.Presentation.Devices;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Presentation.Devices.ViewModels
{
    public class MutationMediumItem : IDeviceItem
    {
        private readonly MutationMedium medium;

        public MutationMediumItem(MutationMedium medium)
        {
            this.medium = medium;
        }

        public int Id => medium.Id;

        public MutationMedium Medium => medium;
        public DeviceDetails DetailEntity => null;
        public bool IsDevice => false;
        /// <summary>
        /// The display name is looked up in localized resources under the type name, falling back
        /// to that name if no entry exists.
        /// </summary>
        public string DeviceName => DevicesStrings.ResourceManager.GetString(nameof(MutationMedium)) ?? nameof(MutationMedium);
        public string SerialNumber => string.Empty;
        public string FirmwareVersion => string.Empty;
        public string MediumCode => medium.MediumCode.ToString();
        public long MemoryUsed => medium.CapacityUsed;
        /// <summary>
        /// A medium without an Article reports 0 installed memory.
        /// </summary>
        public long InstalledMemory => medium.Article?.ChipMemorySize ?? 0;
        public int? InstalledRam => default;
        public bool IsSynchronized => false;
        public DateTime? LastSynchronizationDate => medium.LastSynchronization;
        /// <summary>
        /// Both memory figures report CapacityUsed.
        /// </summary>
        public long? MemoryUsedByLockingPlan => medium.CapacityUsed;
    }
}
