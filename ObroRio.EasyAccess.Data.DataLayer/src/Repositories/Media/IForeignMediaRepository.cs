/*
 * Adds two whole-table ForeignMedium queries to the inherited locking-plan repository contract.
 */
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Media;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Media
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;

    /// <summary>
    /// The members callers use of <see cref="ForeignMediumRepository"/>.
    /// </summary>
    public interface IForeignMediaRepository : IRepositoryForLockingplan<ForeignMedium, int>
    {
        /// <summary>
        /// All ForeignMedium rows, as a composable query.
        /// </summary>
        IQueryable<ForeignMedium> All { get; }

        /// <summary>
        /// Same rows as All, with each params lambda selecting one property to include.
        /// </summary>
        IQueryable<ForeignMedium> AllIncluding(params Expression<Func<ForeignMedium, object>>[] includeProperties);
    }
}
