using System;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Transactions;
using ObroRio.EasyAccess.Data.Model;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories
{
    /// <summary>
    /// Defines a repository that uses the specified unit of work to access data.
    /// </summary>
    /// <typeparam name="T">The type of the entity.</typeparam>
    /// <typeparam name="TKey">The type of the entity's key.</typeparam>
    public interface IRepositoryForLockingplan<T, TKey> : IRepository<T, TKey>
        where T : class, IEntity<TKey>
        where TKey : System.IEquatable<TKey>
    {
        /// <summary>
        /// Gets all entities for the given lockingplan.
        /// </summary>
        IQueryable<T> AllForLockingplan(TKey lockingplanId);

        /// <summary>
        /// Gets all entities, while filtering the result for the given lockingplan.
        /// </summary>
        /// <param name="includeProperties">Specifies navigation properties to be eager loaded.</param>
        IQueryable<T> AllForLockingplanIncluding(TKey lockingplanId, params Expression<Func<T, object>>[] includeProperties);
    }
}
