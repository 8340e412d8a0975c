/*
 * Adds the wrapped entity to IEntityViewModel: Entity reads it and SetEntity replaces it. Entities
 * must have int keys.
 */
using ObroRio.EasyAccess.Data.Model;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    public interface IEntityViewModel<TEntity> : IEntityViewModel where TEntity : class, IEntity<int>
    {
        TEntity Entity { get; }
        void SetEntity(TEntity entity);
    }
}
