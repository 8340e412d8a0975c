/*
 * Stores and reads whole files as byte arrays in the LiteDB file storage supplied by the shared
 * context, keyed by string id. Every read goes through CreateStorageObject, which loads the full
 * content into memory and returns null for a missing file.
 */
using LiteDB;
using ObroRio.OssAccess.Domain.Core.Entities.FileStorage;
using ObroRio.OssAccess.Domain.Core;

namespace ObroRio.OssAccess.Infrastructure.LiteDb
{
    public class FileRepository : IFileRepository
    {
        public FileRepository(ILiteDbContext dbContext)
        {
            DbContext = dbContext;
        }

        protected ILiteDbContext DbContext { get; private set; }

        protected virtual ILiteStorage<string> Storage => DbContext.Storage<string>();

        public void Upload(FileStorageObject entity)
        {
            // The entity's bytes are wrapped in a stream because the storage upload takes a
            // stream; Name becomes the stored filename.
            using var stream = new MemoryStream(entity.Data);
            Storage.Upload(entity.Id, entity.Name, stream);
        }

        public FileStorageObject Find(string id)
        {
            var fileInfo = Storage.FindById(id);
            return CreateStorageObject(fileInfo);
        }

        public IEnumerable<FileStorageObject> FindAll(string id)
        {
            // Matches by substring, not equality: id "42" returns files whose ids are "42" or
            // "a-42-b".
            var files = Storage.Find(a => a.Id.Contains(id)).ToList();
            return files.Select(CreateStorageObject);
        }

        public bool Delete(string id) => Storage.Delete(id);

        private FileStorageObject CreateStorageObject(LiteFileInfo<string> fileInfo)
        {
            if (fileInfo is null)
            {
                return null;
            }

            var data = new byte[fileInfo.Length];
            using var stream = fileInfo.OpenRead();
            stream.Read(data);
            return FileStorageObject.Create(fileInfo.Id, data, fileInfo.MimeType);
        }
    }
}
