namespace ObroRio.EasyAccess.ImportExport.Services.Statistic
{
    using ObroRio.EasyAccess.ImportExport.Common.Statistic;

    /// <summary>
    /// Records statistic information about um export done.
    /// </summary>
    public interface IExportStatistic
    {
        /// <summary>
        /// Gets or sets a value indicating whether IsSuccessfulExport.
        /// </summary>
        bool IsSuccessfulExport { get; set; }

        /// <summary>
        /// Count successful exported locking plans from telesafe.
        /// </summary>
        /// <param name="entityName">Entity Name.</param>
        /// <param name="count">Source Counter.</param>
        void SetExportedCount(string entityName, int count);

        /// <summary>
        /// Count successful exported jobs from telesafe.
        /// </summary>
        /// <param name="statisticsTable">Agregated table with basic and CreatorYear information.</param>
        /// <param name="isBackup">Indicating whether it is a backup calling.</param>
        /// <returns>Formatted string.</returns>
        string GetStatisticStringExport(StatisticsTable statisticsTable, bool isBackup = false);
    }
}
