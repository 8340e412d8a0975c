/*
 * Exposes the cache and application data directory paths as read-only strings.
 */
namespace ObroRio.OssAccess.Infrastructure.Adapters;

public interface ISystemFilePaths
{
	string CacheDirectory { get; }

	string AppDataDirectory { get; }
}
