/*
 * A site repository that also returns the last-init data of components.
 */
namespace ObroRio.OssAccess.Domain.Core.Entities.Sites;

public interface ISiteRepository : IRepository<Site, int>
{
    IReadOnlyList<object> GetComponentsLastInit(int id);
}
