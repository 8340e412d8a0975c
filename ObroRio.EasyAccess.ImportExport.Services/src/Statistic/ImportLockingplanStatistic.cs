/*
 * Collects per-table results of one locking plan import and turns them into summary text. A fixed
 * dictionary keyed by entity name holds one StatisticRow per imported table. SetCounts replaces
 * all four counters of a row, and ContainsNotImportedRecords and HasDeletedRecords read those
 * counters back. Status and RequiresFullJob are set by the caller, and GetStatisticString prints
 * the status, a table of every row and, when any row has deletions, a second table of only those
 * rows.
 */
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Localization.Presentation.Import;
using ObroRio.EasyAccess.ImportExport.Common.Statistic;
using System.Text;

namespace ObroRio.EasyAccess.ImportExport.Services.Statistic
{
    /// <summary>
    /// Collects stat informations about one import process.
    /// </summary>
    public class ImportLockingplanStatistic : ILockingPlanImportStatistic
    {
        /// <summary>
        /// The key set never changes after construction, so an entity name missing here makes
        /// SetCounts throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, StatisticRow> statisticEntry;

        public ImportLockingplanStatistic()
        {
            // Failed is the starting status, so an import that never sets Status is reported as
            // failed.
            Status = ImportStatisticStatus.Failed;

            statisticEntry = new Dictionary<string, StatisticRow>
              {
                  {"Lockingplan", new StatisticRow(TableNames.Lockingplan)},
                  {"Designation", new StatisticRow(TableNames.Designation)},

                  {"ConceptPosition", new StatisticRow(TableNames.ConceptPosition)},
                  {"Matrix", new StatisticRow(TableNames.Matrix)},

                  {"Person", new StatisticRow(TableNames.Person)},
                  {"PersonStatus", new StatisticRow(TableNames.PersonStatus)},
                  {"PersonGroup", new StatisticRow(TableNames.PeopleGroup)},
                  {"User", new StatisticRow(TableNames.User)},

                  {"MediaDepots", new StatisticRow(TableNames.MediaDepots)},
                  {"Medium", new StatisticRow(TableNames.Medium)},
                  {"InitializationMedium", new StatisticRow(TableNames.InitializationMedium)},
                  {"ComponentStatus", new StatisticRow(TableNames.ComponentStatus)},
                  {"ElectronicComponent", new StatisticRow(TableNames.ElectronicComponent)},
                  {"MechanicalComponent", new StatisticRow(TableNames.MechanicalComponent)},

                  {"AccessProfile", new StatisticRow(TableNames.AccessProfile)},
                  {"BlackList", new StatisticRow(TableNames.BlackList)},
                  {"EntryPoint", new StatisticRow(TableNames.EntryPoint)},
                  {"DoorGroup", new StatisticRow(TableNames.DoorGroup)},

                  {"MediumTimeProfile", new StatisticRow(TableNames.MediumTimeProfile)},

                  {"ComponentTimeProfile", new StatisticRow(TableNames.ComponentTimeProfile)},
                  {"Calendar", new StatisticRow(TableNames.Calendar)},
                  {"CalendarDetail", new StatisticRow(TableNames.CalendarDetail)},

                  {"Job", new StatisticRow(TableNames.Job)},
                  {"Transaction", new StatisticRow(TableNames.Transaction)},

                  {"ErrorLog", new StatisticRow(TableNames.ErrorLog)},
                  {"LogEntry", new StatisticRow(TableNames.LogEntry)},

                  {"Device", new StatisticRow(TableNames.Device)},
                  {"ElmDevice", new StatisticRow(TableNames.ElmDevice)},
                  {"UiuDevice", new StatisticRow(TableNames.UiuDevice)},
                  {"VntDevice", new StatisticRow(TableNames.VntDevice)}
              };
        }

        public ImportStatisticStatus Status { get; set; }

        public bool RequiresFullJob { get; set; }

        /// <summary>
        /// True when any row has at least one failed import or failed delete; successful counts
        /// play no part.
        /// </summary>
        public bool ContainsNotImportedRecords
        {
            get { return statisticEntry.Values.Any(k => k.FailedCount > 0 || k.FailedDeleteCount > 0); }
        }

        public bool HasDeletedRecords
        {
            get
            {
                // Only electronic components and media are checked; deletions counted on any other
                // table leave this false.
                return statisticEntry["ElectronicComponent"].SuccessfulDeleteCount > 0 ||
                       statisticEntry["Medium"].SuccessfulDeleteCount > 0;
            }
        }

        public void SetCounts(string entityName, int succeedCount, int failedCount, int succeedDeleteCount,
            int failedDeleteCount)
        {
            // Overwrites rather than adds: calling with 4, 1, 0, 0 and then with 2, 0, 0, 0 leaves
            // 2 successful and 0 failed.
            StatisticRow stats = statisticEntry[entityName];
            stats.SuccessfulCount = succeedCount;
            stats.FailedCount = failedCount;
            stats.SuccessfulDeleteCount = succeedDeleteCount;
            stats.FailedDeleteCount = failedDeleteCount;
        }

        public string GetStatisticString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine();
            stringBuilder.AppendLine("============================");
            stringBuilder.AppendLine(CommonStrings.Summary);
            stringBuilder.AppendLine();

            string status;
            // Every status other than the two successful ones, including the initial Failed, is
            // reported as failed.
            switch (Status)
            {
                case ImportStatisticStatus.Success:
                    status = ImportStrings.ImportSuccessful;
                    break;
                case ImportStatisticStatus.SuccessWithDataErrors:
                    status = ImportStrings.ImportSuccessfulWithDataErrors;
                    break;
                default:
                    status = ImportStrings.ImportFailed;
                    break;
            }

            // Built with CreateForImport; it draws the full table and is also the input passed to
            // CreateForImportDelete further down.
            StatisticsTable importStatisticsTableDelete = StatisticsTable.CreateForImport();
            // Keeps rows with at least one delete, successful or failed; a row with zero of both
            // stays out of the second table.
            var statisticEntryImport = statisticEntry.Values.Where(r => r.FailedDeleteCount+r.SuccessfulDeleteCount>0).ToList();

            stringBuilder.AppendLine(string.Format(ImportStrings.ImportStatus, status));
            stringBuilder.AppendLine();

            // Lists every row, including rows whose counts are all zero.
            stringBuilder.AppendLine(importStatisticsTableDelete.GetTable(this.statisticEntry.Values, true));
            
            // The delete table is appended only when some row had deletions, so a summary for an
            // import without deletions holds a single table.
            if (statisticEntryImport.Count > 0)
            {
                stringBuilder.AppendLine(
                    StatisticsTable.CreateForImportDelete(importStatisticsTableDelete).GetTable(statisticEntryImport, true));
            }
            return stringBuilder.ToString();
        }
    }
}
