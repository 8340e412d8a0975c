using System.IO;
using System.Linq;

namespace ObroRio.Common.Persistence.Storage
{
    /// <summary>
    /// The store as a folder on disk; give it the root of the persistence service to read what that
    /// one keeps.
    /// </summary>
    public class FileStorageAdapter : IStorageAdapter
    {
        private readonly string _rootPath;

        public FileStorageAdapter(string rootPath)
        {
            _rootPath = rootPath;
        }

        public bool DirectoryExists(string path)
        {
            return Directory.Exists(Path.Combine(_rootPath, path));
        }

        public string[] GetDirectoryNames(string searchPattern)
        {
            var directory = Path.Combine(_rootPath, Path.GetDirectoryName(searchPattern) ?? string.Empty);
            if (!Directory.Exists(directory))
            {
                return new string[0];
            }

            return Directory.GetDirectories(directory, Path.GetFileName(searchPattern))
                            .Select(Path.GetFileName)
                            .ToArray();
        }

        public Stream OpenFile(string path, FileMode mode, FileAccess access)
        {
            return new FileStream(Path.Combine(_rootPath, path), mode, access);
        }
    }
}
