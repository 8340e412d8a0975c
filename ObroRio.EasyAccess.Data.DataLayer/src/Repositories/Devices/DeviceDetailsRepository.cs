/*
 * Repository for DeviceDetails rows, built on the locking-plan repository base. Validation and
 * delete checks pass straight through to the base class, and only Delete by id is overridden.
 */
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Devices;
using Utility.Logging;
using System;
using System.Linq.Expressions;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Devices
{
    public class DeviceDetailsRepository : RepositoryForLockingplan<DeviceDetails, int>, IDeviceDetailsRepository
    {
        public DeviceDetailsRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
        }

        public override ValidationResult<DeviceDetails> CanDelete(DeviceDetails entity)
        {
            return base.CanDelete(entity);
        }

        /// <summary>
        /// Finds the row by key and marks it for removal from the set. An unknown id is ignored
        /// without error, and nothing is deleted in the database until changes are saved.
        /// </summary>
        public override void Delete(int id)
        {
            DeviceDetails deviceJob = GetDataSet().Find(id);
            if (deviceJob != null)
            {
                GetDataSet().Remove(deviceJob);
            }
        }

        public override ValidationResult<DeviceDetails> ValidateProperty(DeviceDetails entity, Expression<Func<DeviceDetails, object>> propertyDescriptor)
        {
            return base.ValidateProperty(entity, propertyDescriptor);
        }

        public override ValidationResult<DeviceDetails> Validate(DeviceDetails entity)
        {
            return base.Validate(entity);
        }
    }
}
