using System.Collections.Generic;

namespace ObroRio.EasyAccess.Common.Services
{
   /// <summary>
    /// Defines the search manager operations
    /// </summary>
    public interface ISearchManager
    {
        /// <summary>
        /// Search with the provided search term
        /// </summary>
        /// <param name="searchterm"></param>
        /// <param name="lockingplanId"></param>
        /// <returns>IEnumerable<SearchItem></returns>
        IEnumerable<SearchItem> Search(string searchterm, int lockingplanId);

        /// <summary>
        /// Check if the plugIn is installed or not
        /// </summary>
        /// <returns>True if it is installed
        /// False in opposite case</returns>
        bool IsQuickSearchInstalled();
    }
}
