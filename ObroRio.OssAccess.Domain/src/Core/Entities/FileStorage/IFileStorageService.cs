/*
 * Fetches and deletes stored files by their string id.
 */
namespace ObroRio.OssAccess.Domain.Core.Entities.FileStorage;

public interface IFileStorageService
{
    FileStorageObject Get(string id);
    void Delete(string id);
}
