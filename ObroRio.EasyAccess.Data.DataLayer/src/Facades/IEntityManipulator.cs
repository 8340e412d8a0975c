using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.People;
using ObroRio.EasyAccess.Data.Model.People;

namespace ObroRio.EasyAccess.Data.DataLayer.Facades
{
    /// <summary>
    /// Defines methods that can be used to manipulate data of an entity A or defined by the inherited interface.
    /// </summary>
    /// <typeparam name="TEntity">The type of the entity.</typeparam>
    /// <typeparam name="TKey">The type of the entity key.</typeparam>
    /// <remarks>This interface should be inherited by facade interfaces, only.</remarks>
    public interface IEntityManipulator<TEntity, TKey> : IEntityValidator<TEntity, TKey>
        where TEntity : class, ObroRio.EasyAccess.Data.Model.IEntity<TKey>
        where TKey : System.IEquatable<TKey>
    {
        /// <summary>
        /// Creates a new <see cref="IEntity"/> of type <see cref="TEntity"/>.
        /// </summary>
        TEntity CreateNew();

        /// <summary>
        /// Updates the provided entity if its id is not 0, otherwise inserts it.
        /// </summary>
        /// <param name="entity">The entity to be updated or inserted.</param>
        void InsertOrUpdate(TEntity entity);
        
        /// <summary>
        /// Reverts the changes of the entity considering the current ChangeTracker state.
        /// </summary>
        /// <param name="untypedEntity">The entity whose changes were done but should be reverted.</param>
        void RevertChanges(object untypedEntity);
    }
}
