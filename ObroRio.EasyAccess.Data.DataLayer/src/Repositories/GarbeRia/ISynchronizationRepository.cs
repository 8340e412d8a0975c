/*
 * Adds whole-table Synchronization queries to the locking-plan repository contract it inherits.
 */
using ObroRio.EasyAccess.Data.DataLayer.Repositories.LockingPlans;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.GarbeRia
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;

    /// <summary>
    /// The members callers use of <see cref="SynchronizationRepository"/>.
    /// </summary>
    public interface ISynchronizationRepository : IRepositoryForLockingplan<Synchronization, int>
    {
        /// <summary>
        /// All rows, as a query callers can still compose before it runs.
        /// </summary>
        IQueryable<Synchronization> All { get; }

        /// <summary>
        /// Same rows as All, plus one selector lambda per property to include; params also allows
        /// none.
        /// </summary>
        IQueryable<Synchronization> AllIncluding(params Expression<Func<Synchronization, object>>[] includeProperties);
    }
}
