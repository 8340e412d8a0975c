using System.IO;
using System.Threading.Tasks;

namespace ObroRio.Common.Persistence
{
    /// <summary>
    /// Keeps each value as an XML file under one root folder; the attachments of a value are the
    /// files in the folder of that file.
    /// </summary>
    public class FilePersistenceService : IPersistenceService
    {
        private readonly string _rootPath;

        public FilePersistenceService(string rootPath)
        {
            _rootPath = rootPath;
        }

        public Task<IPersistence<T>> GetPersistenceAsync<T>(string relativePath) where T : class, new()
        {
            return Task.FromResult<IPersistence<T>>(new FilePersistence<T>(Path.Combine(_rootPath, relativePath)));
        }
    }
}
