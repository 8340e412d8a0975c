/*
 * An entity that also carries the key of its owning project.
 */
namespace ObroRio.OssAccess.Domain.Core.Entities.Projects;

public interface IProjectDependedEntity<TKey> : IEntity<TKey> where TKey : IEquatable<TKey>
{
    TKey ProjectId { get; }
}
