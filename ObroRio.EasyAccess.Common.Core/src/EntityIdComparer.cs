namespace ObroRio.EasyAccess.Common.Core
{
    using System.Collections.Generic;
    using ObroRio.EasyAccess.Data.Model;

    /// <summary>
    /// Entities are equal when their Ids are, whatever else differs.
    /// </summary>
    public class EntityIdComparer<T> : IEqualityComparer<T> where T : IEntity<int>
    {
        public bool Equals(T x, T y)
        {
            if (x == null || y == null)
            {
                return x == null && y == null;
            }

            return x.Id == y.Id;
        }

        public int GetHashCode(T obj)
        {
            return obj == null ? 0 : obj.Id.GetHashCode();
        }
    }
}
