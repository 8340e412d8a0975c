/*
 * Abstracts existence checks, directory listing by pattern, and opening or creating file streams.
 */
namespace ObroRio.OssAccess.Domain.Devices;

public interface IFileStorage
{
    bool DirectoryExists(string path);
    bool FileExists(string path);
    string[] GetDirectoryNames(string searchPattern);
    Stream OpenFile(string path);
    Stream CreateFile(string path);
}
