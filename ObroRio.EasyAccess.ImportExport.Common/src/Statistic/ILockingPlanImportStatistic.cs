/*
 * Adds a full-job flag, and success and failure counts per entity name, deletions included, to
 * import statistics.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Statistic
{
    public interface ILockingPlanImportStatistic : IImportStatistic
    {
        bool RequiresFullJob { get; set; }

        void SetCounts(string entityName, int succeedCount, int failedCount, int succeedDeleteCount, int failedDeleteCount);
    }
}
