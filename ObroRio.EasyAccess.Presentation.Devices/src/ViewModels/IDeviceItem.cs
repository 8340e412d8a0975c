/*
 * Describes a read-only row in the device list: identity, firmware, memory figures and
 * synchronization state. IsDevice tells devices apart from other items, and nullable members may
 * have no value.
 */
using ObroRio.EasyAccess.Data.Model.Devices;
using System;

namespace ObroRio.EasyAccess.Presentation.Devices.ViewModels
{
    public interface IDeviceItem
    {
        int Id { get; }

        DeviceDetails DetailEntity { get; }

        bool IsDevice { get; }

        string DeviceName { get; }

        string SerialNumber { get; }

        string FirmwareVersion { get; }

        string MediumCode { get; }

        long MemoryUsed { get; }

        long InstalledMemory { get; }

        int? InstalledRam { get; }

        bool IsSynchronized { get; }

        DateTime? LastSynchronizationDate { get; }

        long? MemoryUsedByLockingPlan { get; }
    }
}
