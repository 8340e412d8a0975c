/*
 * Repository for sites, mirroring the project repository with SiteId as the filter and one level
 * of referenced components.
 */
using LiteDB;
using ObroRio.OssAccess.Domain.Core.Entities.Sites;

namespace ObroRio.OssAccess.Infrastructure.LiteDb.Repositories
{
    public class SiteRepository : Repository<Site, int>, ISiteRepository
    {
        public SiteRepository(ILiteDbContext dbContext) : base(dbContext)
        {
        }

        public IReadOnlyList<object> GetComponentsLastInit(int id)
        {
            using var reader = DbContext.Execute($"SELECT *.LastInit AS Components FROM Component WHERE SiteId = {id}");

            return reader?["Components"].AsArray.Select(a => a.RawValue).ToList();
        }

        protected override ILiteCollection<Site> IncludeAll(ILiteCollection<Site> entities, int eagerDepth = -1)
        {
            // Any depth other than 0, the default -1 included, loads the site's Components.
            return eagerDepth switch
            {
                0 => entities,
                _ => entities.Include(a => a.Components)
            };
        }
    }
}
