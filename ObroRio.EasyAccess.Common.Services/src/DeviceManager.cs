namespace ObroRio.EasyAccess.Common.Services
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;

    using ObroRio.EasyAccess.Common.Services.Manipulators;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Data.DataLayer.Facades;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Devices;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
    using ObroRio.EasyAccess.Data.Model.Devices;
    using ObroRio.EasyAccess.Data.Model.Jobs;

    /// <summary>
    /// Manages access to device data.
    /// </summary>
    public class DeviceManager : IDeviceManager
    {
        private readonly IDeviceRepository deviceRepository;

        private readonly IDeviceDetailsRepository deviceDetailsRepository;

        private readonly ICurrentUserManager currentUserManager;

        private readonly IJobManager jobManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceManager"/> class.
        /// </summary>
        /// <param name="deviceRepository">
        /// Device repository to access data.
        /// </param>
        /// <param name="currentUserManager">
        /// Current user manager to get current logged in user settings.
        /// </param>
        public DeviceManager(
            IDeviceRepository deviceRepository,
            IDeviceDetailsRepository deviceDetailsRepository,
            ICurrentUserManager currentUserManager,
            IJobManager jobManager)
        {
            this.deviceRepository = deviceRepository;
            this.deviceDetailsRepository = deviceDetailsRepository;
            this.currentUserManager = currentUserManager;
            this.jobManager = jobManager;
            // The manipulator is handed this manager, so it must be created after all repositories
            // are assigned.
            this.DeviceManipulator = new DeviceManipulator(this);
        }

        /// <summary>
        /// Gets the device manipulator to manipulate devices.
        /// </summary>
        public IEntityManipulator<Device, int> DeviceManipulator { get; private set; }

        /// <summary>
        /// Creates a new device instance.
        /// </summary>
        /// <returns>
        /// Returns a new device instance.
        /// </returns>
        public Device CreateNewDevice()
        {
            return this.deviceRepository.CreateNew();
        }

        /// <summary>
        /// Inserts or updates the given device instance.
        /// </summary>
        /// <param name="device">Device to insert or update.</param>
        /// <remarks>Change will be written to database.</remarks>
        public void InsertOrUpdateDevice(Device device)
        {
            this.deviceRepository.InsertOrUpdate(device);
        }

        /// <summary>
        /// Checks if the device can be deleted.
        /// </summary>
        /// <param name="device">
        /// The device.
        /// </param>
        /// <returns>
        /// The validation result for deleting the device.
        /// </returns>
        public ValidationResult<Device> CanDeleteDevice(Device device)
        {
            return this.deviceRepository.CanDelete(device);
        }

        /// <summary>
        /// Deletes a device.
        /// </summary>
        /// <param name="deviceId">
        /// The device to delete.
        /// </param>
        public void DeleteDevice(int deviceId)
        {
            // Details are loaded with the device because the details list is walked below before
            // the device row is removed.
            Device device = this.deviceRepository.GetDeviceWithDetails(deviceId);

            if (device == null)
            {
                // A missing device is treated as already deleted, so calling this twice for the
                // same id is harmless.
                return; // Device does not exist, must have been deleted already
            }

            // First delete or update job transfers:
            // * Delete stored, finished and cancelled job transfers of the device being deleted
            // * Set the device ID of edited, transferred and waiting-for-release job transfers of the device being deleted to null
            List<JobTransfer> jobTransfersToDelete = this.jobManager
                .GetJobTransfers(new[] { JobTransferStatus.StoredInJob, JobTransferStatus.Finished, JobTransferStatus.Cancelled }, null)
                .Where(jt => jt.DeviceId == deviceId)
                .ToList();

            this.jobManager.DeleteJobTransfers(jobTransfersToDelete);
            // Transfers still in progress keep their job history and only lose the device
            // reference, so deleting the device does not discard pending work.
            this.jobManager.BulkUpdateJobTransfersDeviceIdNull(
                new[] { JobTransferStatus.Edited, JobTransferStatus.Transferred, JobTransferStatus.WaitForRelease },
                deviceId);

            // Now delete device details
            device.LockingPlanDetails.ToList().ForEach(
                dd =>
                    {
                        this.deviceDetailsRepository.Delete(dd.Id);
                    });

            // The device row is removed last, after every transfer and detail row that points at
            // it has been deleted or detached.
            this.deviceRepository.Delete(deviceId);
        }

        /// <summary>
        /// Reverts changes in device.
        /// </summary>
        /// <param name="untypedEntity">
        /// The device (untyped).
        /// </param>
        public void RevertChanges(object untypedEntity)
        {
            this.deviceRepository.RevertChanges(untypedEntity);
        }

        /// <summary>
        /// Reverts changes in device.
        /// </summary>
        /// <param name="device">
        /// The device.
        /// </param>
        public void RevertChanges(Device device)
        {
            this.deviceRepository.RevertChanges(device);
        }

        /// <summary>
        /// Validates a single device property.
        /// </summary>
        /// <param name="entity">
        /// Device to validate.
        /// </param>
        /// <param name="propertyDescriptor">
        /// The property to validate.
        /// </param>
        /// <returns>
        /// Returns a collection of validation messages. If the collection is empty, the device has been validated successfully.
        /// </returns>
        public ValidationResult<Device> ValidateDeviceProperty(Device entity, Expression<System.Func<Device, object>> propertyDescriptor)
        {
            return this.deviceRepository.ValidateProperty(entity, propertyDescriptor);
        }

        /// <summary>
        /// Validates a device.
        /// </summary>
        /// <param name="entity">
        /// The device to validate.
        /// </param>
        /// <returns>
        /// Returns a collection of validation messages. If the collection is empty, the device has been validated successfully.
        /// </returns>
        public ValidationResult<Device> ValidateDevice(Device entity)
        {
            return this.deviceRepository.Validate(entity);
        }

        /// <summary>
        /// Get devices.
        /// </summary>
        /// <returns>
        /// Returns devices.
        /// </returns>
        public IEnumerable<Device> GetAllDevices()
        {
            // ToList runs the query immediately, so callers get a fixed list and not a query that
            // hits the database again on each enumeration.
            return this.deviceRepository.GetAllDevicesWithDetails().ToList();
        }

        /// <summary>
        /// Gets devices with their details for the current locking plan.
        /// </summary>
        /// <returns>
        /// Returns devices with their details for the current locking plan.
        /// </returns>
        public IEnumerable<Device> GetAllDevicesWithDetailsForCurrentLockingPlan()
        {
            // The locking plan comes from the logged-in user's settings at call time, so the
            // result changes when the user switches plans.
            int currentLockingPlanId = this.currentUserManager.GetCurrentLockingplanId();
            return this.GetAllDevicesWithDetailsForLockingPlan(currentLockingPlanId);
        }

        /// <summary>
        /// Gets devices with their details for the given locking plan.
        /// </summary>
        /// <param name="lockingplanId">
        /// The locking plan id to load data for.
        /// </param>
        /// <returns>
        /// Returns devices with their details for the given locking plan.
        /// </returns>
        public IEnumerable<Device> GetAllDevicesWithDetailsForLockingPlan(int lockingplanId)
        {
            // A device is returned if any of its details belongs to the plan; devices with no
            // details never match.
            return this.deviceRepository.GetAllDevicesWithDetails().Where(dm => dm.LockingPlanDetails.Any(d => d.LockingplanId == lockingplanId)).ToList();
        }

        public DeviceDetails CreateNewDeviceDetails()
        {
            return this.deviceDetailsRepository.CreateNew();
        }

        public void InsertOrUpdateDeviceDetails(DeviceDetails deviceDetails)
        {
            this.deviceDetailsRepository.InsertOrUpdate(deviceDetails);
        }

        public void ReloadDeviceDetails(DeviceDetails deviceDetails)
        {
            this.deviceDetailsRepository.Reload(deviceDetails);
        }

        public Device GetDeviceWithDetails(int id)
        {
            return this.deviceRepository.GetDeviceWithDetails(id);
        }
    }
}
