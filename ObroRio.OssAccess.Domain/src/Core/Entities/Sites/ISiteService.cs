/*
 * Site service operations: adding sites with optional image data, removing a door group from a
 * site, eager or lazy queries, and component and initialized counts.
 */
namespace ObroRio.OssAccess.Domain.Core.Entities.Sites;

public interface ISiteService : IService<Site, int>
{
    void Add(int? projectId, Site site, string mimeType = default, byte[] imageData = default);

    void Add(int? projectId, IReadOnlyCollection<Site> sites);

    Site DeleteDoorGroup(int siteId, int doorGroupId);

    IEnumerable<Site> Find(ISpecification<Site> specification, bool eagerLoading = true);

    (int, int) GetComponentCountAndInitializedCount(int? id);
}
