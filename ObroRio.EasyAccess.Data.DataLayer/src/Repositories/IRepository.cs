using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories
{
    /// <summary>
    /// Provides basic life cycle methods to operate on the model classes wich uses identity as primary key.
    /// </summary>
    /// <typeparam name="T">Type of application model class.</typeparam>
    public interface IRepository<T, TKey> where T : class, IEntity<TKey> where TKey : IEquatable<TKey>
    {
        /// <summary>
        /// Finds an entity with the given key.
        /// </summary>
        /// <param name="id">The primary key of the entity.</param>
        /// <returns>The entity found, or null.</returns>
        T Find(TKey id);

        /// <summary>
        /// Inserts the given entitity as well as all dependent entities. That means that they will be saved when 
        /// Unit of Work is saved.
        /// This method also sets the cration user to current user and the creation data to now.
        /// </summary>
        /// <param name="entity">The entity to insert.</param>
        void InsertGraph(T entity);

        /// <summary>
        /// Marks the entity for insert or update depending wether it must be inerted or was inserted before.
        /// </summary>
        void InsertOrUpdate(T entity);

        /// <summary>
        /// Checks the entity if it can be deleted.
        /// </summary>
        ValidationResult<T> CanDelete(T entity);

        /// <summary>
        /// Deletes an entity by its primary key.
        /// </summary>
        /// <param name="id">The primary key of the entity to delete.</param>
        void Delete(TKey id);

        /// <summary>
        /// Checks the entity if it is valid according to the entities validation rules as define in model class.
        /// </summary>
        /// <param name="entity">The entity to check.</param>
        bool IsValid(T entity);

        /// <summary>
        /// Validates a single property of the given entity.
        /// </summary>
        /// <param name="entity">The entity whose properties must be checked.</param>
        ValidationResult<T> ValidateProperty(T entity, Expression<Func<T, object>> propertyDescriptor);

        /// <summary>
        /// Validates the given entity.
        /// </summary>
        ValidationResult<T> Validate(T entity);

        /// <summary>
        /// Returns the original entity as it was loaded from database. If the entity was modified
        /// this method allows for access to the old data (for example for determining changes).
        /// </summary>
        /// <param name="entity">The entity whose original data should be loaded.</param>
        /// <returns>The original entity.</returns>
        T GetOriginalEntity(T entity);

        /// <summary>
        /// Reverts changes to original entity.
        /// Use this method if you want to undo changes to an entity which was loaded with tracking.
        /// Warning: This method is not working for detached entities!
        /// </summary>
        /// <param name="entity">The entity whose changes should be reverted.</param>
        void RevertChanges(T entity);

        /// <summary>
        /// Reverts the changes to original entity, even if entity 
        /// does not implement <see cref="IRepository"/> interface.
        /// This means that this method is still able to revert changes to detached entity.
        /// </summary>
        /// <param name="untypedEntity">Untyped version of the actual entity.</param>
        void RevertChanges(object untypedEntity);

        /// <summary>
        /// Builds a new instance of T; whether it is also added to the context is not fixed by this
        /// contract.
        /// </summary>
        T CreateNew();

        /// <summary>
        /// Builds an instance of the derived type, returned as T, so callers can create concrete
        /// subclasses through a base repository.
        /// </summary>
        T CreateNew<TDerivedEntity>() where TDerivedEntity : class, T;

        /// <summary>
        /// Loads a single navigation property of an entity on demand; the property expression must
        /// select a reference-type member of T.
        /// </summary>
        void LoadReference<TProperty>(T entity, Expression<Func<T, TProperty>> property)
            where TProperty : class;

        /// <summary>
        /// Loads a collection navigation property on demand; the expression must select an
        /// ICollection of TProperty.
        /// </summary>
        void LoadCollection<TProperty>(T entity, Expression<Func<T, ICollection<TProperty>>> property)
            where TProperty : class;

        /// <summary>
        /// Returns only the keys, letting callers list entities without materialising them.
        /// </summary>
        IList<TKey> GetAllIds();

        /// <summary>
        /// Refreshes the entity from the database and overwrites its in-memory values.
        /// </summary>
        void Reload(T entity);

        /// <summary>
        /// Paired with DeactivateChangeTracking; callers that switch tracking off must switch it
        /// back on.
        /// </summary>
        void ActivateChangeTracking();

        void DeactivateChangeTracking();
    }
}
