/*
 * The base of every entity: an equatable key named Id.
 */
namespace ObroRio.OssAccess.Domain.Core;

public interface IEntity<TKey> where TKey : IEquatable<TKey>
{
    TKey Id { get; }
}
