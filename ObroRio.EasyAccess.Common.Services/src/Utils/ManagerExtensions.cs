using System.Collections.Generic;
using System.Resources;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.SeaNet;

namespace ObroRio.EasyAccess.Common.Services.Utils
{
    /// <summary>
    /// Provides methods helpful when using the different managers.
    /// <para>Use together with the manager's static methods only.</para>
    /// </summary>
    public static class ManagerExtensions
    {
        /// <summary>
        /// Gets the localization for the passed <paramref name="componentStatusKey"/>.
        /// </summary>
        /// <param name="componentsManager">The component manager.</param>
        /// <param name="componentStatusKey">The status key to get the localization for.</param>
        /// <returns>The localization for the <paramref name="componentStatusKey"/> if found; otherwise <c>null</c>.</returns>
        public static string GetComponentStatusLocalization(this IComponentsManager componentsManager, int componentStatusKey)
        {
            // Unlike the other lookups, a missing key gives null here and the text is not passed
            // through the resource manager.
            return componentsManager.GetComponentStatusIdsAndNames(refresh: false).TryGetValue(componentStatusKey, out var result)
                ? result
                : null;
        }

        /// <summary>
        /// Gets the localization for the passed <paramref name="componentFunctionalStatus"/>.
        /// </summary>
        /// <param name="componentsManager">The component manager.</param>
        /// <param name="componentFunctionalStatus">The key to get the localization for.</param>
        /// <param name="resourceManager">The instance of <see cref="ResourceManager"/> to get the localized value.</param>
        /// <returns>The localization for the <paramref name="componentFunctionalStatus"/> if found; otherwise an empty string.</returns>
        public static string GetComponentFunctionalStatusLocalization(this IComponentsManager componentsManager, int? componentFunctionalStatus, ResourceManager resourceManager)
        {
            // A null status gives an empty string without reading the lookup table.
            return componentFunctionalStatus.HasValue
                ? componentsManager.GetComponentFunctionalStatusIdsAndNames().GetLocalization(componentFunctionalStatus.Value, resourceManager)
                : string.Empty;
        }

        /// <summary>
        /// Gets the localization for the passed <paramref name="freepassMode"/>.
        /// </summary>
        /// <param name="componentsManager">The component manager.</param>
        /// <param name="freepassMode">The key to get the localization for.</param>
        /// <param name="resourceManager">The instance of <see cref="ResourceManager"/> to get the localized value.</param>
        /// <returns>The localization for the <paramref name="freepassMode"/> if found; otherwise an empty string.</returns>
        public static string GetFreepassModeLocalization(this IComponentsManager componentsManager, int? freepassMode, ResourceManager resourceManager)
        {
            // The lookup result is a key code that is translated through the resource manager;
            // unknown ids give an empty string.
            return freepassMode.HasValue
                ? componentsManager.GetFreepassModeIdsAndNames().GetLocalization(freepassMode.Value, resourceManager)
                : string.Empty;
        }

        /// <summary>
        /// Gets the localization for the passed <paramref name="freepassMode"/>.
        /// </summary>
        /// <param name="componentsManager">The component manager.</param>
        /// <param name="freepassMode">The key to get the localization for.</param>
        /// <param name="resourceManager">The instance of <see cref="ResourceManager"/> to get the localized value.</param>
        /// <returns>The localization for the <paramref name="freepassMode"/> if found; otherwise an empty string.</returns>
        public static string GetFreepassModeLocalization(this IChangeHandlerManager componentsManager, int? freepassMode, ResourceManager resourceManager)
        {
            // Same lookup as the components manager overload, for callers holding a change handler
            // manager.
            return freepassMode.HasValue
                ? componentsManager.GetFreepassModeIdsAndNames().GetLocalization(freepassMode.Value, resourceManager)
                : string.Empty;
        }

        /// <summary>
        /// Gets the localization for the passed <paramref name="cylinderTypes"/>.
        /// </summary>
        /// <param name="componentsManager">The component manager.</param>
        /// <param name="cylinderTypes">The key to get the localization for.</param>
        /// <param name="resourceManager">The instance of <see cref="ResourceManager"/> to get the localized value.</param>
        /// <returns>The localization for the <paramref name="cylinderTypes"/> if found; otherwise an empty string.</returns>
        public static string GetCylinderTypeLocalization(this IComponentsManager componentsManager, int? cylinderTypes, ResourceManager resourceManager)
        {
            // A null value gives an empty string; an id missing from the table gives an empty
            // string too.
            return cylinderTypes.HasValue
                ? componentsManager.GetCylinderTypesIdsAndNames().GetLocalization(cylinderTypes.Value, resourceManager)
                : string.Empty;
        }

        /// <summary>
        /// Gets the localization for the passed <paramref name="cylinderModel"/>.
        /// </summary>
        /// <param name="componentsManager">The component manager.</param>
        /// <param name="cylinderModel">The key to get the localization for.</param>
        /// <param name="resourceManager">The instance of <see cref="ResourceManager"/> to get the localized value.</param>
        /// <returns>The localization for the <paramref name="cylinderModel"/> if found; otherwise an empty string.</returns>
        public static string GetCylinderModelLocalization(this IComponentsManager componentsManager, int? cylinderModel, ResourceManager resourceManager)
        {
            // A null model gives an empty string; a known id is translated via its resource key
            // code.
            return cylinderModel.HasValue
                ? componentsManager.GetCylinderModelsIdsAndNames().GetLocalization(cylinderModel.Value, resourceManager)
                : string.Empty;
        }

        /// <summary>
        /// Gets the localization for the passed <paramref name="cylinderMountingType"/>.
        /// </summary>
        /// <param name="componentsManager">The component manager.</param>
        /// <param name="cylinderMountingType">The key to get the localization for.</param>
        /// <param name="resourceManager">The instance of <see cref="ResourceManager"/> to get the localized value.</param>
        /// <returns>The localization for the <paramref name="cylinderMountingType"/> if found; otherwise an empty string.</returns>
        public static string GetCylinderMountingTypeLocalization(this IComponentsManager componentsManager, int? cylinderMountingType, ResourceManager resourceManager)
        {
            // A null mounting type gives an empty string; unknown ids also give an empty string.
            return cylinderMountingType.HasValue
                ? componentsManager.GetCylinderMountingTypesIdsAndNames().GetLocalization(cylinderMountingType.Value, resourceManager)
                : string.Empty;
        }

        /// <summary>
        /// Gets the localization for the passed <paramref name="softwareConfiguration"/>.
        /// </summary>
        /// <param name="componentsManager">The component manager.</param>
        /// <param name="softwareConfiguration">The key to get the localization for.</param>
        /// <param name="resourceManager">The instance of <see cref="ResourceManager"/> to get the localized value.</param>
        /// <returns>The localization for the <paramref name="softwareConfiguration"/> if found; otherwise an empty string.</returns>
        public static string GetSoftwareConfigurationLocalization(this IComponentsManager componentsManager, int? softwareConfiguration, ResourceManager resourceManager)
        {
            // A null configuration gives an empty string; unknown ids also give an empty string.
            return softwareConfiguration.HasValue
                ? componentsManager.GetSoftwareConfigurationsIdsAndNames().GetLocalization(softwareConfiguration.Value, resourceManager)
                : string.Empty;
        }

        /// <summary>
        /// Gets the localization for the passed <paramref name="batteryOffStatus"/>.
        /// </summary>
        /// <param name="componentsManager">The component manager.</param>
        /// <param name="batteryOffStatus">The key to get the localization for.</param>
        /// <param name="resourceManager">The instance of <see cref="ResourceManager"/> to get the localized value.</param>
        /// <returns>The localization for the <paramref name="batteryOffStatus"/> if found; otherwise an empty string.</returns>
        public static string GetBatteryOffStatusLocalization(this IComponentsManager componentsManager, int? batteryOffStatus, ResourceManager resourceManager)
        {
            // A null battery off status gives an empty string; unknown ids also give an empty
            // string.
            return batteryOffStatus.HasValue
                ? componentsManager.GetBatteryOffStatusIdsAndNames().GetLocalization(batteryOffStatus.Value, resourceManager)
                : string.Empty;
        }

        /// <summary>
        /// Gets the localization for the passed <paramref name="batteryStatusId"/>.
        /// </summary>
        /// <param name="componentsManager">The component manager.</param>
        /// <param name="batteryStatusId">The key to get the localization for.</param>
        /// <param name="resourceManager">The instance of <see cref="ResourceManager"/> to get the localized value.</param>
        /// <returns>The localization for the <paramref name="batteryStatusId"/> if found; otherwise an empty string.</returns>
        public static string GetBatteryStatusLocalization(this IComponentsManager componentsManager, int? batteryStatusId, ResourceManager resourceManager)
        {
            // A null battery status gives an empty string; unknown ids also give an empty string.
            return batteryStatusId.HasValue
                ? componentsManager.GetBatteryStatusIdsAndNames().GetLocalization(batteryStatusId.Value, resourceManager)
                : string.Empty;
        }

        /// <summary>
        /// Gets the localization for the passed <paramref name="validationModeId"/>.
        /// </summary>
        /// <param name="componentsManager">The component manager.</param>
        /// <param name="validationModeId">The key to get the localization for.</param>
        /// <param name="resourceManager">The instance of <see cref="ResourceManager"/> to get the localized value.</param>
        /// <returns>The localization for the <paramref name="validationModeId"/> if found; otherwise an empty string.</returns>
        public static string GetValidationModeLocalization(this IComponentsManager componentsManager, int? validationModeId, ResourceManager resourceManager)
        {
            // A null validation mode gives an empty string; unknown ids also give an empty string.
            return validationModeId.HasValue
                ? componentsManager.GetValidationModeIdsAndNames().GetLocalization(validationModeId.Value, resourceManager)
                : string.Empty;
        }

        /// <summary>
        /// Gets the localization for the passed <paramref name="timeZoneState"/>.
        /// </summary>
        /// <param name="timeZoneManager">The time zone manager.</param>
        /// <param name="timeZoneState">The key to get the localization for.</param>
        /// <param name="resourceManager">The instance of <see cref="ResourceManager"/> to get the localized value.</param>
        /// <param name="notExistingValue">The value returned if <paramref name="timeZoneState"/> was not found.</param>
        /// <returns>The localization for the <paramref name="timeZoneState"/> if found; otherwise an empty string.</returns>
        public static string GetTimeZoneStateLocalization(this ITimeZoneManager timeZoneManager, int? timeZoneState, ResourceManager resourceManager, string notExistingValue)
        {
            // Only here can the caller choose the text for an unknown id; a null state still gives
            // an empty string.
            return timeZoneState.HasValue
                ? timeZoneManager.GetTimeZoneStateIdsAndNames(refresh: false).GetLocalization(timeZoneState.Value, resourceManager, notExistingValue)
                : string.Empty;
        }

        /// <summary>
        /// Gets the localization for the passed <paramref name="userRoleKey"/>.
        /// </summary>
        /// <param name="usersManager">The users manager.</param>
        /// <param name="userRoleKey">The key to get the localization for.</param>
        /// <param name="resourceManager">The instance of <see cref="ResourceManager"/> to get the localized value.</param>
        /// <returns>The localization for the <paramref name="userRoleKey"/> if found; otherwise an empty string.</returns>
        public static string GetRoleLocalization(this IUserManager usersManager, int userRoleKey, ResourceManager resourceManager)
        {
            // The key is not nullable, so the lookup always runs; unknown roles give an empty
            // string.
            return usersManager.GetRoleIdsAndNames(refresh: false)
                .GetLocalization(userRoleKey, resourceManager);
        }

        /// <summary>
        /// Gets the localization for the passed <paramref name="mediaFunctionalStatus"/>.
        /// </summary>
        /// <param name="mediaManager">The medium manager.</param>
        /// <param name="mediaFunctionalStatus">The key to get the localization for.</param>
        /// <param name="resourceManager">The instance of <see cref="ResourceManager"/> to get the localized value.</param>
        /// <returns>The localization for the <paramref name="mediaFunctionalStatus"/> if found; otherwise an empty string.</returns>
        public static string GetMediaFunctionalStatusLocalization(this IMediaManager mediaManager, int? mediaFunctionalStatus, ResourceManager resourceManager)
        {
            // A null media status gives an empty string; unknown ids also give an empty string.
            return mediaFunctionalStatus.HasValue
                ? mediaManager.GetFunctionalStatusIdsAndNames().GetLocalization(mediaFunctionalStatus.Value, resourceManager)
                : string.Empty;
        }

        /// <summary>
        /// Gets the localization for the passed <paramref name="mediaKeyType"/>.
        /// </summary>
        /// <param name="mediaManager">The medium manager.</param>
        /// <param name="mediaKeyType">The key to get the localization for.</param>
        /// <param name="resourceManager">The instance of <see cref="ResourceManager"/> to get the localized value.</param>
        /// <returns>The localization for the <paramref name="mediaKeyType"/> if found; otherwise an empty string.</returns>
        public static string GetMediaKeyTypeLocalization(this IMediaManager mediaManager, int? mediaKeyType, ResourceManager resourceManager)
        {
            // A null key type gives an empty string; unknown ids also give an empty string.
            return mediaKeyType.HasValue
                ? mediaManager.GetKeyTypeIdsAndName().GetLocalization(mediaKeyType.Value, resourceManager)
                : string.Empty;
        }

        /// <summary>
        /// Gets the localization for the passed <paramref name="multiApplication"/>.
        /// </summary>
        /// <param name="mediaManager">The medium manager.</param>
        /// <param name="multiApplication">The key to get the localization for.</param>
        /// <param name="resourceManager">The instance of <see cref="ResourceManager"/> to get the localized value.</param>
        /// <returns>The localization for the <paramref name="multiApplication"/> if found; otherwise an empty string.</returns>
        public static string GetMultiApplicationLocalization(this IMediaManager mediaManager, int? multiApplication, ResourceManager resourceManager)
        {
            // A null value gives an empty string; unknown ids also give an empty string.
            return multiApplication.HasValue
                ? mediaManager.GetMultiApplicationIdsAndName().GetLocalization(multiApplication.Value, resourceManager)
                : string.Empty;
        }

        /// <summary>
        /// Gets the localization for the passed <paramref name="seaNetFunctionalStatus"/>.
        /// </summary>
        /// <param name="seaNetManager">The SeaNet manager.</param>
        /// <param name="seaNetFunctionalStatus">The key to get the localization for.</param>
        /// <param name="resourceManager">The instance of <see cref="ResourceManager"/> to get the localized value.</param>
        /// <returns>The localization for the <paramref name="seaNetFunctionalStatus"/> if found; otherwise an empty string.</returns>
        public static string GetSeaNetFunctionalStatusLocalization(this ISeaNetManager seaNetManager, int? seaNetFunctionalStatus, ResourceManager resourceManager)
        {
            // A null status gives an empty string; unknown ids also give an empty string.
            return seaNetFunctionalStatus.HasValue
                ? seaNetManager.GetSeaNetFunctionalStatusIdsAndNames(refresh: false).GetLocalization(seaNetFunctionalStatus.Value, resourceManager)
                : string.Empty;
        }

        /// <summary>
        /// Gets the localization for the passed <paramref name="elmStatus"/>.
        /// </summary>
        /// <param name="elmManager">The ELM manager.</param>
        /// <param name="elmStatus">The key to get the localization for.</param>
        /// <param name="resourceManager">The instance of <see cref="ResourceManager"/> to get the localized value.</param>
        /// <returns>The localization for the <paramref name="elmStatus"/> if found; otherwise an empty string.</returns>
        public static string GetElmStatusLocalization(this IElmManager elmManager, int? elmStatus, ResourceManager resourceManager)
        {
            // A null ELM status gives an empty string; unknown ids also give an empty string.
            return elmStatus.HasValue
                ? elmManager.GetElmStatusIdsAndNames(refresh: false).GetLocalization(elmStatus.Value, resourceManager)
                : string.Empty;
        }

        /// <summary>
        /// Gets the localization for the passed <paramref name="mediaPhilosophyId"/>.
        /// </summary>
        /// <param name="lockingPlanManager">The locking plan manager.</param>
        /// <param name="mediaPhilosophyId">The key to get the localization for.</param>
        /// <param name="resourceManager">The instance of <see cref="ResourceManager"/> to get the localized value.</param>
        /// <returns>The localization for the <paramref name="mediaPhilosophyId"/> if found; otherwise an empty string.</returns>
        public static string GetMediaPhilosophyLocalization(this ILockingplanManager lockingPlanManager, int mediaPhilosophyId, ResourceManager resourceManager)
        {
            // The key is not nullable, so the lookup always runs; unknown ids give an empty
            // string.
            return lockingPlanManager.GetMediaPhilosophyIdsAndNames(refresh: false)
                .GetLocalization(mediaPhilosophyId, resourceManager);
        }

        /// <summary>
        /// Gets the localization for the passed <paramref name="mechanicalSystemId"/>.
        /// </summary>
        /// <param name="lockingPlanManager">The locking plan manager.</param>
        /// <param name="mechanicalSystemId">The key to get the localization for.</param>
        /// <param name="resourceManager">The instance of <see cref="ResourceManager"/> to get the localized value.</param>
        /// <returns>The localization for the <paramref name="mechanicalSystemId"/> if found; otherwise an empty string.</returns>
        public static string GetMechanicalSystemLocalization(this ILockingplanManager lockingPlanManager, int mechanicalSystemId, ResourceManager resourceManager)
        {
            // The key is not nullable, so the lookup always runs; unknown ids give an empty
            // string.
            return lockingPlanManager.GetMechanicalSystemIdsAndNames(refresh: false)
                .GetLocalization(mechanicalSystemId, resourceManager);
        }

        /// <summary>
        /// Gets the localization for the passed <paramref name="planningTypeId"/>.
        /// </summary>
        /// <param name="lockingPlanManager">The locking plan manager.</param>
        /// <param name="planningTypeId">The key to get the localization for.</param>
        /// <param name="resourceManager">The instance of <see cref="ResourceManager"/> to get the localized value.</param>
        /// <returns>The localization for the <paramref name="planningTypeId"/> if found; otherwise an empty string.</returns>
        public static string GetPlanningTypeLocalization(this ILockingplanManager lockingPlanManager, int planningTypeId, ResourceManager resourceManager)
        {
            // The key is not nullable, so the lookup always runs; unknown ids give an empty
            // string.
            return lockingPlanManager.GetPlanningTypeIdsAndNames(refresh: false)
                .GetLocalization(planningTypeId, resourceManager);
        }

        #region Dictionary `GetLocalization` extensions

        /// <summary>
        /// Both dictionary interfaces need their own overloads, since a type implementing both
        /// would otherwise make calls ambiguous.
        /// </summary>
        private static string GetLocalization(this IDictionary<int, string> dictionary, int key, ResourceManager resourceManager)
        {
            // Unknown keys map to an empty string in this short form.
            return GetLocalization(dictionary, key, resourceManager, string.Empty);
        }

        private static string GetLocalization(this IReadOnlyDictionary<int, string> dictionary, int key, ResourceManager resourceManager)
        {
            // Unknown keys map to an empty string in this short form.
            return GetLocalization(dictionary, key, resourceManager, string.Empty);
        }

        /// <summary>
        /// Gets the localization for the passed <paramref name="key"/>.
        /// </summary>
        /// <param name="dictionary">The dictionary to search in.</param>
        /// <param name="key">The key to get the localization for.</param>
        /// <param name="resourceManager">The instance of <see cref="ResourceManager"/> to get the localized value.</param>
        /// <param name="notExistingValue">The value returned if <paramref name="key"/> was not found.</param>
        /// <returns>The localization for the <paramref name="key"/> if found; otherwise <paramref name="notExistingValue"/>.</returns>
        public static string GetLocalization(this IDictionary<int, string> dictionary, int key, ResourceManager resourceManager, string notExistingValue)
        {
            // A missing table gives an empty string even when a different notExistingValue was
            // passed.
            if (dictionary == null)
                return string.Empty;

            var success = dictionary.TryGetValue(key, out var resultCode);
            // The stored value is a resource key, not display text, and goes through
            // LocalizeKeyCode before it is returned.
            return success ? resourceManager.LocalizeKeyCode(resultCode) : notExistingValue;
        }

        /// <summary>
        /// Gets the localization for the passed <paramref name="key"/>.
        /// </summary>
        /// <param name="dictionary">The dictionary to search in.</param>
        /// <param name="key">The key to get the localization for.</param>
        /// <param name="resourceManager">The instance of <see cref="ResourceManager"/> to get the localized value.</param>
        /// <param name="notExistingValue">The value returned if <paramref name="key"/> was not found.</param>
        /// <returns>The localization for the <paramref name="key"/> if found; otherwise <paramref name="notExistingValue"/>.</returns>
        public static string GetLocalization(this IReadOnlyDictionary<int, string> dictionary, int key, ResourceManager resourceManager, string notExistingValue)
        {
            // A missing table gives an empty string even when a different notExistingValue was
            // passed.
            if (dictionary == null)
                return string.Empty;

            var success = dictionary.TryGetValue(key, out var resultCode);
            // The stored value is a resource key, not display text, and goes through
            // LocalizeKeyCode before it is returned.
            return success ? resourceManager.LocalizeKeyCode(resultCode) : notExistingValue;
        }
        #endregion

        /// <summary>
        /// Gets the localized value for the passed <paramref name="keyCode"/>.
        /// </summary>
        /// <param name="resourceManager">The instance of <see cref="ResourceManager"/> to get the localized value.</param>
        /// <param name="keyCode">The resource key.</param>
        /// <returns>The localized value if found; otherwise <paramref name="keyCode"/>.</returns>
        public static string LocalizeKeyCode(this ResourceManager resourceManager, string keyCode)
        {
            // Falls back to the raw key code, so a missing resource shows the key rather than
            // nothing.
            return resourceManager.GetString(keyCode) ?? keyCode;
        }
    }
}
