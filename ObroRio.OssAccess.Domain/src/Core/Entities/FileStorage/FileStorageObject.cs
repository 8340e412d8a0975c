/*
 * A stored file keyed by a string id. Create uses that id as the Name as well, so both always
 * match.
 */
namespace ObroRio.OssAccess.Domain.Core.Entities.FileStorage;

public class FileStorageObject : IEntity<string>
{
    public string Id { get; private set; } = string.Empty;

    public string Name { get; private set; }

    public string MimeType { get; private set; }

    public byte[] Data { get; private set; } = Array.Empty<byte>();

    public static FileStorageObject Create(string id, byte[] data, string mimeType)
    {
        return new FileStorageObject
        {
            Id = id,
            Name = id,
            Data = data,
            MimeType = mimeType
        };
    }
}
