/*
 * Tracks per-table counts for one locking plan export or backup and renders them as summary text.
 * The constructor fills a dictionary keyed by entity name with one StatisticRow per exported
 * table, and adds the three person tables only when the export operation includes personal data.
 * SetExportedCount adds to a row's running total, and IsSuccessfulExport is set by the caller.
 * GetStatisticStringExport combines the two into a status line and a table drawn by the caller's
 * StatisticsTable.
 */
using System;
using System.Collections.Generic;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.Common.Localization.Presentation.Backup;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Localization.Presentation.Export;
using ObroRio.EasyAccess.ImportExport.Common.Statistic;
using System.Text;

namespace ObroRio.EasyAccess.ImportExport.Services.Statistic
{
    /// <summary>
    /// Collects stat informations about one export process.
    /// </summary>
    public class ExportLockingplanStatistic : IExportStatistic
    {
        /// <summary>
        /// The keys are the entity names callers pass to SetExportedCount. The key set is fixed
        /// once construction ends, so a name not added here makes the indexer throw
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, StatisticRow> statisticEntryExport;

        public ExportLockingplanStatistic(LockingPlanExportOperation lockingPlanExportOperation)
        {
            // Starts false, so a summary built before the caller marks success reports the export
            // as unsuccessful.
            IsSuccessfulExport = false;

            statisticEntryExport = new Dictionary<string, StatisticRow>
            {
                {"Lockingplan", new StatisticRow(TableNames.Lockingplan)},
                {"ConceptPosition", new StatisticRow(TableNames.ConceptPosition)},
                {"Matrix", new StatisticRow(TableNames.Matrix)},
                {"Designation", new StatisticRow(TableNames.Designation)},
                {"Medium", new StatisticRow(TableNames.Medium)},
                {"MediaDepots", new StatisticRow(TableNames.MediaDepots)},


                {"InitializationMedium", new StatisticRow(TableNames.InitializationMedium)},


                {"MediumTimeProfile", new StatisticRow(TableNames.MediumTimeProfile)},
                {"EntryPoint", new StatisticRow(TableNames.EntryPoint)},
                {"MechanicalComponent", new StatisticRow(TableNames.MechanicalComponent)},
                {"ElectronicComponent", new StatisticRow(TableNames.ElectronicComponent)},
                {"ComponentStatus", new StatisticRow(TableNames.ComponentStatus)},
                {"DoorGroup", new StatisticRow(TableNames.DoorGroup)},
                {"ComponentTimeProfile", new StatisticRow(TableNames.ComponentTimeProfile)},
                {"Calendar", new StatisticRow(TableNames.Calendar)},
                {"AccessProfile", new StatisticRow(TableNames.AccessProfile)},
                {"Device", new StatisticRow(TableNames.Device)},
                {"ElmDevice", new StatisticRow(TableNames.ElmDevice)},

                {"Transaction", new StatisticRow(TableNames.Transaction)},
                {"Job", new StatisticRow(TableNames.Job)},
                {"UiuDevice", new StatisticRow(TableNames.UiuDevice)},
                {"VntDevice", new StatisticRow(TableNames.VntDevice)},
                {"HierarchyTree", new StatisticRow(TableNames.HierarchyTree)},

                {"FloorPlan", new StatisticRow(TableNames.FloorPlan)},
                {"EntryPointPosition", new StatisticRow(TableNames.EntryPointPosition)}

            };

            // For any other operation the Person, PersonGroup and PersonStatus rows are absent, so
            // they neither appear in the summary nor accept counts.
            if (lockingPlanExportOperation == LockingPlanExportOperation.IncludingPersonalData ||
                lockingPlanExportOperation ==
                LockingPlanExportOperation.IncludingPersonalDataRelatedToLP)
            {
                statisticEntryExport.Add("Person", new StatisticRow(TableNames.Person));
                statisticEntryExport.Add("PersonGroup", new StatisticRow(TableNames.PeopleGroup));
                statisticEntryExport.Add("PersonStatus", new StatisticRow(TableNames.PersonStatus));
            }
        }

        /// <summary>
        /// Returns the live dictionary rather than a copy, so changes made through it show up in
        /// later summaries.
        /// </summary>
        public Dictionary<string, StatisticRow> Statistics
        {
            get { return statisticEntryExport; }
        }

        public bool IsSuccessfulExport { get; set; }

        public void SetExportedCount(string entityName, int count)
        {
            // Counts accumulate across calls: two calls for Medium with 5 and then 3 leave
            // SuccessfulCount at 8.
            count = count + statisticEntryExport[entityName].SuccessfulCount;

            statisticEntryExport[entityName].SuccessfulCount = count;
        }

        public string GetStatisticStringExport(StatisticsTable statisticsTable, bool isBackup = false)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine();
            stringBuilder.AppendLine("============================");
            stringBuilder.AppendLine(CommonStrings.Summary);
            stringBuilder.AppendLine();

            // isBackup picks the backup or the export wording, both for the status template and
            // for the success or failure text placed into it.
            string status = String.Format(isBackup ? BackupStrings.BackupStatus : ExportStrings.ExportStatus,
                    IsSuccessfulExport ? (isBackup ? BackupStrings.BackupSuccessful : ExportStrings.ExportSuccessful) :
                        (isBackup ? BackupStrings.BackupUnsuccessful : ExportStrings.ExportUnsuccessful));

            stringBuilder.AppendLine(status);
            stringBuilder.AppendLine();


            // Every row is passed to the table, including rows whose count is still zero.
            stringBuilder.AppendLine(statisticsTable.GetTable(this.statisticEntryExport.Values, true));

            return stringBuilder.ToString();
        }
    }
}
