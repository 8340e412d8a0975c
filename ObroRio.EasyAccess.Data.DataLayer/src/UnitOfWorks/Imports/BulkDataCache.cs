namespace ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Holds pending bulk-insert rows per entity type until save. Each type must be registered once
    /// before rows are added or read.
    /// </summary>
    internal class BulkDataCache
    {
        private readonly IDictionary<Type, object> bulkData = new Dictionary<Type, object>();

        /// <summary>
        /// Adds the range.
        /// </summary>
        /// <typeparam name="TEntity">The type of the entity.</typeparam>
        /// <param name="entities">The entities.</param>
        /// <exception cref="System.Exception">Not registered entity type</exception>
        public void AddRange<TEntity>(IEnumerable<TEntity> entities)
        {            
            var entityType = typeof(TEntity);
            // The dictionary indexer throws KeyNotFoundException for a type that was never
            // registered, so the "Not registered" exception is raised only when the stored holder
            // is not a BulkDataHolder of this exact type.
            var dataHolder = bulkData[entityType] as BulkDataHolder<TEntity>;
            
            if (dataHolder == null)
            {
                throw new Exception("Not registered entity type");
            }

            dataHolder.Data.AddRange(entities);
        }

        /// <summary>
        /// Registers this instance.
        /// </summary>
        /// <typeparam name="TEntity">The type of the entity.</typeparam>
        public void Register<TEntity>()
        {
            var dataHolder = new BulkDataHolder<TEntity>();
            // Dictionary.Add throws if the same type is registered twice.
            bulkData.Add(typeof(TEntity), dataHolder);
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <typeparam name="TEntity">The type of the entity.</typeparam>
        /// <returns></returns>
        /// <exception cref="System.Exception">Not registered entity type</exception>
        public TEntity[] GetData<TEntity>()
        {
            var entityType = typeof(TEntity);
            // Same lookup rule as AddRange: an unregistered type fails at the indexer.
            var dataHolder = bulkData[entityType] as BulkDataHolder<TEntity>;

            if (dataHolder == null)
            {
                throw new Exception("Not registered entity type");
            }

            // Returns a copy, so later AddRange calls do not change an array already handed out.
            // The cached rows are never cleared here.
            return dataHolder.Data.ToArray();
        }

        /// <summary>
        /// Drops the rows held for the type, once they are written.
        /// </summary>
        public void Clear<TEntity>()
        {
            ((BulkDataHolder<TEntity>)bulkData[typeof(TEntity)]).Data.Clear();
        }

        private class BulkDataHolder<TEntity>
        {
            public List<TEntity> Data { get; private set; }

            public BulkDataHolder()
            {
                Data = new List<TEntity>();
            }
        }
    }
}
