namespace ObroRio.EasyAccess.ImportExport.Services
{
    using System.Collections.Generic;

    /// <summary>
    /// Service for restoring full database.
    /// </summary>
    public interface IRestoreService
    {
        /// <summary>
        /// Gets service message.
        /// </summary>
        ObroRio.EasyAccess.Common.Core.Notifications.IMessageBuilder Message { get; }

        /// <summary>
        /// Restores everything from <paramref name="fileName"/> full name.
        /// </summary>
        /// <param name="fileName">Path and filename.</param>
        /// <param name="progressIndicator">Progress indicator.</param>
        /// <returns>Imported locking plans ids.</returns>
        IList<int> RestoreFromBackup(
            string fileName,
            ObroRio.EasyAccess.Common.Core.Notifications.IProgressIndicator progressIndicator);

        /// <summary>
        /// Restore database from local file. Restoring server is sea database server.
        /// </summary>
        /// <param name="fullSqlBackupFilePath">Local file path.</param>
        /// <param name="progressIndicator">Progress indicator.</param>
        /// <returns>Imported lockingplan ids.</returns>
        IList<int> RestoreSqlDatabase(
            string fullSqlBackupFilePath,
            ObroRio.EasyAccess.Common.Core.Notifications.IProgressIndicator progressIndicator);
    }
}
