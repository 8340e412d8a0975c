/*
 * Holds names for the JobTransfer table in the Jobs schema: its key column, status and finish-time
 * columns, and the join table that links job transfers to entity changes.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings.Jobs
{
    internal static class JobTransferDbMapping
    {
        // Table
        public static readonly string JobTransferTable = "JobTransfer";
        // Id
        public static readonly string Id = nameof(Id);
        // Transfer status Column
        public static readonly string TransferStatusId = "JobTransferStatusId";
        // State Machine
        public static readonly string FinishedTime = "FinishedTime";
        // Entity Changes
        public static readonly string EntityChangesTable = "Changes_JobTransfers";
        /// <summary>
        /// The two key columns of Changes_JobTransfers, one pointing at the job transfer and one at
        /// the entity change.
        /// </summary>
        public static readonly string EntityChangesJobTransferId = "JobTransferId";
        public static readonly string EntityChangesChangeId = "EntityChangeId";
    }
}
