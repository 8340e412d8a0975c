namespace ObroRio.EasyAccess.ImportExport.Common.Helpers
{
    /// <summary>
    /// Backup log; the same levels as the export log, written to the "backups" logger.
    /// </summary>
    public interface IBackupLogger : IExportLogger
    {
    }
}
