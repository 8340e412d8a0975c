using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Data.Model.LockingPlans;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Devices
{
    using System;
    using System.Data.Entity;
    using System.Linq.Expressions;
    using Utility.Logging;

    /// <summary>
    /// Repository class for the <see cref="Device"/> entity.
    /// </summary>
    public class DeviceRepository : Repository<Device, int>, IDeviceRepository
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceRepository"/> class.
        /// </summary>
        public DeviceRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
        }

        /// <inheritdoc/>
        public override ValidationResult<Device> CanDelete(Device entity)
        {
            return base.CanDelete(entity);
        }

        /// <inheritdoc/>
        public override void Delete(int id)
        {
            // Find checks the context's tracked entities before querying the store, so a device
            // added in this unit of work can be removed without a round trip.
            var entity = GetDataSet().Find(id);
            // An unknown id is ignored silently rather than raising an error.
            if (entity != null)
            {
                // Remove only marks the device as deleted; nothing reaches the database until the
                // unit of work saves.
                GetDataSet().Remove(entity);
            }
        }

        /// <inheritdoc/>
        public override ValidationResult<Device> ValidateProperty(Device entity, Expression<Func<Device, object>> propertyDescriptor)
        {
            return base.ValidateProperty(entity, propertyDescriptor);
        }

        /// <inheritdoc/>
        public override ValidationResult<Device> Validate(Device entity)
        {
            return base.Validate(entity);
        }

        /// <summary>
        /// Gets the all devices with there <see cref="Device.LockingPlanDetails"/>.
        /// </summary>
        /// <returns></returns>
        public IQueryable<Device> GetAllDevicesWithDetails()
        {
            // Loads every device eagerly with its plan details, so callers can walk the details
            // without lazy loads per device.
            return this.AllIncluding(d => d.LockingPlanDetails);
        }

        /// <summary>
        /// Gets the device with the given id and including assigned <see cref="Device.LockingPlanDetails"/>.
        /// </summary>
        /// <param name="id">The id of the <see cref="Device"/> that needs to be returned.</param>
        /// <returns>The <see cref="Device"/> object with the given id including the assigned <see cref="Device.LockingPlanDetails"/>;
        /// otherwise <c>null</c> if there is no <see cref="Device"/> with the given id.</returns>
        public Device GetDeviceWithDetails(int id)
        {
            // SingleOrDefault returns null when no device has this id and throws if the query ever
            // matches more than one.
            return this.All.Where(d => d.Id == id).Include(i => i.LockingPlanDetails).SingleOrDefault();
        }
    }
}
