/*
 * Remembers, per entity type, which saved entity each source key from an import maps to, so later
 * import steps can resolve references by the key they saw in the source data. Records are stored
 * and looked up under the generic type argument, which must match exactly: a record added as a
 * base type is not found through a derived one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Data.Model;

namespace ObroRio.EasyAccess.ImportExport.Common.Helpers
{
    public class ImportEntityCache
    {
        private readonly LazyCache<Type, Dictionary<int, IEntity<int>>> globalCache = new LazyCache<Type, Dictionary<int, IEntity<int>>>(t => new Dictionary<int, IEntity<int>>()); 

        /// <summary>
        /// Key 0 is ignored and an entity that still has Id 0 is rejected. A key already present
        /// for the type makes Dictionary.Add throw.
        /// </summary>
        public void AddRecord<TEntity>(int originalKey, TEntity currentEntity)
            where TEntity : IEntity<int>
        {
            if (originalKey == 0)
            {
                return;
            }

            if (currentEntity.Id == 0)
            {
                throw new ArgumentException();
            }

            globalCache[typeof(TEntity)].Add(originalKey, currentEntity);
        }

        /// <summary>
        /// Throws ArgumentException naming the type when the key is unknown, instead of returning a
        /// default.
        /// </summary>
        public TEntity GetRecord<TEntity>(int originalKey)
            where TEntity : IEntity<int>
        {
            IEntity<int> entity;
            if (globalCache[typeof(TEntity)].TryGetValue(originalKey, out entity))
            {
                return (TEntity)entity;
            }

            throw new ArgumentException("OriginalKey of " + typeof(TEntity).AssemblyQualifiedName);
        }

        public SortedDictionary<int, TEntity> GetSortedRecords<TEntity>()
            where TEntity : IEntity<int>
        {
            var result = new SortedDictionary<int, TEntity>();
            foreach (var i in globalCache[typeof (TEntity)])
            {
                result.Add(i.Key, (TEntity)i.Value);
            }

            return result;
        }

        public IEnumerable<TEntity> GetRecords<TEntity>()
            where TEntity : IEntity<int>
        {
            return globalCache[typeof(TEntity)].Values.Cast<TEntity>();
        }

        /// <summary>
        /// Removes by source key, not by the entity's own Id; an unknown key throws.
        /// </summary>
        public void DiscardRecord<TEntity>(int recordId)
            where TEntity : IEntity<int>
        {
            if (!globalCache[typeof(TEntity)].Remove(recordId))
            {
                throw new InvalidOperationException("Unknown entity.");
            }
        }
    }
}
