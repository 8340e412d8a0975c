/*
 * Adds resettable success and failure counters to an operation.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Operations
{
    public interface IOperationWithReport : IOperation
    {
        void ResetCounters();
        int Counter { get; }
        int FailedCounter { get; }
    }
}
