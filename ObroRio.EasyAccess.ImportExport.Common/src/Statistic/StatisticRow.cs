/*
 * Holds a name and four integer counters for successful and failed items and deletions, which
 * callers set and read directly.
 */
using System;
using ObroRio.EasyAccess.Data.DataLayer;

namespace ObroRio.EasyAccess.ImportExport.Common.Statistic
{
    public class StatisticRow
    {
        #region .ctor
        public StatisticRow(string name)
        {
            Name = name;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Set only by the constructor; the four counters start at zero and any caller may change
        /// them.
        /// </summary>
        public String Name { get; private set; }
        public int SuccessfulCount { get; set; }
        public int FailedCount { get; set; }
        public int SuccessfulDeleteCount { get; set; }
        public int FailedDeleteCount { get; set; }
        #endregion
    }
}
