/*
 * Accumulates per-table counts of restored and unrestored records during a restore and renders
 * them, with an overall status, as a text summary. The constructor creates one row per known
 * entity name. Callers add counts by that name and set IsSuccessful. ContainsNotRestoredData and
 * GetStatisticString both read the same accumulated rows, so counts should be added before either
 * is read.
 */
using System.Linq;
using System.Text;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Localization.Presentation.Restore;
using System.Collections.Generic;

using ObroRio.EasyAccess.ImportExport.Common.Statistic;

namespace ObroRio.EasyAccess.ImportExport.Services.Statistic
{
    public class RestoreStatistic : IRestoreStatistic
    {
        /// <summary>
        /// Keys are the entity names callers pass to the count setters, and the set is fixed at
        /// construction, so an unknown name makes the indexer throw KeyNotFoundException. A key and
        /// its row label can differ, for example "PersonGroup" uses TableNames.PeopleGroup.
        /// </summary>
        private readonly Dictionary<string, StatisticRow> statisticEntry;

        /// <summary>
        /// Only GetStatisticString reads this. It is set independently and is not derived from the
        /// counts.
        /// </summary>
        public ImportStatisticStatus IsSuccessful { get; set; }

        public RestoreStatistic()
        {
            statisticEntry = new Dictionary<string, StatisticRow>
            {
                {"Lockingplan", new StatisticRow(TableNames.Lockingplan)},
                {"ConceptPosition", new StatisticRow(TableNames.ConceptPosition)},
                {"Matrix", new StatisticRow(TableNames.Matrix)},
                {"Designation", new StatisticRow(TableNames.Designation)},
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
                {"EntryPoint", new StatisticRow(TableNames.EntryPoint)},
                {"DoorGroup", new StatisticRow(TableNames.DoorGroup)},
                {"MediumTimeProfile", new StatisticRow(TableNames.MediumTimeProfile)},
                {"ComponentTimeProfile", new StatisticRow(TableNames.ComponentTimeProfile)},
                {"CalendarDetail", new StatisticRow(TableNames.CalendarDetail)},
                {"Calendar", new StatisticRow(TableNames.Calendar)},
                {"UiuDevice", new StatisticRow(TableNames.UiuDevice)},
                {"VntDevice", new StatisticRow(TableNames.VntDevice)},
                {"Job", new StatisticRow(TableNames.Job)},
                {"Transaction", new StatisticRow(TableNames.Transaction)},
                {"ErrorLog", new StatisticRow(TableNames.ErrorLog)},
                {"LogEntry", new StatisticRow(TableNames.LogEntry)},
                {"Device", new StatisticRow(TableNames.Device)},
                {"ElmDevice", new StatisticRow(TableNames.ElmDevice)},
                {"HierarchyTree", new StatisticRow(TableNames.HierarchyTree)},
                {"FloorPlan", new StatisticRow(TableNames.FloorPlan)},
                {"EntryPointPosition", new StatisticRow(TableNames.EntryPointPosition)},
                {"QuickAccessToolbarLayout", new StatisticRow(TableNames.QuickAccessToolbarLayout)},
                {"ReportTemplate", new StatisticRow(TableNames.ReportTemplate)},
                {"UserApplicationSettings", new StatisticRow(TableNames.UserApplicationSetting)},
                {"GridLayout", new StatisticRow(TableNames.GridLayout)},
                {"SettingsNotification", new StatisticRow(TableNames.SettingsNotification)},
                {"ApplicationSetting", new StatisticRow(TableNames.ApplicationSetting)},
                {"License", new StatisticRow(TableNames.License)}
            };
        }

        /// <summary>
        /// Adds to the running total rather than replacing it, so calls with 3 and then 4 leave
        /// SuccessfulCount at 7.
        /// </summary>
        public void SetRestoredCount(string entityName, int count)
        {
            statisticEntry[entityName].SuccessfulCount += count;
        }

        /// <summary>
        /// Accumulates in the same way as SetRestoredCount, for example 2 and then 1 give
        /// FailedCount 3. An unregistered entity name throws.
        /// </summary>
        public void SetNotRestoredCount(string entityName, int count)
        {
            statisticEntry[entityName].FailedCount += count;
        }

        public bool ContainsNotRestoredData
        {
            get
            {
                // False while every row has a failure count of zero. It becomes true as soon as
                // any row has a positive count, whatever IsSuccessful says.
                return statisticEntry.Any(e => e.Value.FailedCount > 0);
            }
        }

        public string GetStatisticString()
        {
            var outputStr = new StringBuilder();

            outputStr.AppendLine();
            outputStr.AppendLine("============================");
            outputStr.AppendLine(CommonStrings.Summary);
            outputStr.AppendLine();

            string statusStr;
            // Success and SuccessWithDataErrors each get their own message. Any other status value
            // falls through to the failed message.
            switch (IsSuccessful)
            {
                case ImportStatisticStatus.Success:
                    statusStr = RestoreStrings.RestoreSuccessful;
                    break;
                case ImportStatisticStatus.SuccessWithDataErrors:
                    statusStr = RestoreStrings.RestoreSuccessfulWithDataErrors;
                    break;
                default:
                    statusStr = RestoreStrings.RestoreFailed;
                    break;
            }

            // The localized RestoreStatus format receives the chosen status text as its single
            // argument.
            outputStr.AppendLine(string.Format(RestoreStrings.RestoreStatus, statusStr));
            outputStr.AppendLine();

            // All 39 rows are handed to the table builder, including those whose counts are still
            // zero. No filtering happens here.
            outputStr.AppendLine(StatisticsTable.CreateForRestore().GetTable(statisticEntry.Values, true));

            return outputStr.ToString();
        }
    }
}
