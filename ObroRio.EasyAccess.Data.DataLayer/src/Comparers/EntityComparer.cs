/*
 * Two entities count as equal when their Id values are equal, and the hash uses only the Id, so
 * hash sets and Distinct merge records that share a key even if their other fields differ.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.Model;

namespace ObroRio.EasyAccess.Data.DataLayer.Comparers
{
    public class EntityComparer<TEntity, TKey> : IEqualityComparer<TEntity>
        where TEntity : IEntity<TKey>
        where TKey: System.IEquatable<TKey>
    {
        #region IEqualityComparer

        public bool Equals(TEntity x, TEntity y)
        {
            return x.Id.Equals(y.Id);
        }

        public int GetHashCode(TEntity obj)
        {
            return obj.Id.GetHashCode();
        }

        #endregion
    }
}
