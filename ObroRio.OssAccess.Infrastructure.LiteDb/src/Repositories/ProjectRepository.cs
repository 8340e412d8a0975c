/*
 * Repository for projects that reads per-project component data with a raw query and sets how deep
 * project loading follows references.
 */
using LiteDB;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;

namespace ObroRio.OssAccess.Infrastructure.LiteDb.Repositories
{
    public class ProjectRepository : Repository<Project, int>, IProjectRepository
    {
        public ProjectRepository(ILiteDbContext dbContext) : base(dbContext)
        {
            Entities.Include(a => a.Sites);
        }

        public IReadOnlyList<object> GetComponentsLastInit(int id)
        {
            // The query collects LastInit of every component with this ProjectId into one array
            // named Components.
            using var reader = DbContext.Execute($"SELECT *.LastInit AS Components FROM Component WHERE ProjectId = {id}");

            return reader?["Components"].AsArray.Select(a => a.RawValue).ToList();
        }

        protected override ILiteCollection<Project> IncludeAll(ILiteCollection<Project> entities, int eagerDepth = -1)
        {
            // Depth 0 loads no references, 1 loads Sites, and any other value, including the
            // default -1, loads Sites and each site's Components.
            return eagerDepth switch
            {
                0 => entities,
                1 => entities.Include(a => a.Sites),
                _ => entities.Include(a => a.Sites).Include("$.Sites[*].Components")
            };
        }
    }
}
