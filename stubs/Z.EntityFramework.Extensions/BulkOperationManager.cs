// Stand-in for Z.EntityFramework.Extensions: the process-wide defaults of every bulk operation.
using System;
using Z.BulkOperations;

namespace Z.EntityFramework.Extensions
{
    public static class BulkOperationManager
    {
        /// <summary>
        /// Applied to the options of each bulk operation before it runs.
        /// </summary>
        public static Action<BulkOperation> BulkOperationBuilder { get; set; }

        internal static BulkOperation CreateOperation()
        {
            var operation = new BulkOperation();
            BulkOperationBuilder?.Invoke(operation);
            return operation;
        }
    }
}
