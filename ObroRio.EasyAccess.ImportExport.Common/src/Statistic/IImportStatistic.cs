/*
 * Holds an import's outcome status and renders its statistics as text.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Statistic
{
    public interface IImportStatistic
    {
        ImportStatisticStatus Status { get; set; }
        bool ContainsNotImportedRecords { get; }

        string GetStatisticString();
    }
}
