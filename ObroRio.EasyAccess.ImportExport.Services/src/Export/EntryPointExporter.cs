/*
 * Exports the entry points of the current locking plan by filling in the hooks of
 * EntityExporterBase. LoadEntityList supplies the rows, CollectProperties the column headers and
 * GetValuesArray one row of text per entry point. Headers and values are two parallel lists of
 * thirteen entries, so which column a value lands in depends only on its position in each list.
 * The logger, logging manager and progress indicator are passed straight through to the base
 * class.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using Utility.Logging;
using EntryPointPropertyNames = ObroRio.EasyAccess.Common.Localization.Model.EntryPoint.PropertyNames;

namespace ObroRio.EasyAccess.ImportExport.Services.Export
{
    public class EntryPointExporter : EntityExporterBase<EntryPoint>
    {
        /// <summary>
        /// Source of the entities to export; set once in the constructor and non-null from then on.
        /// </summary>
        private readonly IEntryPointsManager entryPointManager;
        
        /// <summary>
        /// Entry-point-specific texts for the success and failure outcomes, supplied to the base
        /// class through its overridable properties.
        /// </summary>
        protected override string ExportSuccessfulMessage { get { return EntryPointExportStrings.ExportSuccessful; } }

        protected override string ExportFailedMessage { get { return EntryPointExportStrings.ExportFailed; } }
        
        public EntryPointExporter(IEntryPointsManager entryPointManager, ILogger logger, ILoggingManager loggingManager, IProgressIndicator progress) :
            base(logger, loggingManager, progress)
        {
            // Rejecting a missing manager here means LoadEntityList cannot later fail with a null
            // reference.
            if (entryPointManager == null) throw new ArgumentNullException("entryPointManager");

            this.entryPointManager = entryPointManager;
        }

        protected override IList<EntryPoint> LoadEntityList()
        {
            // Only entry points of the locking plan that the manager treats as current are
            // exported, so the result depends on which plan is current when the export runs.
            return entryPointManager.GetEntryPointsForCurrentLockingPlan();
        }

        protected override string[] CollectProperties()
        {
            // Each header reads "invariant resource text ( property text )"; for example,
            // invariant text Id and property text Kennung give "Id ( Kennung )". The order here
            // must stay in step with GetValuesArray, and the capacity 13 matches the entry count
            // so the list never grows.
            return new List<string>(13)
            { 
                string.Format("{0} ( {1} )", EntryPointPropertyNames.ResourceManager.GetString("Id", CultureInfo.InvariantCulture), EntryPointPropertyNames.Id),
                string.Format("{0} ( {1} )", EntryPointPropertyNames.ResourceManager.GetString("PropertyName", CultureInfo.InvariantCulture), EntryPointPropertyNames.PropertyName),
                string.Format("{0} ( {1} )", EntryPointPropertyNames.ResourceManager.GetString("BuildingName", CultureInfo.InvariantCulture), EntryPointPropertyNames.BuildingName),
                string.Format("{0} ( {1} )", EntryPointPropertyNames.ResourceManager.GetString("FloorName", CultureInfo.InvariantCulture), EntryPointPropertyNames.FloorName),
                string.Format("{0} ( {1} )", EntryPointPropertyNames.ResourceManager.GetString("TenantCompany", CultureInfo.InvariantCulture), EntryPointPropertyNames.TenantCompany),
                string.Format("{0} ( {1} )", EntryPointPropertyNames.ResourceManager.GetString("DoorNumber", CultureInfo.InvariantCulture), EntryPointPropertyNames.DoorNumber),
                string.Format("{0} ( {1} )", EntryPointPropertyNames.ResourceManager.GetString("RoomName", CultureInfo.InvariantCulture), EntryPointPropertyNames.RoomName),
                string.Format("{0} ( {1} )", EntryPointPropertyNames.ResourceManager.GetString("Type", CultureInfo.InvariantCulture), EntryPointPropertyNames.Type),
                string.Format("{0} ( {1} )", EntryPointPropertyNames.ResourceManager.GetString("Info", CultureInfo.InvariantCulture), EntryPointPropertyNames.Info),
                string.Format("{0} ( {1} )", EntryPointPropertyNames.ResourceManager.GetString("Side", CultureInfo.InvariantCulture), EntryPointPropertyNames.Side),
                string.Format("{0} ( {1} )", EntryPointPropertyNames.ResourceManager.GetString("LockType", CultureInfo.InvariantCulture), EntryPointPropertyNames.LockType),
                string.Format("{0} ( {1} )", EntryPointPropertyNames.ResourceManager.GetString("Accessories", CultureInfo.InvariantCulture), EntryPointPropertyNames.Accessories),
                string.Format("{0} ( {1} )", EntryPointPropertyNames.ResourceManager.GetString("Note", CultureInfo.InvariantCulture), EntryPointPropertyNames.Note)
            }.ToArray();
        }

        protected override string[] GetValuesArray(EntryPoint entryPoint)
        {
            // Columns two to five come from the hierarchy names at levels 0 to 3 and fill the
            // PropertyName, BuildingName, FloorName and TenantCompany headers in that order, so
            // reordering either list shifts every later column. Id uses the invariant culture so
            // its text does not depend on the machine's culture settings.
            return new List<string>(13)
            {
                entryPoint.Id.ToString(CultureInfo.InvariantCulture),
                entryPoint.GetHierarchyNameAtLevel(0),
                entryPoint.GetHierarchyNameAtLevel(1),
                entryPoint.GetHierarchyNameAtLevel(2),
                entryPoint.GetHierarchyNameAtLevel(3),
                entryPoint.DoorNumber,
                entryPoint.RoomName,
                entryPoint.Type,
                entryPoint.Info,
                entryPoint.Side,
                entryPoint.LockType,
                entryPoint.Accessories,
                entryPoint.Note
            }.ToArray();
        }
    }
}
