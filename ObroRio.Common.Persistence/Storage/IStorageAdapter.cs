using System.IO;

namespace ObroRio.Common.Persistence.Storage
{
    /// <summary>
    /// Files and folders of a store, addressed by paths relative to its root.
    /// </summary>
    public interface IStorageAdapter
    {
        bool DirectoryExists(string path);

        /// <summary>
        /// Names (not paths) of the folders that match a pattern such as "Reader/*".
        /// </summary>
        string[] GetDirectoryNames(string searchPattern);

        Stream OpenFile(string path, FileMode mode, FileAccess access);
    }
}
