/*
 * Turns each row of a 13-column media CSV file into a request to add a new foreign medium. The
 * base analyzer is given the file path and the column count, and calls the overridden methods to
 * get the expected header row, run extra checks and fill DataToImport from DataFromFile. The
 * header names in GetFirstRowPropertiesArray and the indices in GetImportItemFromArray share one
 * column order, so a column added or moved must change both. Every row becomes an Add item with no
 * lookup of existing media.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using ObroRio.EasyAccess.Common.Localization.Model.Medium;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;

namespace ObroRio.EasyAccess.ImportExport.Services.Import
{
    public class MediaCsvDataImporter : CsvDataAnalyzer<ForeignMedium>
    {
        #region construction

        /// <summary>
        /// Source of the new ForeignMedium instances; each parsed row asks it for a fresh object.
        /// </summary>
        private readonly IForeignMediaManager foreignMediaManager;

        /// <summary>
        /// The 13 passed to the base matches the thirteen header names built below and the data
        /// indices 0 through 12.
        /// </summary>
        public MediaCsvDataImporter(string filePath, IForeignMediaManager foreignMediaManager)
            : base(filePath, 13)
        {
            this.foreignMediaManager = foreignMediaManager;
        }

        #endregion construction

        #region implementing abstract methods

        /// <summary>
        /// reads first row and returns it as array of strings
        /// these strings builds properties of imported object
        /// </summary>
        /// <returns></returns>
        protected override string[] GetFirstRowPropertiesArray()
        {
            // define first row, before it CSV model was defined
            var result = new List<string>(13);
            // The thread's UI culture is saved here and put back before returning, so callers see
            // their own culture afterwards.
            CultureInfo currentUiCulture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("de");


            // Each name is looked up with the invariant culture, so the expected header is the
            // neutral resource text whatever the user's language; the order of these Add calls is
            // the column order.
            result.Add(string.Format("{0}", PropertyNames.ResourceManager.GetString("Id", CultureInfo.InvariantCulture)));
            result.Add(string.Format("{0}", PropertyNames.ResourceManager.GetString("DesignationCode", CultureInfo.InvariantCulture)));
            result.Add(string.Format("{0}", PropertyNames.ResourceManager.GetString("DesignationName", CultureInfo.InvariantCulture)));
            result.Add(string.Format("{0}", PropertyNames.ResourceManager.GetString("MechanicalMediaId", CultureInfo.InvariantCulture)));
            result.Add(string.Format("{0}", PropertyNames.ResourceManager.GetString("MediaCode", CultureInfo.InvariantCulture)));
            result.Add(string.Format("{0}", PropertyNames.ResourceManager.GetString("MediumKind", CultureInfo.InvariantCulture)));
            result.Add(string.Format("{0}", PropertyNames.ResourceManager.GetString("MediumType", CultureInfo.InvariantCulture)));
            result.Add(string.Format("{0}", PropertyNames.ResourceManager.GetString("Description", CultureInfo.InvariantCulture)));
            result.Add(string.Format("{0}", PropertyNames.ResourceManager.GetString("SegmentSize", CultureInfo.InvariantCulture)));
            result.Add(string.Format("{0}", PropertyNames.ResourceManager.GetString("Color", CultureInfo.InvariantCulture)));
            result.Add(string.Format("{0}", PropertyNames.ResourceManager.GetString("KeyType", CultureInfo.InvariantCulture)));
            result.Add(string.Format("{0}", PropertyNames.ResourceManager.GetString("MultiApplication", CultureInfo.InvariantCulture)));
            result.Add(string.Format("{0}", PropertyNames.ResourceManager.GetString("Group", CultureInfo.InvariantCulture)));
            Thread.CurrentThread.CurrentUICulture = currentUiCulture;
            return result.ToArray();
        }

        /// <summary>
        /// no additional validation is required for media
        /// </summary>
        /// <returns></returns>
        protected override bool AdditionalValidation()
        {
            // Always true, so rows are accepted on the base class checks alone.
            return true;
        }

        /// <summary>
        /// builds list of blocks to be imported from string array in 
        /// data file to object to import
        /// </summary>
        protected override void PrepareDataToImport()
        {
            // One import item per data row, in file order; duplicate Ids in the file yield
            // duplicate Add items.
            foreach (var dataItem in DataFromFile)
            {
                var addMedium = GetImportItemFromArray(dataItem);
                DataToImport.Add(addMedium);
            }
        }
        #endregion implementing abstract methods

        #region private Methods

        /// <summary>
        /// Needs a row with at least 13 entries; a shorter row throws IndexOutOfRangeException.
        /// </summary>
        private ImportItem<ForeignMedium> GetImportItemFromArray(string[] data)
        {
            var medium = this.foreignMediaManager.CreateNewForeignMedium();

            // The Id must be a plain integer such as "42"; text like "abc" or a blank cell makes
            // int.Parse throw FormatException.
            medium.Id = int.Parse(data[0], CultureInfo.InvariantCulture);
            // Blank or whitespace-only cells become null instead of empty strings, so " " is
            // stored as null while "A1" is kept as "A1".
            medium.ForeignDesignationCode = string.IsNullOrWhiteSpace(data[1]) ? null : data[1];
            medium.ForeignDesignationName = string.IsNullOrWhiteSpace(data[2]) ? null : data[2];
            medium.ForeignMechanicalNumber = string.IsNullOrWhiteSpace(data[3]) ? null : data[3];
            medium.ForeignMediumCode = string.IsNullOrWhiteSpace(data[4]) ? null : data[4];
            medium.ForeignMediumKind = string.IsNullOrWhiteSpace(data[5]) ? null : data[5];
            medium.ForeignMediumType = string.IsNullOrWhiteSpace(data[6]) ? null : data[6];
            medium.Description = string.IsNullOrWhiteSpace(data[7]) ? null : data[7];
            medium.ForeignSegmentSize = string.IsNullOrWhiteSpace(data[8]) ? null : data[8];
            // The Color column is written to the medium's Article, not to the medium itself.
            medium.Article.BowColor = string.IsNullOrWhiteSpace(data[9]) ? null : data[9];
            medium.ForeignKeyType = string.IsNullOrWhiteSpace(data[10]) ? null : data[10];
            medium.ForeignMultiApplication = string.IsNullOrWhiteSpace(data[11]) ? null : data[11];
            medium.ForeignGroup = string.IsNullOrWhiteSpace(data[12]) ? null : data[12];
            // Purpose Add tells the consumer of DataToImport to create this medium.
            var addMedium = new ImportItem<ForeignMedium>
            {
                Purpose = ImportItemPurpose.Add,
                ObjectToImport = medium
            };

            return addMedium;
        }
        #endregion
    }
}
