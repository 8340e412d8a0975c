/*
 * Lists job action ids as ActionsBases.JobsActionsBase plus offsets 1 to 8, so they span 7001 to
 * 7008.
 */
namespace ObroRio.EasyAccess.Common.Services.Security.Data
{
    /// <summary>
    /// Define all Jobs actions.
    /// </summary>
    public static class JobsActions
    {
        public const int CancelJobs = ActionsBases.JobsActionsBase + 1;

        /// <summary>
        /// FullMutation is 7002. The media and component classes keep their own full mutation ids
        /// under their own bases, 2016 and 5050.
        /// </summary>
        public const int FullMutation = ActionsBases.JobsActionsBase + 2;

        public const int ExportGridToXls = ActionsBases.JobsActionsBase + 3;

        public const int ExportGridToPrint = ActionsBases.JobsActionsBase + 4;

        public const int ViewPrivateTransactions = ActionsBases.JobsActionsBase + 5;

        public const int TransferJobs = ActionsBases.JobsActionsBase + 6;

        public const int JobNumberReset = ActionsBases.JobsActionsBase + 7;

        public const int GridPrintPreview = ActionsBases.JobsActionsBase + 8;
    }
}
