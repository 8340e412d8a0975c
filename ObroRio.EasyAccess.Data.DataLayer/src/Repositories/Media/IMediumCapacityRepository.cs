/*
 * Adds whole-table MediumCapacity queries to the plain IRepository contract, which it takes in
 * place of the IRepositoryForLockingplan that its sibling interfaces take.
 */
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Media
{
    using System.Data.Entity;
    using System.Linq.Expressions;
    using Model.Media;
    using Validation;
    using System;
    using System.Linq;

    /// <summary>
    /// The members callers use of <see cref="MediumCapacityRepository"/>.
    /// </summary>
    public interface IMediumCapacityRepository : IRepository<MediumCapacity, int>
    {
        /// <summary>
        /// Every MediumCapacity row, still composable.
        /// </summary>
        IQueryable<MediumCapacity> All { get; }

        /// <summary>
        /// Same rows, with per-property include selectors.
        /// </summary>
        IQueryable<MediumCapacity> AllIncluding(params Expression<Func<MediumCapacity, object>>[] includeProperties);
    }
}
