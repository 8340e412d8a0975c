/*
 * Builds entry-point import items from a thirteen-column CSV file. The header titles come from the
 * localized entry-point resources, one per column in the order the row mapper expects. Each row
 * held in DataFromFile becomes an ImportItem<EntryPoint> marked Add. Every row's hierarchy is
 * resolved through ImportHierarchyHelper against the same shared hierarchy list and locking-plan
 * id supplied at construction.
 */
using Autofac;

using System;
using System.Collections.Generic;
using System.Globalization;

using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;

using LocalizedEntryPoint = ObroRio.EasyAccess.Common.Localization.Model.EntryPoint;

using Utility.Logging;

namespace ObroRio.EasyAccess.ImportExport.Services.Import
{
    /// <summary>
    /// Data import from csv-file to table <see cref="EntryPoint"/>.
    /// </summary>
    public class EntryPointCsvDataImporter : CsvDataAnalyzer<EntryPoint>
    {
        #region Constants and Fields
        /// <summary>
        /// Handed unchanged to ImportHierarchyHelper.ImportHierarchy for every row, so all rows
        /// resolve their hierarchy against one shared collection.
        /// </summary>
        private readonly ICollection<Hierarchy> hierarchyList;
        /// <summary>
        /// Used twice per row: passed to the hierarchy helper and written to the entry point's
        /// LockingplanId.
        /// </summary>
        private readonly int lockingPlanId;
        #endregion
        #region Constructors
        /// <summary>
        /// Initialize a new instance of <see cref="EntryPointCsvDataImporter"/>.
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="existingHierarchyList"></param>
        /// <param name="lockingPlanId"></param>
        public EntryPointCsvDataImporter(string filePath, ICollection<Hierarchy> existingHierarchyList, int lockingPlanId)
            : base(filePath, 13)
        {
            // Only the reference is stored, so later changes to the caller's collection are
            // visible to rows mapped afterwards.
            hierarchyList = existingHierarchyList;
            this.lockingPlanId = lockingPlanId;
        }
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
            // The capacity of 13 matches the column count passed to the base constructor and the
            // thirteen titles added below.
            var firstRowTitle = new List<string>(13);

            // Save the currentThread culture.
            var currentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            // The thread's UI culture is set to this culture until it is restored after all
            // thirteen titles have been read.
            var germanCulture = System.Globalization.CultureInfo.GetCultureInfo("de");
            System.Threading.Thread.CurrentThread.CurrentUICulture = germanCulture;

            // The order of these calls fixes the column order, and GetImportItemFromArray reads
            // cells by the same positions. Id is cell 0. PropertyName, BuildingName, FloorName and
            // TenantCompany are cells 1 to 4, which feed the hierarchy. DoorNumber through Note
            // are cells 5 to 12.
            firstRowTitle.Add($"{LocalizedEntryPoint.PropertyNames.ResourceManager.GetString("Id", CultureInfo.InvariantCulture)}");
            firstRowTitle.Add($"{LocalizedEntryPoint.PropertyNames.ResourceManager.GetString("PropertyName", CultureInfo.InvariantCulture)}");
            firstRowTitle.Add($"{LocalizedEntryPoint.PropertyNames.ResourceManager.GetString("BuildingName", CultureInfo.InvariantCulture)}");
            firstRowTitle.Add($"{LocalizedEntryPoint.PropertyNames.ResourceManager.GetString("FloorName", CultureInfo.InvariantCulture)}");
            firstRowTitle.Add($"{LocalizedEntryPoint.PropertyNames.ResourceManager.GetString("TenantCompany", CultureInfo.InvariantCulture)}");
            firstRowTitle.Add($"{LocalizedEntryPoint.PropertyNames.ResourceManager.GetString("DoorNumber", CultureInfo.InvariantCulture)}");
            firstRowTitle.Add($"{LocalizedEntryPoint.PropertyNames.ResourceManager.GetString("RoomName", CultureInfo.InvariantCulture)}");
            firstRowTitle.Add($"{LocalizedEntryPoint.PropertyNames.ResourceManager.GetString("Type", CultureInfo.InvariantCulture)}");
            firstRowTitle.Add($"{LocalizedEntryPoint.PropertyNames.ResourceManager.GetString("Info", CultureInfo.InvariantCulture)}");
            firstRowTitle.Add($"{LocalizedEntryPoint.PropertyNames.ResourceManager.GetString("Side", CultureInfo.InvariantCulture)}");
            firstRowTitle.Add($"{LocalizedEntryPoint.PropertyNames.ResourceManager.GetString("LockType", CultureInfo.InvariantCulture)}");
            firstRowTitle.Add($"{LocalizedEntryPoint.PropertyNames.ResourceManager.GetString("Accessories", CultureInfo.InvariantCulture)}");
            firstRowTitle.Add($"{LocalizedEntryPoint.PropertyNames.ResourceManager.GetString("Note", CultureInfo.InvariantCulture)}");

            // Restore the original currentThread culture.
            System.Threading.Thread.CurrentThread.CurrentUICulture = currentCulture;

            // A missing resource key makes GetString return null, and interpolating null gives an
            // empty string, so every slot holds a string.
            return firstRowTitle.ToArray();
        }

        /// <summary>
        /// Additional validation to determine whether a row from csv file can be imported or not into a database.
        /// </summary>
        /// <returns></returns>
        protected override bool AdditionalValidation()
        {
            // Accepts every row, so no row is rejected here beyond what the base class checks.
            return true;
        }

        /// <summary>
        /// Prepares data to be added into a database.
        /// </summary>
        protected override void PrepareDataToImport()
        {
            // Produces one import item per row, in file order. If there are no rows, nothing is
            // added.
            foreach (var currRowStrings in this.DataFromFile)
            {
                var importItemEntryPoint = this.GetImportItemFromArray(currRowStrings);
                this.DataToImport.Add(importItemEntryPoint);
            }
        }
        #endregion

        #endregion
        #region Methods

        /// <summary>
        /// Gets an item to import from a given array of data.
        /// </summary>
        /// <param name="data">Entry point as a presented string.</param>
        /// <returns>An EntryPoint to import filled with information from the given data.</returns>
        private ImportItem<EntryPoint> GetImportItemFromArray(string[] data)
        {
            // Empty or whitespace-only cells become null for text fields and 0 for Id. For
            // example, "42" gives Id 42 and "  " gives 0. A non-numeric Id such as "4a" makes
            // int.Parse throw FormatException, and a value beyond the int range throws
            // OverflowException. A row with fewer than 13 cells throws IndexOutOfRangeException.
            // Every item is marked Add whatever its Id.
            var entryPointItem = new ImportItem<EntryPoint>
            {
                ObjectToImport = new EntryPoint
                {
                    Id = string.IsNullOrWhiteSpace(data[0]) ? 0 : int.Parse(data[0], CultureInfo.InvariantCulture),
                    Hierarchy = ImportHierarchyHelper.ImportHierarchy(
                                            string.IsNullOrWhiteSpace(data[1]) ? null : data[1],
                                            string.IsNullOrWhiteSpace(data[2]) ? null : data[2],
                                            string.IsNullOrWhiteSpace(data[3]) ? null : data[3],
                                            string.IsNullOrWhiteSpace(data[4]) ? null : data[4],
                                            this.lockingPlanId,
                                            hierarchyList),
                    DoorNumber = string.IsNullOrWhiteSpace(data[5]) ? null : data[5],
                    RoomName = string.IsNullOrWhiteSpace(data[6]) ? null : data[6],
                    Type = string.IsNullOrWhiteSpace(data[7]) ? null : data[7],
                    Info = string.IsNullOrWhiteSpace(data[8]) ? null : data[8],
                    Side = string.IsNullOrWhiteSpace(data[9]) ? null : data[9],
                    LockType = string.IsNullOrWhiteSpace(data[10]) ? null : data[10],
                    Accessories = string.IsNullOrWhiteSpace(data[11]) ? null : data[11],
                    Note = string.IsNullOrWhiteSpace(data[12]) ? null : data[12],
                    LockingplanId = lockingPlanId
                },

                Purpose = ImportItemPurpose.Add
            };

            // The item is not stored here; PrepareDataToImport adds it to DataToImport.
            return entryPointItem;
        }
        #endregion
    }
}
