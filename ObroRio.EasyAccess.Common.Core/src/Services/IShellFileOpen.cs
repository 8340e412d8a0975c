/*
 * Declares a single operation that opens the file at a given path.
 */
namespace ObroRio.EasyAccess.Common.Core.Services
{
    public interface IShellFileOpen
    {
        void SafeOpenFile(string filePath);
    }
}
