namespace ObroRio.OssAccess.Domain.Core;

/// <summary>
/// Common base of every repository, so a unit of work can hand out any of them by type.
/// </summary>
public interface IRepositoryBase
{
}
