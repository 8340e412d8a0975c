/*
 * Inserts a batch of entities; because TEntity is contravariant, an implementation for a base type
 * also serves its derived types.
 */
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks
{
    public interface IBulkInsert<in TEntity>
    {
        void BulkInsert(IEnumerable<TEntity> entities);
    }
}
