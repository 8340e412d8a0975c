// Stand-in for Z.EntityFramework.Extensions: the bulk calls EasyAccess makes on a DbContext. They
// hand on to plain EF6 calls (AddRange/RemoveRange and SaveChanges), batch by batch as the options
// from BulkOperationManager.BulkOperationBuilder say.
using System.Collections.Generic;
using System.Linq;
using Z.EntityFramework.Extensions;

namespace System.Data.Entity
{
    public static class DbContextExtensions
    {
        /// <summary>
        /// Inserts the entities at once, in batches of the operation's BatchSize.
        /// </summary>
        public static void BulkInsert<T>(this DbContext context, IEnumerable<T> entities) where T : class
        {
            RunInBatches(context, entities, batch => context.Set<T>().AddRange(batch));
        }

        /// <summary>
        /// Deletes the entities at once, in batches of the operation's BatchSize; entities the context
        /// does not track are attached first.
        /// </summary>
        public static void BulkDelete<T>(this DbContext context, IEnumerable<T> entities) where T : class
        {
            RunInBatches(context, entities, batch =>
            {
                var set = context.Set<T>();
                foreach (var entity in batch.Where(e => context.Entry(e).State == EntityState.Detached))
                {
                    set.Attach(entity);
                }

                set.RemoveRange(batch);
            });
        }

        /// <summary>
        /// Saves every change the context tracks.
        /// </summary>
        public static void BulkSaveChanges(this DbContext context)
        {
            var operation = BulkOperationManager.CreateOperation();
            WithTimeout(context, operation.BatchTimeout, () => context.SaveChanges());
        }

        private static void RunInBatches<T>(DbContext context, IEnumerable<T> entities, Action<List<T>> stage)
        {
            var operation = BulkOperationManager.CreateOperation();
            var all = entities.ToList();
            var batchSize = operation.BatchSize > 0 ? operation.BatchSize : Math.Max(all.Count, 1);

            WithTimeout(context, operation.BatchTimeout, () =>
            {
                for (var i = 0; i < all.Count; i += batchSize)
                {
                    stage(all.Skip(i).Take(batchSize).ToList());
                    context.SaveChanges();
                }
            });
        }

        private static void WithTimeout(DbContext context, int batchTimeout, Action action)
        {
            var previous = context.Database.CommandTimeout;
            if (batchTimeout > 0)
            {
                context.Database.CommandTimeout = batchTimeout;
            }

            try
            {
                action();
            }
            finally
            {
                context.Database.CommandTimeout = previous;
            }
        }
    }
}
