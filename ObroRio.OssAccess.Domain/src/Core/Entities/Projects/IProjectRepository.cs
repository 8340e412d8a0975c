/*
 * A project repository that also returns the last-init data of components.
 */
namespace ObroRio.OssAccess.Domain.Core.Entities.Projects;

public interface IProjectRepository :
    IRepository<Project, int>
{
    IReadOnlyList<object> GetComponentsLastInit(int id);
}
