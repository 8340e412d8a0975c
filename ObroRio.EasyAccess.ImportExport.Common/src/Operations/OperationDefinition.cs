namespace ObroRio.EasyAccess.ImportExport.Common.Operations
{
    /// <summary>
    ///     Represents a simple class to define a single operation.
    /// </summary>
    public class OperationDefinition
    {
        /// <summary>
        ///     The type of the operation.
        /// </summary>
        public OperationType Type { get; set; }

        /// <summary>
        ///     The progress done proportional (out of 100) for this operation.
        /// </summary>
        public int ProgressDone { get; set; }
    }
}
