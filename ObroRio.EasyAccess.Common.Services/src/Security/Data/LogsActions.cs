namespace ObroRio.EasyAccess.Common.Services.Security.Data
{
    /// <summary>
    /// Define all Logs actions.
    /// </summary>
    public static class LogsActions
    {
        /// <summary>
        /// Code 4001.
        /// </summary>
        public const int OpenLogsGroup = ActionsBases.LogsActionsBase + 1;
    }
}
