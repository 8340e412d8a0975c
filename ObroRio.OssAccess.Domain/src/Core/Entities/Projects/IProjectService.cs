/*
 * Project service operations: toggling the active flag, adding a project with an optional image,
 * eager or lazy queries, the component and initialized counts, and a check for equal active
 * projects.
 */
namespace ObroRio.OssAccess.Domain.Core.Entities.Projects;

public interface IProjectService : IService<Project, int>
{
    void SetActive(int? id, bool status = true);

    void Add(Project project, string mimeType = default, byte[] imageData = default);

    IEnumerable<Project> GetAll(bool eagerLoading = true);

    IEnumerable<Project> Find(ISpecification<Project> specification, bool eagerLoading = true);

    (int, int) GetComponentCountAndInitializedCount(int? id);

    bool EqualActiveProjectsExists(Project project);
}
