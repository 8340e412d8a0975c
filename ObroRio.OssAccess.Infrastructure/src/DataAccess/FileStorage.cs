/*
 * Maps file and directory operations onto the isolated store for the current user and application.
 * The store is opened once in the constructor and used by every method, so all paths are relative
 * to it.
 */
using System.IO.IsolatedStorage;

using ObroRio.OssAccess.Domain.Devices;

namespace ObroRio.OssAccess.Infrastructure.DataAccess;

public class FileStorage : IFileStorage
{
	private readonly IsolatedStorageFile isolatedStorageFile;

	public FileStorage()
	{
		isolatedStorageFile = IsolatedStorageFile.GetUserStoreForApplication();
	}

	public bool DirectoryExists(string path)
	{
		return isolatedStorageFile.DirectoryExists(path);
	}

	public bool FileExists(string path)
	{
		return isolatedStorageFile.FileExists(path);
	}

	public string[] GetDirectoryNames(string searchPattern)
	{
		return isolatedStorageFile.GetDirectoryNames(searchPattern);
	}

	public Stream OpenFile(string path)
	{
		// FileMode.Open throws if the file does not exist.
		return isolatedStorageFile.OpenFile(path, FileMode.Open);
	}

	public Stream CreateFile(string path)
	{
		// For "logs/a.txt" the parent "logs" is created first. A bare file name yields an empty
		// directory, so no directory is created.
		string dir = Path.GetDirectoryName(path);

		if (!string.IsNullOrEmpty(dir) && !isolatedStorageFile.DirectoryExists(dir))
		{
			isolatedStorageFile.CreateDirectory(dir);
		}

		return isolatedStorageFile.CreateFile(path);
	}
}
