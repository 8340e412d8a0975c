/*
 * Keeps two id-to-name tables, media management statuses and medium types, which the static
 * constructor fills once. It exposes the status table and turns an id from either table into
 * localized text. Each Localize method picks its own ResourceManager from the localization model's
 * EnumNames class and calls ManagerExtensions.GetLocalization, passing string.Empty as the value
 * for an unknown id.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Data.Model.Helpers;
using ObroRio.EasyAccess.Data.Model.Media;
using LocalizationMedium = ObroRio.EasyAccess.Common.Localization.Model.Medium;

namespace ObroRio.EasyAccess.Common.Services.Resources
{
    public static class MediumResource
    {
        private static readonly IDictionary<int, string> PreloadedManagementStatuses;

        private static readonly IDictionary<int, string> PreloadedMediaTypes;

        static MediumResource()
        {
            PreloadedManagementStatuses = StaticTableHelper.GetTableIdToNameMapping(typeof(MediaManagementStatus));
            PreloadedMediaTypes = StaticTableHelper.GetTableIdToNameMapping(typeof(MediumType));
        }

        /// <summary>
        /// Returns the cached table itself, not a copy.
        /// </summary>
        public static IDictionary<int, string> GetMediaManagementStatusIdAndName()
        {
            return PreloadedManagementStatuses;
        }

        public static string LocalizeMediumType(int mediumTypeId)
        {
            return ManagerExtensions.GetLocalization(PreloadedMediaTypes, mediumTypeId, LocalizationMedium.MediumType.EnumNames.ResourceManager, string.Empty);
        }

        public static string LocalizeMediumManagementStatus(int mediumManagementStatusId)
        {
            return ManagerExtensions.GetLocalization(PreloadedManagementStatuses, mediumManagementStatusId, LocalizationMedium.MediaManagementStatus.EnumNames.ResourceManager, string.Empty);
        }
    }
}
