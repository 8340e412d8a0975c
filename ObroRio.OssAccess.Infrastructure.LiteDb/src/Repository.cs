/*
 * Generic LiteDB repository over the collection for TEntity in the shared context, mapping each
 * call to one collection operation. Reads pass through IncludeAll, which subclasses override to
 * add reference loading; here it adds none. Entities is fetched on each use, so a reopened
 * database is picked up.
 */
using LiteDB;
using ObroRio.OssAccess.Domain.Core;

namespace ObroRio.OssAccess.Infrastructure.LiteDb
{
    public class Repository<TEntity, TKey> : IRepository<TEntity, TKey>
        where TEntity : IEntity<TKey>
        where TKey : IEquatable<TKey>
    {
        public Repository(ILiteDbContext dbContext)
        {
            DbContext = dbContext;
        }

        protected ILiteDbContext DbContext { get; private set; }

        protected ILiteCollection<TEntity> Entities => DbContext.Coll<TEntity>();

        public virtual TKey Insert(TEntity entity)
        {
            // Upsert returns true only for a new document, so updating an existing entity returns
            // default: 0 for an int key.
            return Entities.Upsert(entity) ? entity.Id : default;
        }

        /// <summary>
        /// For 12000 entities the insert runs in batches of 5000, 5000 and 2000.
        /// </summary>
        public virtual void InsertRange(IEnumerable<TEntity> entities)
        {
            // The last param is batchSize number
            Entities.InsertBulk(entities, 5000);
        }

        public virtual void UpdateRange(IEnumerable<TEntity> entities)
        {
            Entities.Update(entities);
        }

        public virtual TEntity Find(TKey id, bool eagerLoading = true, int eagerDepth = -1)
        {
            // Matches the document key, which LiteDB stores under _id.
            var predicate = Query.EQ("_id", new BsonValue(id));
            if (eagerLoading)
            {
                return IncludeAll(Entities, eagerDepth).FindOne(predicate);
            }

            return Entities.FindOne(predicate);
        }

        public virtual TEntity Find(ISpecification<TEntity> specification,
            bool eagerLoading = true,
            int eagerDepth = -1)
        {
            var predicate = specification.SpecExpression;
            if (eagerLoading)
            {
                // Skip 0 and limit int.MaxValue return every match; FirstOrDefault then yields
                // default, null for class entities, when none match.
                return IncludeAll(Entities, eagerDepth).Find(predicate, 0, int.MaxValue).FirstOrDefault();
            }

            return Entities.Find(predicate, 0, int.MaxValue).FirstOrDefault();
        }

        public virtual IEnumerable<TEntity> FindAll(ISpecification<TEntity> specification, bool eagerLoading = true)
        {
            var predicate = specification.SpecExpression;
            if (eagerLoading)
            {
                // FindAll always passes the default depth -1 to IncludeAll.
                return IncludeAll(Entities).Find(predicate, 0, int.MaxValue).ToList();
            }

            return Entities.Find(predicate, 0, int.MaxValue).ToList();
        }

        public virtual IEnumerable<TEntity> FindAll(bool eagerLoading = true)
        {
            if (eagerLoading)
            {
                return IncludeAll(Entities).FindAll();
            }

            return Entities.FindAll();
        }

        public virtual bool Delete(TKey id)
        {
            return Entities.Delete(new BsonValue(id));
        }

        public virtual bool Delete(TEntity entity)
        {
            return Entities.Delete(new BsonValue(entity.Id));
        }

        public virtual bool Delete(ISpecification<TEntity> specification)
        {
            var predicate = specification.SpecExpression;
            // True when at least one document was removed.
            return Entities.DeleteMany(predicate) > 0;
        }

        public virtual int DeleteRange(IEnumerable<TEntity> entities)
        {
            // Removes all given ids in one query and returns how many were found and deleted.
            var query = Query.In("_id", entities?.Select(entity => new BsonValue(entity.Id)).ToArray());
            return Entities.DeleteMany(query);
        }

        protected virtual ILiteCollection<TEntity> IncludeAll(ILiteCollection<TEntity> entities, int eagerDepth = -1)
        {
            return entities;
        }
    }
}
