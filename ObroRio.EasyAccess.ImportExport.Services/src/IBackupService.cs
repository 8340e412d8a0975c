namespace ObroRio.EasyAccess.ImportExport.Services
{
    using ObroRio.EasyAccess.Common.Core.Notifications;
    using ObroRio.EasyAccess.ImportExport.Services.Backup;

    /// <summary>
    /// Service for backing up full database.
    /// </summary>
    public interface IBackupService
    {
        /// <summary>
        /// Gets service message.
        /// </summary>
        IMessageBuilder Message { get; }

        /// <summary>
        /// Backup everything to <paramref name="fileName"/> full name.
        /// </summary>
        /// <param name="fileName">Path and filename.</param>
        /// <param name="progressIndicator">Progress indicator.</param>
        void BackupToFile(string fileName, IProgressIndicator progressIndicator);

        /// <summary>
        /// Remove illegal characters from lockingplan name.
        /// </summary>
        /// <param name="str">Full string name.</param>
        /// <param name="isPathString">True if String name else False for File name.</param>
        /// <returns>ClearName.</returns>
        string RemoveSpecialCharacters(string str, bool isPathString);
    }
}
