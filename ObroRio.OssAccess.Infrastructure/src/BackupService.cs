/*
 * Packs the database file, found under the DatabaseLocation setting, into a one-entry zip named
 * Backup.zip in a TemporaryFiles folder under the cache directory, and restores it by reading that
 * entry back to the same database path. Both directions go through ZipService, and the path is
 * built from settings on each call.
 */
using ObroRio.Common.Persistence.Storage;
using ObroRio.OssAccess.Domain.Core.Entities.Settings;
using ObroRio.OssAccess.Infrastructure.Adapters;
using System;
using System.IO;
using System.Threading.Tasks;

namespace ObroRio.OssAccess.Infrastructure
{
    public class BackupService : IBackupService
    {
        private const string DataBaseName = "database.db";

        private readonly ISettingsService settingService;
        private readonly ISystemFilePaths systemFilePaths;

        /// <summary>
        /// The temporary folder is created here so that CreateBackupAsync can open Backup.zip
        /// inside it.
        /// </summary>
        public BackupService(ISettingsService settingService, ISystemFilePaths systemFilePaths)
        {
            this.settingService = settingService;
            this.systemFilePaths = systemFilePaths;

            if (!Directory.Exists(TempDirectoryPath))
            {
                Directory.CreateDirectory(TempDirectoryPath);
            }
        }

        private string DataBasePath => $"{settingService.Get().DatabaseLocation}{Path.DirectorySeparatorChar}{DataBaseName}";

        private string TempDirectoryPath => $"{systemFilePaths.CacheDirectory}{Path.DirectorySeparatorChar}TemporaryFiles";
        private string BackupFilePath => $"{TempDirectoryPath}{Path.DirectorySeparatorChar}Backup.zip";

        public async Task<FileInfo> CreateBackupAsync()
        {
            var backupFile = new FileInfo(BackupFilePath);

            // OpenWrite does not truncate an existing file, so without this delete a shorter new
            // archive would leave stale bytes from the previous one at its end.
            if (backupFile.Exists)
            {
                backupFile.Delete();
            }

            using (var backupFileSteam = backupFile.OpenWrite())
            using (var zipFile = new ZipService(backupFileSteam, true))
            {
                using (var sourceFileStream = File.OpenRead(DataBasePath))
                {
                    await zipFile.AddEntryAsync(sourceFileStream, DataBaseName);
                }

                // The archive and file streams are disposed before the caller receives the
                // FileInfo.
                return backupFile;
            }
        }

        /// <summary>
        /// The database path and the entry name are passed to ZipService.ReadEntryAsync.
        /// </summary>
        public async Task RestoreBackupAsync(FileInfo backupFile)
        {
            using (var zipFile = new ZipService(backupFile.OpenRead(), true))
            {
                await zipFile.ReadEntryAsync(DataBasePath, DataBaseName);
            }
        }
    }
}
