/*
 * Extends the repository contract it inherits with two IQueryable queries over concept positions.
 */
using System.Globalization;
using System.Linq;
using Autofac;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Components;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    using System;
    using System.Linq.Expressions;

    /// <summary>
    /// The members callers use of <see cref="ConceptPositionRepository"/>.
    /// </summary>
    public interface IConceptPositionRepository : IRepositoryForLockingplan<ConceptPosition, int>
    {
        /// <summary>
        /// Built lazily, so callers can add Where or OrderBy before it executes.
        /// </summary>
        IQueryable<ConceptPosition> All { get; }

        /// <summary>
        /// Each expression picks one property of a concept position, and passing none is allowed.
        /// </summary>
        IQueryable<ConceptPosition> AllIncluding(params Expression<Func<ConceptPosition, object>>[] includeProperties);
    }
}
