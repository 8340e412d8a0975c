namespace ObroRio.EasyAccess.Common.Services
{
    /// <summary>
    ///  Provides operation to delete old logs.
    /// </summary>
    public interface ILogCleanUpManager
    {
        /// <summary>
        ///  Deletes all expired logs.
        /// </summary>
        void CleanUpLogs();
    }
}
