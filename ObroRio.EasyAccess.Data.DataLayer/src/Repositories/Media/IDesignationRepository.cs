/*
 * Adds an IQueryable over every Designation to the inherited locking-plan repository contract.
 */
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Media;
using Utility.Logging;
using System.Data.Entity;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Media
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;

    /// <summary>
    /// The members callers use of <see cref="DesignationRepository"/>.
    /// </summary>
    public interface IDesignationRepository : IRepositoryForLockingplan<Designation, int>
    {
        /// <summary>
        /// A deferred LINQ query that does not run until it is enumerated.
        /// </summary>
        IQueryable<Designation> All { get; }

        /// <summary>
        /// Takes zero or more include selectors, each a lambda that returns a Designation property.
        /// </summary>
        IQueryable<Designation> AllIncluding(params Expression<Func<Designation, object>>[] includeProperties);
    }
}
