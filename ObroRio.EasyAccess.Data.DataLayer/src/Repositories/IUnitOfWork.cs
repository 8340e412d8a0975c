using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Common;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Contexts;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Jobs;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories
{
    /// <summary>
    /// Provides basic methods for our unit of work manager.
    /// </summary>
    public interface IUnitOfWork : IDisposable
    {
        /// <summary>
        /// True when this unit of work loads entities without change tracking, so edits to them are
        /// not seen by SaveChanges.
        /// </summary>
        bool NoTracking { get; }

        /// <summary>
        /// True when no queued SQL commands are waiting to run on save.
        /// </summary>
        bool AreCommandsEmpty { get; }

        /// <summary>
        /// True when tracked changes or queued commands exist that a save would write.
        /// </summary>
        bool IsDirty { get; }

        /// <summary>
        /// Returns the count of affected rows.
        /// </summary>
        int SaveChanges();

        /// <summary>
        /// Saves in the context of the given locking plan.
        /// </summary>
        int SaveChanges(int lockingPlanId);

        /// <summary>
        /// The log action receives text messages produced while saving.
        /// </summary>
        int SaveChanges(Action<string> logAction);

        int SaveChanges(int lockingPlanId, Action<string> logAction);

        /// <summary>
        /// Sets the tracking state directly, for example to attach a detached entity as modified.
        /// </summary>
        void SetEntityState(object entity, EntityState state);

        /// <summary>
        /// Marks only the timestamp as modified, so a save writes the row without other column
        /// changes.
        /// </summary>
        void SetEntityTimestampModified<TModel>(TModel entity)
            where TModel : EntityBase;

        /// <summary>
        /// Marks one property as modified; the expression must select a member of an entity keyed
        /// by int.
        /// </summary>
        void SetEntityPropertyModified<TModel, TProperty>(TModel entity,
                                                          Expression<Func<TModel, TProperty>> propertyExpression)
            where TModel : class, IEntity<int>;

        /// <summary>
        /// Checks if any changes (AKA commands) are waiting that requieres the saving process to be invoked.
        /// </summary>
        void EnsureNoPendingChanges();

        /// <summary>
        /// Exposes the underlying context; changes made through it are saved with this unit of
        /// work.
        /// </summary>
        SoltaTra Context { get; }

        /// <summary>
        /// Queues a raw command that runs when the unit of work is saved.
        /// </summary>
        void AddSqlCommand(DbCommand command);

        /// <summary>
        /// Inserts many entity changes at once through the bulk extension rather than one at a
        /// time.
        /// </summary>
        void BulkInsert(IEnumerable<EntityChange> entityChanges);

        void ActivateChangeTracking();
        void DeactivateChangeTracking();
    }
}
