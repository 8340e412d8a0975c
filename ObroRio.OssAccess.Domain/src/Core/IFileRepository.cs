/*
 * File storage repository: uploads files, finds one or several by id, and deletes by id, reporting
 * success as a bool.
 */
namespace ObroRio.OssAccess.Domain.Core;

using ObroRio.OssAccess.Domain.Core.Entities.FileStorage;

public interface IFileRepository : IRepositoryBase
{
    void Upload(FileStorageObject entity);
    FileStorageObject Find(string id);
    IEnumerable<FileStorageObject> FindAll(string id);
    bool Delete(string id);
}
