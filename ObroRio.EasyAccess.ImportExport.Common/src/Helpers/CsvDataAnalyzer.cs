/*
 * Reads a delimited file through the inherited CsvReader and runs a fixed pipeline: read, check
 * the header row, check field counts, check IDs, run subclass validation, then let the subclass
 * fill DataToImport. Each failing step appends a localized message to the report and stops the
 * pipeline, returning false instead of throwing. The first parsed row is kept apart as the header
 * and the rest become DataFromFile. Subclasses supply the expected header names, their own checks
 * and the conversion into import items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;
using ObroRio.EasyAccess.Data.Model;

namespace ObroRio.EasyAccess.ImportExport.Common.Helpers
{
    public abstract class CsvDataAnalyzer<T> : CsvReader
        where T : IEntity<int>
    {
        private readonly IList<ImportItem<T>> dataToImport;
        private readonly StringBuilder reportStringBuilder;
        /// <summary>
        /// Exact number of fields that every data row must have.
        /// </summary>
        private readonly int countOfFields;

        private IList<string[]> dataFromFile;
        private string[] firstRow;

        protected CsvDataAnalyzer(string filePath, int countOfFields)
            : base(filePath)
        {
            this.dataToImport = new List<ImportItem<T>>();
            this.reportStringBuilder = new StringBuilder();
            this.countOfFields = countOfFields;
        }
        
        public string ResultMessage => this.reportStringBuilder.ToString();

        /// <summary>
        /// Exposes the live builder so callers can add their own lines to the same report.
        /// </summary>
        public StringBuilder ReportResult => this.reportStringBuilder;

        public IList<ImportItem<T>> DataToImport => this.dataToImport;

        protected IList<string[]> DataFromFile => this.dataFromFile;

        /// <summary>
        /// The order matters: later steps read firstRow and DataFromFile, which only TryReadData
        /// sets.
        /// </summary>
        public bool TryPrepareData()
        {
            if (!TryReadData())
            {
                return false;
            }

            if (!Validate())
            {
                return false;
            }

            if (!AdditionalValidation())
            {
                return false;
            }

            PrepareDataToImport();
            return true;
        }

        #region Data Importing

        private bool TryReadData()
        {
            try
            {
                var result = this.GetRows();
                // Needs a header plus at least one data row, so a file holding only the header
                // fails.
                if (result == null || result.Count() <= 1)
                {
                    this.reportStringBuilder.AppendLine(PeopleImportStrings.NoParsedData);
                    return false;
                }

                this.firstRow = result[0].ToArray();
                // Data rows are everything after the header, for example rows 1 to 9 of a 10-row
                // result.
                this.dataFromFile = result.GetRange(1, result.Count - 1);
                return true;
            }
            catch (Exception)
            {
                // Any read failure, such as a missing file or malformed quoting, becomes a report
                // line instead of an exception.
                this.reportStringBuilder.AppendLine(PeopleImportStrings.ErrorDuringReadingData);
                return false;
            }
        }

        private bool Validate()
        {
            if (!this.ValidateFirstRow())
            {
                return false;
            }

            if (!this.ValidateCountOfColumns())
            {
                return false;
            }

            if (!this.ValidateData())
            {
                return false;
            }

            return true;
        }

        private bool ValidateFirstRow()
        {
            if (this.DataFromFile == null || this.DataFromFile.Count == 0)
            {
                throw new InvalidOperationException(
                    "Object doesn't contain data to validate.");
            }

            if (this.firstRow == null)
            {
                throw new InvalidOperationException(
                    "Object doesn't contain first row data.");
            }

            var correctPropertiesNames = this.GetFirstRowPropertiesArray();
            var properties = this.GetPropertiesFromFirstRow(this.firstRow);
            // Compares counts first, because ArraysItemsEquals throws when the lengths differ.
            if(correctPropertiesNames.Length != this.firstRow.Length)
            {
                this.reportStringBuilder.AppendLine(PeopleImportStrings.BadCountOfColumnsInFirstRow);
                return false;
            }

            // Matching is positional and case-sensitive: the expected name at index 0 must equal
            // the parsed name of the first header cell.
            if (!this.ArraysItemsEquals(correctPropertiesNames, properties))
            {
                this.reportStringBuilder.AppendLine(PeopleImportStrings.BadPropertiesNamesInFirstRow);
                return false;
            }

            return true;
        }

        private bool ValidateCountOfColumns()
        {
            // A single row with too many or too few fields rejects the whole file.
            if (this.DataFromFile.Count(row => row.Length != this.countOfFields) > 0)
            {
                this.reportStringBuilder.AppendLine(PeopleImportStrings.BadCountOfColumnsInRow);
                return false;
            }

            return true;
        }

        private bool ValidateData()
        {
            if (!this.DataHasUniqueId())
            {
                return false;
            }

            return true;
        }

        private bool DataHasUniqueId()
        {
            List<int> idList;
            try
            {
                // The first field of every row must parse as an int under the current culture; an
                // empty or non-numeric value fails the whole check.
                idList = this.DataFromFile.Select(r => int.Parse(r[0])).ToList();
            }
            catch(Exception)
            {
                this.reportStringBuilder.AppendLine(PeopleImportStrings.BadIdFormat);
                return false;
            }

            // Zero IDs are dropped, so any number of rows may use 0 while every other ID must be
            // unique.
            idList.RemoveAll(r => r == 0);

            // After sorting, duplicates sit next to each other: [5, 3, 5] becomes [3, 5, 5], and
            // the pair at indexes 1 and 2 fails.
            idList.Sort();
            if (idList.Count > 1)
            {
                var i = 0;
                while (i < idList.Count - 1)
                {
                    if (idList[i] == idList[i + 1])
                    {
                        this.reportStringBuilder.AppendLine(PeopleImportStrings.NotUniqueIds);
                        return false;
                    }

                    i++;
                }
            }

            return true;
        }

        private string[] GetPropertiesFromFirstRow(IEnumerable<string> row)
        {
            var properties = new List<string>(this.countOfFields);
            foreach (var properyName in row)
            {
                // A header cell "Id ( Nummer )" yields "Id"; a cell with no "(" or one starting
                // with "(" yields an empty name, which fails the later comparison.
                var indexOfFirstOpenBracket = properyName.IndexOf("(", StringComparison.Ordinal);
                if (indexOfFirstOpenBracket < 1)
                {
                    properties.Add(string.Empty);
                }
                else
                {
                    properties.Add(properyName.Substring(0, indexOfFirstOpenBracket).Trim());
                }
            }

            return properties.ToArray();
        }

        private bool ArraysItemsEquals(string[] first, string[] second)
        {
            if (first.Length != second.Length)
            {
                throw new ArgumentException("Lengths of arrays must equal.");
            }

            // True only when every position holds an equal string under ordinal, case-sensitive
            // comparison.
            return !first.Where((t, i) => !t.Equals(second[i])).Any();
        }
        #endregion

        /// <summary>
        /// Expected header names, in column order.
        /// </summary>
        protected abstract string[] GetFirstRowPropertiesArray();

        /// <summary>
        /// Runs only after the built-in checks pass; returning false skips PrepareDataToImport.
        /// </summary>
        protected abstract bool AdditionalValidation();

        /// <summary>
        /// Expected to fill DataToImport from DataFromFile; it is called only after every
        /// validation has succeeded.
        /// </summary>
        protected abstract void PrepareDataToImport();
    }
}
