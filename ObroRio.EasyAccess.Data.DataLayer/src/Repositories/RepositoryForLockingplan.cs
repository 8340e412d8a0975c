namespace ObroRio.EasyAccess.Data.DataLayer.Repositories
{
    using System;
    using System.Data.Entity;
    using System.Linq;
    using System.Linq.Expressions;

    using ObroRio.EasyAccess.Data.Model;
    using ObroRio.EasyAccess.Data.Model.Jobs;

    using Utility.Logging;

    /// <summary>
    /// A repository which repository represents the repo for "down" doors.
    /// </summary>
    public abstract class RepositoryForLockingplan<T, TKey> : Repository<T, TKey>, IRepositoryForLockingplan<T, TKey> 
        where T : class, IEntityWithLockingPlan<TKey>
        where TKey: IEquatable<TKey>
    {
        #region CONSTRUCTORS

        
        protected RepositoryForLockingplan(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
        }

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// The filter is added to the query, not run here. Equals is used because TKey is generic
        /// and == is not available for it.
        /// </summary>
        public IQueryable<T> AllForLockingplan(TKey lockingplanId)
        {
            return All.Where(pg => pg.LockingplanId.Equals(lockingplanId));
        }

        /// <summary>
        /// Returns all entities with specified ID and loads related/navigation entitles specified in includeProperties.
        /// </summary>
        /// <param name="lockingplanId">The locking plan id.</param>
        /// <param name="includeProperties">The navigation entities to load.</param>
        public IQueryable<T> AllForLockingplanIncluding(TKey lockingplanId,params Expression<Func<T, object>>[] includeProperties)
        {
            // Includes are applied before the filter, so related entities load only for rows of
            // this locking plan.
            return AllIncluding(includeProperties).Where(pg => pg.LockingplanId.Equals(lockingplanId));
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Get a query of job transfers which are not completed but their corresponding entity(Unit or component) should be send.
        /// </summary>
        /// <returns>A Query of list of job transfers</returns>
        protected IQueryable<EntityChange> GetPendingOrTransferredEntityChanges()
        {
            //1.Jobtransfers is empty
            //2.All transfers are done
            //3.Transferring now or not sent
            return Context.EntityChanges.Where(c => c.JobTransfers.Count == 0 || c.JobTransfers.All(t => t.JobTransferStatusId == JobTransferStatus.Finished) || c.JobTransfers.Any(t => t.JobTransferStatusId == JobTransferStatus.Transferred || t.JobTransferStatusId == JobTransferStatus.Edited || t.JobTransferStatusId == JobTransferStatus.Edited));
        }
        #endregion
    }
}
