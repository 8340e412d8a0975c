/*
 * Fills a lookup once, in the static constructor, from modification types to property names taken
 * from PropertyHelper over lambda expressions. GetModificationPropertyPath reads that lookup and
 * returns the stored path or null.
 */
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Data.WriteStore.Media.Mappers
{
    using ObroRio.EasyAccess.Common.Core.Helpers;
    using Model.Media;
    using Modifications.Media;

    /// <summary>
    /// Maps each medium modification type to the property path it changes on the medium, the path
    /// the medium bulk update turns into a column.
    /// </summary>
    public static class MediumEntityPropertyMapper
    {
        /// <summary>
        /// The static constructor runs before the first use of the class, so PropertyMapping is
        /// filled before any lookup.
        /// </summary>
        static MediumEntityPropertyMapper()
        {
            // The four date entries use GetPropertiesName over a nested path such as
            // StartDate.Date, while the others use GetPropertyName over one property. Entries are
            // typed against StandardUseElectronicMedium, FocusPlusElectronicMedium or Medium,
            // whichever declares the property.
            PropertyMapping = new Dictionary<MediumModificationType, string>
            {
                { MediumModificationType.StartDate, PropertyHelper.GetPropertiesName<StandardUseElectronicMedium, System.DateTime?>(m => m.StartDate.Date) },
                { MediumModificationType.StartDateActive, PropertyHelper.GetPropertiesName<StandardUseElectronicMedium, bool?>(m => m.StartDate.IsActive) },
                { MediumModificationType.EndDate, PropertyHelper.GetPropertiesName<StandardUseElectronicMedium, System.DateTime?>(m => m.EndDate.Date) },
                { MediumModificationType.EndDateActive, PropertyHelper.GetPropertiesName<StandardUseElectronicMedium, bool?>(m => m.EndDate.IsActive) },
                { MediumModificationType.CommunicationFunction, PropertyHelper.GetPropertyName<StandardUseElectronicMedium, bool>(m => m.HasCommunicationFunction) },
                { MediumModificationType.CollectEvents, PropertyHelper.GetPropertyName<StandardUseElectronicMedium, bool>(m => m.DoesCollectEvents) },
                { MediumModificationType.CollectBatteryStatus, PropertyHelper.GetPropertyName<StandardUseElectronicMedium, bool>(m => m.DoesCollectBatteryStatus) },
                { MediumModificationType.AutoUpdateDateActive, PropertyHelper.GetPropertyName<StandardUseElectronicMedium, bool>(m => m.ValidationActive) },
                { MediumModificationType.AutoUpdateDistance, PropertyHelper.GetPropertyName<FocusPlusElectronicMedium, int?>(m => m.AutoUpdateDistance) },
                { MediumModificationType.CurrentDepot, PropertyHelper.GetPropertyName<Medium, int?>(m => m.DepotId) },
                { MediumModificationType.OldDepot, PropertyHelper.GetPropertyName<Medium, int?>(m => m.OldDepotId) },
                { MediumModificationType.DepotPlace, PropertyHelper.GetPropertyName<Medium, string>(m => m.DepotPlace) },
                { MediumModificationType.OldDepotPlace, PropertyHelper.GetPropertyName<Medium, string>(m => m.OldDepotPlace) },
                { MediumModificationType.CurrentPerson, PropertyHelper.GetPropertyName<Medium, int?>(m => m.PersonId) },
                { MediumModificationType.OldPerson, PropertyHelper.GetPropertyName<Medium, int?>(m => m.OldPersonId) },
                { MediumModificationType.ManagementStatus, PropertyHelper.GetPropertyName<Medium, int>(m => m.MediumManagementStatusId) }
            };
        }

        /// <summary>
        /// Filled only in the static constructor and afterwards only read, by
        /// GetModificationPropertyPath.
        /// </summary>
        private static readonly Dictionary<MediumModificationType, string> PropertyMapping;

        /// <summary>
        /// Types without a property of their own, such as the list edits, give null.
        /// </summary>
        public static string GetModificationPropertyPath(MediumModificationType modificationType)
        {
            // The ContainsKey check gives null in place of the KeyNotFoundException the indexer
            // would throw; for example ManagementStatus returns the name of
            // MediumManagementStatusId, while a type missing from the table returns null.
            return PropertyMapping.ContainsKey(modificationType) ? PropertyMapping[modificationType] : null;
        }
    }
}
