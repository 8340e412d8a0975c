namespace ObroRio.EasyAccess.Common.Services.Security.Data
{
    /// <summary>
    /// Define all BackupRestore actions.
    /// </summary>
    public static class BackupRestoreActions
    {
        /// <summary>
        /// Defines constant for BackupData.
        /// </summary>
        public const int BackupData = ActionsBases.BackupRestoreActionsBase + 1;

        /// <summary>
        /// Defines constant for RestoreData.
        /// </summary>
        public const int RestoreData = ActionsBases.BackupRestoreActionsBase + 2;
    }
}
