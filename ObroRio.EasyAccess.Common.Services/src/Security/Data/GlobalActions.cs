namespace ObroRio.EasyAccess.Common.Services.Security.Data
{
    /// <summary>
    /// Global permission codes 8001 to 8009, built on GlobalActionsBase. The file name refers to
    /// locking plan administration, but the codes do not use LockingPlanActionsBase (15000). Codes
    /// are stored and checked as ints, so append new ones with a fresh offset and never renumber
    /// existing ones.
    /// </summary>
    public static class GlobalActions
    {
        #region Menu & Commands Tabs

        /// <summary>
        /// Locking plan tab action constant.
        /// </summary>
        public const int OpenLockingPlanTab = ActionsBases.GlobalActionsBase + 1;

        /// <summary>
        /// Import export tab action constant.
        /// </summary>
        public const int OpenImportExportTab = ActionsBases.GlobalActionsBase + 2;

        /// <summary>
        /// Other export tab action constant
        /// </summary>
        public const int OpenOthertExportTab = ActionsBases.GlobalActionsBase + 3;

        /// <summary>
        /// Key plan master data tab action constant.
        /// </summary>
        public const int OpenKeyPlanMasterData = ActionsBases.GlobalActionsBase + 4;

        /// <summary>
        /// Settings tab action constant.
        /// </summary>
        public const int OpenSettingsTab = ActionsBases.GlobalActionsBase + 5;

        /// <summary>
        /// Templates tab action constant.
        /// </summary>
        public const int OpenTemplatesTab = ActionsBases.GlobalActionsBase + 6;

        /// <summary>
        /// Change locking plan settings action constant
        /// </summary>
        public const int ChangeLockingPlanSettings = ActionsBases.GlobalActionsBase + 7;

        /// <summary>
        /// Opens backup and restore tab.
        /// </summary>
        public const int OpenBackupRestoreTab = ActionsBases.GlobalActionsBase + 8;

        #endregion Menu & Commands Tabs

        /// <summary>
        /// Create a new external locking plan for generating a "Shared key from locking plan to locking plan".
        /// </summary>
        public const int CreateNewForeignLockingPlan = ActionsBases.GlobalActionsBase + 9;
    }
}
