/*
 * Builds a fixed table from view-model property names to modification types and answers lookups
 * against it. The static constructor fills the table from nineteen property expressions across
 * three view-model interfaces before the type is first used. After that, GetModificationType only
 * reads the table, so its contents stay the same for the rest of the run.
 */
using System;
using System.Collections.Generic;

using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Components;
using ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.FocusPro;

namespace ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.Common
{
    /// <summary>
    /// Maps view-model property names to modification types, so a property change can be turned
    /// into the modification that records it.
    /// </summary>
    internal static class ComponentItemPropertyMapping
    {
        /// <summary>
        /// The keys are bare property names compared with the default case-sensitive ordinal string
        /// comparer, so the interface a name came from plays no part in a lookup.
        /// </summary>
        private static readonly Dictionary<string, ElectronicComponentModificationType> PropertyMapping;

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so two interfaces exposing a property with the
        /// same name would make the static constructor fail and leave the whole type unusable.
        /// </summary>
        static ComponentItemPropertyMapping()
        {
            // The table is built before any entry is added and is never reassigned, so every later
            // lookup sees all nineteen entries.
            PropertyMapping = new Dictionary<string, ElectronicComponentModificationType>();

            // Names come from lambda expressions instead of literals, so renaming a property keeps
            // this table in step.
            PropertyMapping.Add(PropertyHelper.GetPropertyName<IElectronicComponentItemViewModel, DateTime?>(c => c.StartDate), ElectronicComponentModificationType.StartDate);
            PropertyMapping.Add(PropertyHelper.GetPropertyName<IElectronicComponentItemViewModel, bool?>(c => c.StartDateActive), ElectronicComponentModificationType.StartDateActive);
            PropertyMapping.Add(PropertyHelper.GetPropertyName<IElectronicComponentItemViewModel, DateTime?>(c => c.EndDate), ElectronicComponentModificationType.EndDate);
            PropertyMapping.Add(PropertyHelper.GetPropertyName<IElectronicComponentItemViewModel, bool?>(c => c.EndDateActive), ElectronicComponentModificationType.EndDateActive);
            PropertyMapping.Add(PropertyHelper.GetPropertyName<IElectronicComponentItemViewModel, int?>(c => c.CalendarId), ElectronicComponentModificationType.Calendar);
            PropertyMapping.Add(PropertyHelper.GetPropertyName<IElectronicComponentItemViewModel, int>(c => c.FreePassModeId), ElectronicComponentModificationType.FreepassMode);
            PropertyMapping.Add(PropertyHelper.GetPropertyName<IElectronicComponentItemViewModel, int?>(c => c.ComponentTimeProfileId), ElectronicComponentModificationType.TimeProfile);
            PropertyMapping.Add(PropertyHelper.GetPropertyName<IElectronicComponentItemViewModel, int?>(c => c.BatteryStatusId), ElectronicComponentModificationType.BatteryStatus);
            // Only the name OperationModeLed is stored. The interface in the lambda just selects
            // the property, so a change raised under that name by any view model maps to
            // OperationModeLed.
            PropertyMapping.Add(PropertyHelper.GetPropertyName<IStandardAndFocusComponentItemViewModel, bool>(c => c.OperationModeLed), ElectronicComponentModificationType.OperationModeLed);
            PropertyMapping.Add(PropertyHelper.GetPropertyName<IStandardAndFocusComponentItemViewModel, bool>(c => c.LogBatteryStatus), ElectronicComponentModificationType.LogBatteryStatus);
            PropertyMapping.Add(PropertyHelper.GetPropertyName<IStandardAndFocusComponentItemViewModel, int>(c => c.LogBatteryStatusCount), ElectronicComponentModificationType.LogBatteryStatusCount);
            PropertyMapping.Add(PropertyHelper.GetPropertyName<IStandardAndFocusComponentItemViewModel, bool>(c => c.LogTransactions), ElectronicComponentModificationType.LogTransactions);
            PropertyMapping.Add(PropertyHelper.GetPropertyName<IStandardAndFocusComponentItemViewModel, int>(c => c.LogTransactionsCount), ElectronicComponentModificationType.LogTransactionsCount);
            PropertyMapping.Add(PropertyHelper.GetPropertyName<IStandardAndFocusComponentItemViewModel, bool>(c => c.AllowAccessOnError), ElectronicComponentModificationType.AllowAccessOnError);
            PropertyMapping.Add(PropertyHelper.GetPropertyName<IStandardAndFocusComponentItemViewModel, bool>(c => c.WriteTransactionOnMedium), ElectronicComponentModificationType.WriteTransactionOnMedium);
            // These four entries come from the FocusPro interface. They need names distinct from
            // the earlier entries to avoid the duplicate-key failure.
            PropertyMapping.Add(PropertyHelper.GetPropertyName<IFocusProComponentItemViewModel, bool>(c => c.SoundSignaling), ElectronicComponentModificationType.SoundSignaling);
            PropertyMapping.Add(PropertyHelper.GetPropertyName<IFocusProComponentItemViewModel, bool>(c => c.VisualSignaling), ElectronicComponentModificationType.VisualSignaling);
            PropertyMapping.Add(PropertyHelper.GetPropertyName<IFocusProComponentItemViewModel, int>(c => c.ValidationModeId), ElectronicComponentModificationType.ValidationMode);
            PropertyMapping.Add(PropertyHelper.GetPropertyName<IFocusProComponentItemViewModel, int>(c => c.BatteryOffStatusId), ElectronicComponentModificationType.BatteryOffStatus);
        }

        /// <summary>
        /// A property that is not registered here throws KeyNotFoundException rather than being
        /// ignored.
        /// </summary>
        public static ElectronicComponentModificationType GetModificationType(string property)
        {
            // The lookup is an exact name match. For example, "CalendarId" yields Calendar, while
            // "calendarId" throws because the case differs. A null name makes the Dictionary
            // indexer throw ArgumentNullException, so callers should check a change notification's
            // name before passing it on.
            return PropertyMapping[property];
        }
    }
}
