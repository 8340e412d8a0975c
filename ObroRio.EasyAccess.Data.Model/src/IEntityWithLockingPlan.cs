using System;
using ObroRio.EasyAccess.Data.Model.LockingPlans;

namespace ObroRio.EasyAccess.Data.Model
{
    /// <summary>
    /// This interface declares that an Entity is within a locking plan
    /// </summary>
    public interface IEntityWithLockingPlan<TKey> : IEntity<TKey> where TKey : IEquatable<TKey>
    {
        /// <summary>
        /// Mapping to the locking plan object that contains this object
        /// </summary>
        Lockingplan Lockingplan { get; set; }
        /// <summary>
        /// Mapping to the locking plan id
        /// </summary>
        TKey LockingplanId { get; set; }
    }
}
