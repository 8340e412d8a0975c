/*
 * Adds counts of successful and failed deletions to a reporting operation.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Operations
{
    public interface IOperationWithDeleteReport : IOperationWithReport
    {
        int DeleteCounter { get; }
        int FailedDeleteCounter { get; }
    }
}
