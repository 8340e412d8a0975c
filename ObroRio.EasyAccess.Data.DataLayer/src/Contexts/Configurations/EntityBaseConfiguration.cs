/*
 * Base configuration for EntityBase-derived types that marks Timestamp as a database row version,
 * so EF Core checks it for concurrency on update.
 */
using System.Data.Entity.ModelConfiguration;
using ObroRio.EasyAccess.Data.Model;

namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Configurations
{
    public class EntityBaseConfiguration<TEntity> : EntityTypeConfiguration<TEntity> where TEntity : EntityBase
    {
        public EntityBaseConfiguration()
        {
            Property(e => e.Timestamp).IsRowVersion();
        }
    }
}
