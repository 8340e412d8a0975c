/*
 * Wraps an IDeviceManager in the generic manipulator contract for Device. It rejects a null
 * manager at construction and then forwards each operation unchanged to the matching
 * device-specific manager method.
 */
using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Devices;

namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    public class DeviceManipulator : IEntityManipulator<Device, int>
    {
        private readonly IDeviceManager deviceManager;

        public DeviceManipulator(IDeviceManager deviceManager)
        {
            // Checked once here so the delegating methods below can use the field without checks
            // of their own.
            if (deviceManager == null)
            {
                throw new ArgumentNullException("deviceManager");
            }

            this.deviceManager = deviceManager;
        }

        #region IEntityManipulator<Device,int> Members

        public Device CreateNew()
        {
            return this.deviceManager.CreateNewDevice();
        }

        public void InsertOrUpdate(Device entity)
        {
            this.deviceManager.InsertOrUpdateDevice(entity);
        }

        public ValidationResult<Device> ValidateProperty(Device entity, Expression<Func<Device, object>> propertyDescriptor)
        {
            return this.deviceManager.ValidateDeviceProperty(entity, propertyDescriptor);
        }

        public ValidationResult<Device> Validate(Device entity)
        {
            return this.deviceManager.ValidateDevice(entity);
        }

        /// <summary>
        /// The untyped object is handed to the manager as it is, with no cast or type check in this
        /// class.
        /// </summary>
        public void RevertChanges(object untypedEntity)
        {
            this.deviceManager.RevertChanges(untypedEntity);
        }

        #endregion
    }
}
