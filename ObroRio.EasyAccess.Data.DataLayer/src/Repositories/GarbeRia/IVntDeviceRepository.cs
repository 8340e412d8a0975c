/*
 * Extends the locking-plan repository contract with two queries over all VntDevice rows.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.GarbeRia
{
    using System.Data.Entity;
    using Common.Core.Helpers;
    using Data.Model.GarbeRia;
    using DataLayer.Repositories.Validation;
    using Utility.Logging;
    using System;
    using System.Linq;
    using System.Linq.Expressions;

    /// <summary>
    /// The members callers use of <see cref="VntDeviceRepository"/>.
    /// </summary>
    public interface IVntDeviceRepository : IRepositoryForLockingplan<VntDevice, int>
    {
        /// <summary>
        /// Unfiltered, so callers add their own Where clauses.
        /// </summary>
        IQueryable<VntDevice> All { get; }

        /// <summary>
        /// Same rows, with one include selector per params argument.
        /// </summary>
        IQueryable<VntDevice> AllIncluding(params Expression<Func<VntDevice, object>>[] includeProperties);
    }
}
