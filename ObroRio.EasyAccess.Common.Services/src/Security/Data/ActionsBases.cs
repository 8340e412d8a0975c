/*
 * Sets one starting number per action group. Every action class adds a small offset to its group's
 * base, for example 3000 + 1 = 3001 for creating access profiles.
 */
namespace ObroRio.EasyAccess.Common.Services.Security.Data
{
    /// <summary>
    /// Defines the bases of all action groups.
    /// </summary>
    internal static class ActionsBases
    {
        public const int SecurityActionsBase = 0;

        public const int PeopleActionsBase = 1000;

        public const int MediaActionsBase = 2000;

        public const int AccessProfilesActionsBase = 3000;

        public const int LogsActionsBase = 4000;

        public const int ComponentsActionsBase = 5000;

        public const int TimeProfileActionsBase = 6000;

        public const int JobsActionsBase = 7000;

        public const int GlobalActionsBase = 8000;

        /// <summary>
        /// The import and export bases are only 500 apart, so an import offset of 500 would give
        /// 9500, the same number as the export base.
        /// </summary>
        public const int ImportActionsBase = 9000;

        public const int ExportActionsBase = 9500;

        public const int LicensingActionsBase = 10000;

        public const int BackupRestoreActionsBase = 11000;

        public const int WizardBase = 12000;

        public const int SeaNetActionsBase = 13000;

        public const int VisualizationBase = 14000;

        public const int LockingPlanActionsBase = 15000;

        public const int DevicesActionsBase = 16000;
    }
}
