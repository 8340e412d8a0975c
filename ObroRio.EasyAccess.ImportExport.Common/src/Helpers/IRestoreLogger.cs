namespace ObroRio.EasyAccess.ImportExport.Common.Helpers
{
    /// <summary>
    /// Restore log; the same levels as the import log, written to the "restores" logger.
    /// </summary>
    public interface IRestoreLogger : IImportLogger
    {
    }
}
