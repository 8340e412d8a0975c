/*
 * Contract for applying one modification to a single tracked entity entry inside a unit of work.
 * The entity must be a class keyed by an int, and the modification and unit of work types are
 * contravariant.
 */
using System.Data.Entity.Infrastructure;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;

namespace ObroRio.EasyAccess.Data.WriteStore.Appliers
{
    public interface IModificationApplier<TEntity, in TModification, in TUnitOfWork>
        where TEntity : class, IEntity<int>
        where TModification : IEntityModification
        where TUnitOfWork : IUnitOfWork
    {
        void ApplyModification(
            TUnitOfWork unitOfWork,
            DbEntityEntry<TEntity> entity,
            TModification modification);
    }
}
