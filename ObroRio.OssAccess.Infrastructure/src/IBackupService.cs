/*
 * Contract for creating a backup file and restoring from one.
 */
namespace ObroRio.OssAccess.Infrastructure;

public interface IBackupService
{
    Task<FileInfo> CreateBackupAsync();

    Task RestoreBackupAsync(FileInfo backupFile);
}
