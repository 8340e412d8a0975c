namespace ObroRio.EasyAccess.Common.Services.Security.Data
{
    /// <summary>
    /// Define export actions.
    /// </summary>
    public static class ExportAction
    {
        /// <summary>
        /// Defines constant export data.
        /// </summary>
        public const int ExportData = ActionsBases.ExportActionsBase + 1;

        /// <summary>
        /// Defines constant export CSV.
        /// </summary>
        public const int ExportCsv = ActionsBases.ExportActionsBase + 2;

        /// <summary>
        /// Defines constant export access file.
        /// </summary>
        public const int ExportAccessFile = ActionsBases.ExportActionsBase + 3;
    }
}
