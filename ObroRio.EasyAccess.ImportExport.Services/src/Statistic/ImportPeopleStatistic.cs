/*
 * Holds the outcome of a people import as two record counts and a status, and renders them as a
 * localized text summary. Callers set ImportedRecords, NotImportedRecords and Status during the
 * import, then call GetStatisticString, which only reads them. The class does not change the
 * counts itself after the constructor.
 */
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Localization.Presentation.Import;
using ObroRio.EasyAccess.ImportExport.Common.Statistic;
using System.Text;

namespace ObroRio.EasyAccess.ImportExport.Services.Statistic
{
    /// <summary>
    /// Collects stat informations about one import process.
    /// </summary>
    public class ImportPeopleStatistic : IImportStatistic
    {
        /// <summary>
        /// Counts start at zero and the status starts as not imported, which the summary reports as
        /// failed.
        /// </summary>
        public ImportPeopleStatistic()
        {
            ImportedRecords = 0;
            NotImportedRecords = 0;
            Status = ImportStatisticStatus.Failed;
        }

        /// <summary>
        /// Builds the text in a fixed order: blank line, separator, localized summary title, status
        /// line, imported count, then not-imported count, with blank lines between.
        /// </summary>
        public string GetStatisticString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine();
            stringBuilder.AppendLine("============================");
            stringBuilder.AppendLine(CommonStrings.Summary);
            stringBuilder.AppendLine();

            string status;
            // Only Success and SuccessWithDataErrors get their own wording; any other value,
            // including the initial Failed, falls to the failed text.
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

            stringBuilder.AppendLine(string.Format(ImportStrings.ImportStatus, status));
            stringBuilder.AppendLine();
            // Counts go in as format arguments, so the localized strings decide where each number
            // appears.
            stringBuilder.AppendLine(string.Format(ImportStrings.ImportedRecords, ImportedRecords));
            stringBuilder.AppendLine();
            stringBuilder.AppendLine(string.Format(ImportStrings.NotImportedRecords, NotImportedRecords));
            return stringBuilder.ToString();
        }

        public int ImportedRecords { get; set; }

        /// <summary>
        /// Any value above zero makes ContainsNotImportedRecords true.
        /// </summary>
        public int NotImportedRecords { get; set; }

        public ImportStatisticStatus Status { get; set; }

        public bool ContainsNotImportedRecords
        {
            // True as soon as one record was not imported.
            get { return NotImportedRecords > 0; }
        }
    }
}
