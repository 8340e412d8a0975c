// Stand-in for Z.EntityFramework.Extensions (Z.BulkOperations): the options of one bulk operation
// that the EasyAccess contexts set through BulkOperationManager.BulkOperationBuilder.
namespace Z.BulkOperations
{
    public class BulkOperation
    {
        /// <summary>Seconds a batch may run; 0 keeps the context's command timeout.</summary>
        public int BatchTimeout { get; set; }

        /// <summary>Kept for the callers; plain EF6 inserts use no temporary table.</summary>
        public int TemporaryTableInsertBatchSize { get; set; }

        /// <summary>Rows saved per batch; 0 saves all rows in one batch.</summary>
        public int BatchSize { get; set; }

        /// <summary>Kept for the callers; the batches here run one after another on one context.</summary>
        public int ParallelBatchByTask { get; set; }
    }
}
