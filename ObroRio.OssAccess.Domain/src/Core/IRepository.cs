namespace ObroRio.OssAccess.Domain.Core;

public interface IRepository<TEntity, TKey> : IRepositoryBase
    where TEntity : IEntity<TKey> where TKey : IEquatable<TKey>
{
    /// <summary>Inserts the specified entity.</summary>
    /// <param name="entity">The entity.</param>
    /// <returns>The id of this entity.</returns>
    TKey Insert(TEntity entity);

    /// <summary>
    /// Inserts the range of specified entities.
    /// It is faster than a sequence of single inserts.
    /// </summary>
    /// <param name="entities">The entities.</param>
    void InsertRange(IEnumerable<TEntity> entities);

    /// <summary>
    /// Updates the range of specified entities.
    /// It is faster than a sequence of single updates.
    /// </summary>
    /// <param name="entities">The entities.</param>
    void UpdateRange(IEnumerable<TEntity> entities);

    /// <summary>
    /// Find one entity via key from the persistent storage.
    /// </summary>
    /// <param name="id">The identification string.</param>
    /// <param name="eagerLoading">Load related entities, if wanted.</param>
    /// <param name="eagerDepth">Sets the number of eager-loading sub entities. (Negative for all possible)</param>
    /// <returns>A entity with the specified id.</returns>
    TEntity Find(TKey id, bool eagerLoading = true, int eagerDepth = -1);

    /// <summary>
    /// Find the first entity satisfying the specification from the persistent storage.
    /// </summary>
    /// <param name="specification">The specification.</param>
    /// <param name="eagerLoading">Load related entities, if wanted.</param>
    /// <param name="eagerDepth">Sets the number of eager-loading sub entities. (Negative for all possible)</param>
    /// <returns>The first entity satisfying the specification.</returns>
    TEntity Find(ISpecification<TEntity> specification, bool eagerLoading = true, int eagerDepth = -1);

    /// <summary>
    /// Find all entities satisfying the specification from the persistent storage.
    /// </summary>
    /// <param name="specification">The specification.</param>
    /// <param name="eagerLoading">Load related entities, if wanted.</param>
    /// <returns>The entities satisfying the specification.</returns>
    IEnumerable<TEntity> FindAll(ISpecification<TEntity> specification, bool eagerLoading = true);

    /// <summary>
    /// Find all entities from the persistent storage.
    /// </summary>
    /// <param name="eagerLoading">Load related entities, if wanted.</param>
    /// <returns>The found entities.</returns>
    IEnumerable<TEntity> FindAll(bool eagerLoading = true);

    /// <summary>
    /// Deletes the entity with the specified id.
    /// </summary>
    /// <param name="id">The identity of the entity.</param>
    /// <returns>True, if any entities have been deleted.</returns>
    /// <exception cref="System.ArgumentNullException">The Exception for a missing id value</exception>
    bool Delete(TKey id);

    /// <summary>
    /// Deletes the specified entity.
    /// </summary>
    /// <param name="entity">The identity of the entity.</param>
    /// <returns>True, if any entities have been deleted.</returns>
    /// <exception cref="System.ArgumentNullException">The Exception for a missing id value</exception>
    bool Delete(TEntity entity);

    /// <summary>
    /// Deletes all elements that satisfy the specification.
    /// </summary>
    /// <param name="specification">The specification to satisfy.</param>
    /// <returns>True, if any entities have been deleted.</returns>
    bool Delete(ISpecification<TEntity> specification);

    /// <summary>
    /// Deletes all specified entities.
    /// It is faster than a sequence of single deletions.
    /// </summary>
    /// <param name="entities">The entities.</param>
    /// <returns>The count of the removed lines or -1 if not defined</returns>
    /// <exception cref="System.ArgumentNullException">The Exception for a missing parameter</exception>
    int DeleteRange(IEnumerable<TEntity> entities);
}
