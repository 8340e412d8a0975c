namespace ObroRio.EasyAccess.ImportExport.Services.Statistic
{
    using ObroRio.EasyAccess.ImportExport.Common.Statistic;

    /// <summary>
    /// Records statistic information about um lp import done.
    /// </summary>
    public interface IRestoreStatistic
    {
        /// <summary>
        /// gets or sets a Value indicating IsSuccessful.
        /// </summary>
        ImportStatisticStatus IsSuccessful { get; set; }

        /// <summary>
        /// Gets a value indicating whether ContainsNotRestoredData.
        /// </summary>
        bool ContainsNotRestoredData { get; }

        /// <summary>
        /// Count successful restored objects done.
        /// </summary>
        /// <param name="entityName">Entity Name.</param>
        /// <param name="count">Source Counter.</param>
        void SetRestoredCount(string entityName, int count);

        /// <summary>
        /// Count successful not restored objects from backup.
        /// </summary>
        /// <param name="entityName">Entity Name.</param>
        /// <param name="count">Source Counter.</param>
        void SetNotRestoredCount(string entityName, int count);

        /// <summary>
        /// Return one statistic information about one lockingplan import.
        /// </summary>
        /// <returns>Returns Formated Statistic</returns>
        string GetStatisticString();
    }
}
