/*
 * Static lookup from a component modification type to the name of the ElectronicComponent property
 * it affects. The names are built once in the static constructor from lambda expressions through
 * PropertyHelper. The four date entries point into nested members such as StartDate.Date and use
 * GetPropertiesName. The other entries name a direct property with GetPropertyName.
 * GetModificationPropertyPath returns null for any type that has no entry.
 */
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Data.WriteStore.Components.Mappers
{
    using ObroRio.EasyAccess.Common.Core.Helpers;
    using Model.Components;
    using Modifications.Components;

    public static class ComponentEntityPropertyMapper
    {
        static ComponentEntityPropertyMapper()
        {
            // Dictionary.Add throws on a duplicate key, so each modification type can be mapped
            // only once; an exception here surfaces as a TypeInitializationException on first use
            // of the class.
            PropertyMapping = new Dictionary<ElectronicComponentModificationType, string>();

            // Start and end date and their active flags are nested members of ElectronicComponent,
            // hence the multi-level lambdas handled by GetPropertiesName.
            PropertyMapping.Add(ElectronicComponentModificationType.StartDate, PropertyHelper.GetPropertiesName<ElectronicComponent, System.DateTime?>(c => c.StartDate.Date));
            PropertyMapping.Add(ElectronicComponentModificationType.StartDateActive, PropertyHelper.GetPropertiesName<ElectronicComponent, bool?>(c => c.StartDate.IsActive));
            PropertyMapping.Add(ElectronicComponentModificationType.EndDate, PropertyHelper.GetPropertiesName<ElectronicComponent, System.DateTime?>(c => c.EndDate.Date));
            PropertyMapping.Add(ElectronicComponentModificationType.EndDateActive, PropertyHelper.GetPropertiesName<ElectronicComponent, bool?>(c => c.EndDate.IsActive));

            // The generic type argument must match the property's declared type, nullable or not;
            // CalendarId uses int? while FreepassModeId uses int.
            PropertyMapping.Add(ElectronicComponentModificationType.Calendar, PropertyHelper.GetPropertyName<ElectronicComponent, int?>(c => c.CalendarId));
            PropertyMapping.Add(ElectronicComponentModificationType.FreepassMode, PropertyHelper.GetPropertyName<ElectronicComponent, int>(c => c.FreepassModeId));
            PropertyMapping.Add(ElectronicComponentModificationType.TimeProfile, PropertyHelper.GetPropertyName<ElectronicComponent, int?>(c => c.ComponentTimeProfileId));
            PropertyMapping.Add(ElectronicComponentModificationType.TransactionLimit, PropertyHelper.GetPropertyName<ElectronicComponent, int?>(c => c.TransactionLimit));
            PropertyMapping.Add(ElectronicComponentModificationType.BatteryStatus, PropertyHelper.GetPropertyName<ElectronicComponent, int?>(c => c.BatteryStatusId));
            PropertyMapping.Add(ElectronicComponentModificationType.BatteryStatusDate, PropertyHelper.GetPropertyName<ElectronicComponent, System.DateTime?>(c => c.BatteryStatusDate));
            PropertyMapping.Add(ElectronicComponentModificationType.OperationModeLed, PropertyHelper.GetPropertyName<ElectronicComponent, bool>(c => c.OperationModeLed));
            PropertyMapping.Add(ElectronicComponentModificationType.LogBatteryStatus, PropertyHelper.GetPropertyName<ElectronicComponent, bool>(c => c.LogBatteryStatus));
            PropertyMapping.Add(ElectronicComponentModificationType.LogBatteryStatusCount, PropertyHelper.GetPropertyName<ElectronicComponent, int>(c => c.LogBatteryStatusCount));
            PropertyMapping.Add(ElectronicComponentModificationType.LogTransactions, PropertyHelper.GetPropertyName<ElectronicComponent, bool>(c => c.LogTransactions));
            PropertyMapping.Add(ElectronicComponentModificationType.LogTransactionsCount, PropertyHelper.GetPropertyName<ElectronicComponent, int>(c => c.LogTransactionsCount));
            PropertyMapping.Add(ElectronicComponentModificationType.AllowAccessOnError, PropertyHelper.GetPropertyName<ElectronicComponent, bool>(c => c.AllowAccessOnError));
            PropertyMapping.Add(ElectronicComponentModificationType.WriteTransactionOnMedium, PropertyHelper.GetPropertyName<ElectronicComponent, bool>(c => c.WriteTransactionOnMedium));
            PropertyMapping.Add(ElectronicComponentModificationType.SoundSignaling, PropertyHelper.GetPropertyName<ElectronicComponent, bool>(c => c.SoundSignaling));
            PropertyMapping.Add(ElectronicComponentModificationType.VisualSignaling, PropertyHelper.GetPropertyName<ElectronicComponent, bool>(c => c.VisualSignaling));
            PropertyMapping.Add(ElectronicComponentModificationType.ValidationMode, PropertyHelper.GetPropertyName<ElectronicComponent, int?>(c => c.ValidationModeId));
            PropertyMapping.Add(ElectronicComponentModificationType.BatteryOffStatus, PropertyHelper.GetPropertyName<ElectronicComponent, int>(c => c.BatteryOffStatusId));
        }

        /// <summary>
        /// Assigned only in the static constructor, which holds 21 entries; the readonly field and
        /// private access keep the map from being replaced or changed from outside.
        /// </summary>
        private static readonly Dictionary<ElectronicComponentModificationType, string> PropertyMapping;

        public static string GetModificationPropertyPath(ElectronicComponentModificationType componentModificationType)
        {
            // Unmapped types give null rather than throwing, so callers must check for it; for
            // example, Calendar yields the name derived from CalendarId.
            return PropertyMapping.ContainsKey(componentModificationType) ? PropertyMapping[componentModificationType] : null;
        }
    }
}
