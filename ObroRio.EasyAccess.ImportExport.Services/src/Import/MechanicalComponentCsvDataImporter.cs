using Autofac;

using System.Collections.Generic;
using System.Globalization;

using LocalizedComponent = ObroRio.EasyAccess.Common.Localization.Model.Component;
using LocalizedMechanicalComponent = ObroRio.EasyAccess.Common.Localization.Model.MechanicalComponent;

using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;

using Utility.Logging;
using ObroRio.EasyAccess.Data.Model;

namespace ObroRio.EasyAccess.ImportExport.Services.Import
{
    /// <summary>
    /// Data import from csv-file to table <see cref="MechanicalComponent"/>.
    /// </summary>
    public class MechanicalComponentCsvDataImporter : CsvDataAnalyzer<MechanicalComponent>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="MechanicalComponentCsvDataImporter"/>
        /// </summary>
        /// <param name="filePath">Path of import file (csv)</param>
        /// <param name="lockingPlanId">Locking plan Id</param>
        public MechanicalComponentCsvDataImporter(string filePath, int lockingPlanId)
            : base(filePath, 9)
        {
            // Stamped onto every imported component, so all rows of one file belong to this
            // locking plan.
            this.lockingPlanId = lockingPlanId;
        }
        #endregion
        #region Constants and Fields
        /// <summary>
        /// Set once in the constructor and never changed afterwards.
        /// </summary>
        private readonly int lockingPlanId;
        #endregion
        #region Public and Protected Methods

        #region from baseclass CsvDataImporter

        /// <summary>
        /// Gets the order of header row in csv-file.
        /// </summary>
        /// <returns>
        /// The order of header row.
        /// </returns>
        protected override string[] GetFirstRowPropertiesArray()
        {
            // Nine titles, matching the column count given to the base constructor; the order is
            // the column order read by index in GetImportItemFromArray.
            var firstRowTitle = new List<string>(9);

            // Save the currentThread culture.
            var currentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            // German titles are expected regardless of the user's interface language, so a file
            // checks the same on any machine.
            var germanCulture = System.Globalization.CultureInfo.GetCultureInfo("de");
            System.Threading.Thread.CurrentThread.CurrentUICulture = germanCulture;
            // The first six titles come from the mechanical component resources and the last three
            // from the general component resources; a rename in either set changes the header a
            // file must carry.
            firstRowTitle.Add($"{LocalizedMechanicalComponent.PropertyNames.ResourceManager.GetString("Id", CultureInfo.InvariantCulture)}");
            firstRowTitle.Add($"{LocalizedMechanicalComponent.PropertyNames.ResourceManager.GetString("Position", CultureInfo.InvariantCulture)}");
            firstRowTitle.Add($"{LocalizedMechanicalComponent.PropertyNames.ResourceManager.GetString("Article", CultureInfo.InvariantCulture)}");
            firstRowTitle.Add($"{LocalizedMechanicalComponent.PropertyNames.ResourceManager.GetString("AlternativeArticle", CultureInfo.InvariantCulture)}");
            firstRowTitle.Add($"{LocalizedMechanicalComponent.PropertyNames.ResourceManager.GetString("Count", CultureInfo.InvariantCulture)}");
            firstRowTitle.Add($"{LocalizedMechanicalComponent.PropertyNames.ResourceManager.GetString("CylinderNumber", CultureInfo.InvariantCulture)}");
            // Description1, Description2 and Note come from the shared component resources, not
            // the mechanical ones.
            firstRowTitle.Add($"{LocalizedComponent.PropertyNames.ResourceManager.GetString("Description1", CultureInfo.InvariantCulture)}");
            firstRowTitle.Add($"{LocalizedComponent.PropertyNames.ResourceManager.GetString("Description2", CultureInfo.InvariantCulture)}");
            firstRowTitle.Add($"{LocalizedComponent.PropertyNames.ResourceManager.GetString("Note", CultureInfo.InvariantCulture)}");

            // Restore the original currentThread culture.
            System.Threading.Thread.CurrentThread.CurrentUICulture = currentCulture;

            // An exception in a lookup above would skip the restore and leave the thread in
            // German.
            return firstRowTitle.ToArray();
        }

        /// <summary>
        /// Additional validation to determine whether a row from csv file can be imported or not into a database.
        /// </summary>
        /// <returns></returns>
        protected override bool AdditionalValidation()
        {
            // No extra per-row checks; every row is accepted.
            return true;
        }

        /// <summary>
        /// Prepares data to be added into a database.
        /// </summary>
        protected override void PrepareDataToImport()
        {
            // Rows are turned into items in file order; one bad number throws and stops the whole
            // loop.
            foreach (var currRowStrings in this.DataFromFile)
            {
                // Each row must have at least 9 cells, otherwise indexing throws.
                var importItemComponent = this.GetImportItemFromArray(currRowStrings);
                this.DataToImport.Add(importItemComponent);
            }
        }
        #endregion

        #endregion
        #region Methods

        /// <summary>
        /// Gets an item to import from a given array of data.
        /// </summary>
        /// <param name="data">Mechanical component as a presented string.</param>
        /// <returns>An <see cref="MechanicalComponent"/> to import filled with information from the given data.</returns>
        private ImportItem<MechanicalComponent> GetImportItemFromArray(string[] data)
        {
            // Blank cells map to null for text and to 0 for Id, Count and CylinderNumber, so a
            // blank Count imports as 0, not as missing. Non-numeric text in those three columns
            // makes int.Parse throw, and "1.5" or "1,000" are rejected as well.
            var mechanicalComponentItem = new ImportItem<MechanicalComponent>
            {
                ObjectToImport = new MechanicalComponent
                {
                    Id = string.IsNullOrWhiteSpace(data[0]) ? 0 : int.Parse(data[0], CultureInfo.InvariantCulture),
                    ForeignPosition = string.IsNullOrWhiteSpace(data[1]) ? null : data[1],
                    ArticleNumber = string.IsNullOrWhiteSpace(data[2]) ? null : data[2],
                    AlternativeArticle = string.IsNullOrWhiteSpace(data[3]) ? null : data[3],
                    Count = string.IsNullOrWhiteSpace(data[4]) ? 0 : int.Parse(data[4], CultureInfo.InvariantCulture),
                    CylinderNumber = string.IsNullOrWhiteSpace(data[5]) ? 0 : int.Parse(data[5], CultureInfo.InvariantCulture),
                    Description1 = string.IsNullOrWhiteSpace(data[6]) ? null : data[6],
                    Description2 = string.IsNullOrWhiteSpace(data[7]) ? null : data[7],
                    Note = string.IsNullOrWhiteSpace(data[8]) ? null : data[8],
                    LockingplanId = lockingPlanId
                },
                Purpose = ImportItemPurpose.Add
            };

            // Always marked AddToDatabase; an Id of 0 marks a row given without an Id.
            return mechanicalComponentItem;
        }

        #endregion
    }
}
