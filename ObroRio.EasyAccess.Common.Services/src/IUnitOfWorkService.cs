namespace ObroRio.EasyAccess.Common.Services
{
    using System;
    using System.Data.Entity;
    using System.Linq.Expressions;

    using ObroRio.EasyAccess.Data.DataLayer.Repositories;
    using ObroRio.EasyAccess.Data.Model;

    /// <summary>
    /// Wraps the unit of work that tracks entity changes. While tracking is deactivated, NoTracking
    /// is true and changes to loaded entities are not seen by IsDirty or SaveChanges, so
    /// re-activate tracking before editing entities that must be saved. SetEntityState expects an
    /// entity already attached to the current context, for example one loaded through the
    /// repository. SetEntityTimestampModified marks only the entity as modified and leaves its
    /// property states untouched, while SetEntityPropertyModified marks a single property.
    /// EnsureNoPendingChanges is meant to be called where leftover edits would otherwise be saved
    /// together with later work.
    /// </summary>
    public interface IUnitOfWorkService
    {
        /// <summary>
        /// Gets a value indicating whether change tracking is disabled.
        /// </summary>
        bool NoTracking { get; }

        /// <summary>
        /// Gets a value indicating whether there are pending changes.
        /// </summary>
        bool IsDirty { get; }

        /// <summary>
        /// Gets the unit of work for direct use.
        /// </summary>
        IUnitOfWork UnitOfWork { get; }

        /// <summary>
        /// Saves all pending changes.
        /// </summary>
        /// <returns>
        /// The number of objects written to the underlying database.
        /// </returns>
        int SaveChanges();

        /// <summary>
        /// Saves all pending changes.
        /// </summary>
        /// <param name="logAction">The log action to use for logging changes.</param>
        /// <returns>
        /// The number of objects written to the underlying database.
        /// </returns>
        int SaveChanges(Action<string> logAction);

        /// <summary>
        /// Sets the state of a given entity.
        /// </summary>
        /// <param name="entity">The entity instance.</param>
        /// <param name="state">The desired state for the entity.</param>
        /// <remarks>
        /// Callers should make sure to pass in an entity instance that is known to belong to the current context,
        /// which can be accomplished for instance by loading the entity through the repository.
        /// </remarks>
        void SetEntityState(object entity, EntityState state);

        /// <summary>
        /// Sets the IsModified flag of an entity to true. Does not touch any of its properties.
        /// </summary>
        /// <typeparam name="TModel">The type of entity.</typeparam>
        /// <param name="entity">The entity.</param>
        void SetEntityTimestampModified<TModel>(TModel entity) where TModel : EntityBase;

        /// <summary>
        /// Sets the state of given property of entity to EntityState.Modified state.
        /// </summary>
        /// <param name="entity">Entity of any type.</param>
        /// <param name="propertyExpression">Entity property expression.</param>
        /// <typeparam name="TModel">The type of entity.</typeparam>
        /// <typeparam name="TProperty">The property type.</typeparam>
        void SetEntityPropertyModified<TModel, TProperty>(TModel entity, Expression<Func<TModel, TProperty>> propertyExpression) where TModel : class,  IEntity<int>;

        /// <summary>
        /// Ensures there are no pending entity changes.
        /// </summary>
        void EnsureNoPendingChanges();

        /// <summary>
        /// Activates change tracking.
        /// </summary>
        void ActivateChangeTracking();

        /// <summary>
        /// Deactivates change tracking.
        /// </summary>
        void DeactivateChangeTracking();
    }
}
