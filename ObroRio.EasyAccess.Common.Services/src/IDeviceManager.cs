namespace ObroRio.EasyAccess.Common.Services
{
    using ObroRio.EasyAccess.Data.DataLayer.Facades;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
    using ObroRio.EasyAccess.Data.Model.Devices;
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;

    /// <summary>
    /// The purpose of this manager is to support operations on exiting <see cref="Device"/>s.
    /// </summary>
    public interface IDeviceManager
    {
        /// <summary>
        /// Gets the device manipulator.
        /// </summary>
        IEntityManipulator<Device, int> DeviceManipulator { get; }

        /// <summary>
        ///  Create a new device in the context of current Lockingplan.
        /// </summary>
        /// <returns>The new <see cref="Device"/></returns>
        Device CreateNewDevice();

        /// <summary>
        /// Insert or update a device.
        /// In case an update fails due to parallel modification, this method will try to merge the changes with those recent changes and then try an update again. If it fails again a <see cref="DbConcurrencyException{TModel}"/> will be thrown.
        /// </summary>
        /// <param name="device">Device to store</param>
        void InsertOrUpdateDevice(Device device);

        /// <summary>
        /// Returns a <see cref="ValidationResult{Device}"/> object to indicate a possible violation of a backreference constraint.
        /// </summary>
        ValidationResult<Device> CanDeleteDevice(Device device);

        /// <summary>
        /// Deletes a device.
        /// </summary>
        /// <param name="deviceId">Device to delete</param>
        void DeleteDevice(int deviceId);

        /// <summary>
        /// Reverts all changes made to the object. All values shall be the same as when object was loaded for the first time
        /// </summary>
        void RevertChanges(object untypedEntity);

        /// <summary>
        /// Reverts all changes made to the object. All values shall be the same as when object was loaded for the first time.
        /// </summary>
        /// <param name="device">The device to reset</param>
        void RevertChanges(Device device);

        /// <summary>
        /// Validates a single property of the specified entity. It is recommended to use this to prevent unnecessary database hits.
        /// </summary>
        /// <returns>If the result is valid an "empty" <see cref="ValidationResult{Device}"/> will be returned. If invalid a valid object containing all violated <see cref="ValidationRule"/>s along with the errormessages.</returns>
        ValidationResult<Device> ValidateDeviceProperty(Device entity, Expression<Func<Device, object>> propertyDescriptor);

        /// <summary>
        /// Validates a whole <see cref="Device"/> that is passed to this method.
        /// </summary>
        /// <returns>If the result is valid an "empty" <see cref="ValidationResult{Device}"/> will be returned. If invalid a valid object containing all violated <see cref="ValidationRule"/>s along with the errormessages.</returns>
        ValidationResult<Device> ValidateDevice(Device entity);

        /// <summary>
        /// Gets all devices.
        /// </summary>
        IEnumerable<Device> GetAllDevices();

        /// <summary>
        /// Gets all devices with details for current locking plan.
        /// </summary>
        IEnumerable<Device> GetAllDevicesWithDetailsForCurrentLockingPlan();

        /// <summary>
        /// Gets all devices with details for locking plan.
        /// </summary>
        /// <param name="lockingplanId">The id of the locking plan.</param>
        /// <returns></returns>
        IEnumerable<Device> GetAllDevicesWithDetailsForLockingPlan(int lockingplanId);

        /// <summary>
        /// Create a new device details in the context of current Lockingplan.
        /// </summary>
        /// <returns>The new <see cref="DeviceDetails"/></returns>
        DeviceDetails CreateNewDeviceDetails();

        /// <summary>
        /// Insert or update a DeviceDetails.
        /// </summary>
        /// <param name="deviceDetails">DeviceDetails to store</param>
        void InsertOrUpdateDeviceDetails(DeviceDetails deviceDetails);

        /// <summary>
        /// Reload device details
        /// </summary>
        /// <param name="deviceDetails">device details to reoload.</param>
        void ReloadDeviceDetails(DeviceDetails deviceDetails);

        /// <summary>
        /// Gets the complete device with details graph.
        /// </summary>
        Device GetDeviceWithDetails(int id);
    }
}
