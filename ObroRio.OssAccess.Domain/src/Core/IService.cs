/*
 * Declares a generic service contract for keyed entities: update one with optional image data,
 * fetch one by id, or delete by id or in bulk.
 */
namespace ObroRio.OssAccess.Domain.Core;

public interface IService<TEntity, in TKey> where TEntity : IEntity<TKey> where TKey : IEquatable<TKey>
{
    void Update(TEntity entity, string mimeType = default, byte[] imageData = default);

    TEntity Get(int? id, bool simpleDataGrid = true, int eagerDepth = -1);

    void Delete(int? id);

    void Delete(IEnumerable<TEntity> entities);
}
