/*
 * Extends the repository contract it inherits with two IQueryable queries over device details.
 */
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Devices;
using Utility.Logging;
using System;
using System.Linq.Expressions;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Devices
{
    using System.Linq;

    /// <summary>
    /// The members callers use of <see cref="DeviceDetailsRepository"/>.
    /// </summary>
    public interface IDeviceDetailsRepository : IRepositoryForLockingplan<DeviceDetails, int>
    {
        /// <summary>
        /// Deferred, so nothing runs until it is enumerated.
        /// </summary>
        IQueryable<DeviceDetails> All { get; }

        /// <summary>
        /// Accepts zero or more expressions, each naming a property of the device details.
        /// </summary>
        IQueryable<DeviceDetails> AllIncluding(params Expression<Func<DeviceDetails, object>>[] includeProperties);
    }
}
