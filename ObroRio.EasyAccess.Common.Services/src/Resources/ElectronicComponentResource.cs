/*
 * Caches id-to-name tables for ten component lookup types and either hands them out or turns an id
 * into localized text. The static constructor fills every table once, and the fields are readonly
 * and assigned only there. Each Get method returns one cached table. Each Localize method looks an
 * id up in one table and passes the found name to GetLocalization in ResourceExtensions, which
 * uses that name as the key into the caller's ResourceManager.
 */
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Helpers;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;

namespace ObroRio.EasyAccess.Common.Services.Resources
{
    public static class ElectronicComponentResource
    {
        /// <summary>
        /// Maps each functional status id to its stored name; during localization that name serves
        /// as the resource key.
        /// </summary>
        private static readonly IReadOnlyDictionary<int, string> PreloadedComponentFunctionalStatuses;

        private static readonly IReadOnlyDictionary<int, string> PreloadedFreepassModes;

        private static readonly IReadOnlyDictionary<int, string> PreloadedBatteryOffStatues;

        private static readonly IReadOnlyDictionary<int, string> PreloadedCylinderTypes;

        private static readonly IReadOnlyDictionary<int, string> PreloadedCylinderModels;

        private static readonly IReadOnlyDictionary<int, string> PreloadedMountingTypes;

        private static readonly IReadOnlyDictionary<int, string> PreloadedSoftwareConfigurations;

        private static readonly IReadOnlyDictionary<int, string> PreloadedBatteryStatuses;

        private static readonly IReadOnlyDictionary<int, string> PreloadedTimeZoneStates;

        private static readonly IReadOnlyDictionary<int, string> PreloadedValidationModes;

        /// <summary>
        /// Runs once, before the class is first used; if any GetTableIdToNameMapping call throws,
        /// the runtime raises TypeInitializationException and every later use of the class fails as
        /// well.
        /// </summary>
        static ElectronicComponentResource()
        {
            PreloadedComponentFunctionalStatuses = StaticTableHelper.GetTableIdToNameMapping(typeof(ComponentFunctionalStatus));
            PreloadedFreepassModes = StaticTableHelper.GetTableIdToNameMapping(typeof(FreepassMode));
            PreloadedBatteryOffStatues = StaticTableHelper.GetTableIdToNameMapping(typeof(BatteryOffStatus));
            PreloadedCylinderTypes = StaticTableHelper.GetTableIdToNameMapping(typeof(CylinderType));
            PreloadedCylinderModels = StaticTableHelper.GetTableIdToNameMapping(typeof(CylinderModel));
            PreloadedMountingTypes = StaticTableHelper.GetTableIdToNameMapping(typeof(CylinderMountingType));
            PreloadedSoftwareConfigurations = StaticTableHelper.GetTableIdToNameMapping(typeof(SoftwareConfiguration));
            PreloadedBatteryStatuses = StaticTableHelper.GetTableIdToNameMapping(typeof(BatteryStatus));
            PreloadedTimeZoneStates = StaticTableHelper.GetTableIdToNameMapping(typeof(TimeZoneState));
            PreloadedValidationModes = StaticTableHelper.GetTableIdToNameMapping(typeof(ValidationMode));
        }


        /// <summary>
        /// Returns the shared cached instance, so every caller gets the same object rather than a
        /// copy.
        /// </summary>
        public static IReadOnlyDictionary<int, string> GetComponentFunctionalStatus()
        {
            return PreloadedComponentFunctionalStatuses;
        }

        public static IReadOnlyDictionary<int, string> GetBatteryStatus()
        {
            return PreloadedBatteryStatuses;
        }

        /// <summary>
        /// Unlike the other getters, this copies the cached table into a new Dictionary on each
        /// call, so every caller receives a separate object.
        /// </summary>
        public static IReadOnlyDictionary<int, string> GetBatteryOffStatus()
        {
            return PreloadedBatteryOffStatues.ToDictionary(e => e.Key, e => e.Value);
        }

        public static IReadOnlyDictionary<int, string> GetCylinderTypes()
        {
            return PreloadedCylinderTypes;
        }

        public static IReadOnlyDictionary<int, string> GetCylinderModels()
        {
            return PreloadedCylinderModels;
        }

        public static IReadOnlyDictionary<int, string> GetCylinderMountingTypes()
        {
            return PreloadedMountingTypes;
        }

        public static IReadOnlyDictionary<int, string> GetSoftwareConfigurations()
        {
            return PreloadedSoftwareConfigurations;
        }

        public static IReadOnlyDictionary<int, string> GetFreepassModes()
        {
            return PreloadedFreepassModes;
        }

        public static IReadOnlyDictionary<int, string> GetTimeZoneStates()
        {
            return PreloadedTimeZoneStates;
        }

        public static IReadOnlyDictionary<int, string> GetValidationModes()
        {
            return PreloadedValidationModes;
        }

        /// <summary>
        /// Gives an empty string when the id is not in the table. Otherwise it gives the resource
        /// string named by the table entry, or that name itself when the resource manager has no
        /// such entry; for example, an id absent from the table yields "". A null resourceManager
        /// throws NullReferenceException once a matching id is found.
        /// </summary>
        public static string LocalizeComponentFunctionalStatus(int functionalStatusId, System.Resources.ResourceManager resourceManager)
        {
            return PreloadedComponentFunctionalStatuses.GetLocalization(functionalStatusId, resourceManager, string.Empty);
        }

        /// <summary>
        /// Same lookup and same empty-string fallback as the functional status method, against the
        /// battery status table.
        /// </summary>
        public static string LocalizeBatteryStatus(int batteryStatusId, System.Resources.ResourceManager resourceManager)
        {
            return PreloadedBatteryStatuses.GetLocalization(batteryStatusId, resourceManager, string.Empty);
        }

        public static string LocalizeBatteryOffStatus(int batteryOffStatusId, System.Resources.ResourceManager resourceManager)
        {
            return PreloadedBatteryOffStatues.GetLocalization(batteryOffStatusId, resourceManager, string.Empty);
        }

        public static string LocalizeCylinderType(int cylinderTypeId, System.Resources.ResourceManager resourceManager)
        {
            return PreloadedCylinderTypes.GetLocalization(cylinderTypeId, resourceManager, string.Empty);
        }

        public static string LocalizeCylinderModel(int cylinderModelId, System.Resources.ResourceManager resourceManager)
        {
            return PreloadedCylinderModels.GetLocalization(cylinderModelId, resourceManager, string.Empty);
        }

        public static string LocalizeCylinderMountingType(int cylinderMountingTypeId, System.Resources.ResourceManager resourceManager)
        {
            return PreloadedMountingTypes.GetLocalization(cylinderMountingTypeId, resourceManager, string.Empty);
        }

        public static string LocalizeSoftwareConfiguration(int softwareConfigurationId, System.Resources.ResourceManager resourceManager)
        {
            return PreloadedSoftwareConfigurations.GetLocalization(softwareConfigurationId, resourceManager, string.Empty);
        }

        public static string LocalizeFreePassMode(int freePassModeId, System.Resources.ResourceManager resourceManager)
        {
            return PreloadedFreepassModes.GetLocalization(freePassModeId, resourceManager, string.Empty);
        }

        public static string LocalizeTimeZoneState(int timeZoneStateId, System.Resources.ResourceManager resourceManager)
        {
            return PreloadedTimeZoneStates.GetLocalization(timeZoneStateId, resourceManager, string.Empty);
        }

        /// <summary>
        /// Extension on any read-only int-to-string map, not only the cached tables, that builds a
        /// mutable Dictionary copy. ToDictionary throws ArgumentNullException on a null source.
        /// Keys cannot collide, because they come from an existing dictionary.
        /// </summary>
        public static IDictionary<int, string> ToDict(this IReadOnlyDictionary<int, string> readOnlyDictionary)
        {
            return readOnlyDictionary.ToDictionary(e => e.Key, e => e.Value);
        }
    }
}
