namespace ObroRio.EasyAccess.Common.Services.Security.Data
{
    /// <summary>
    /// Represents import actions.
    /// </summary>
    public static class ImportActions
    {
        /// <summary>
        /// Import data action.
        /// </summary>
        public const int ImportData = ActionsBases.ImportActionsBase + 1;

        /// <summary>
        /// Import CSV action.
        /// </summary>
        public const int ImportCsv = ActionsBases.ImportActionsBase + 2;

        /// <summary>
        /// Import Access file action.
        /// </summary>
        public const int ImportAccessFile = ActionsBases.ImportActionsBase + 3;

        /// <summary>
        /// Import Navision file action.
        /// </summary>
        public const int ImportNavisionFile = ActionsBases.ImportActionsBase + 4;
    }
}
