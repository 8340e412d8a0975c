/*
 * Maps the property names of the medium view models used in mass editing to the
 * MediumModificationType that records a change to them, and back again. The table is built once in
 * the static constructor. The view model calls GetPropertyPath to find which entity property a
 * modification reads or writes. It calls GetModificationType to turn a property path back into a
 * modification type when one change is reverted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;
using ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.FocusPro;
using ObroRio.EasyAccess.Common.Core.Helpers;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Common
{
    internal static class MediumItemPropertyMapping
    {
        #region Fields

        /// <summary>
        /// Keys are the strings PropertyHelper.GetPropertyName returns for each property
        /// expression. Each value appears only once, and the reverse lookup in GetPropertyPath
        /// depends on that.
        /// </summary>
        private static readonly Dictionary<string, MediumModificationType> PropertyMapping;

        #endregion

        #region Constructors

        static MediumItemPropertyMapping()
        {
            // Entries come from several interfaces and from FocusProMediumItemViewModel, so one
            // table serves every medium kind. A duplicate key would make the initializer's Add
            // throw, and type initialization would then fail.
            PropertyMapping = new Dictionary<string, MediumModificationType>
            {
                { PropertyHelper.GetPropertyName<IMediumItemViewModel, bool>(c => c.CommunicationFunctionEnabled), MediumModificationType.CommunicationFunction },
                { PropertyHelper.GetPropertyName<IMediumItemViewModel, DateTime?>(c => c.StartDate), MediumModificationType.StartDate },
                { PropertyHelper.GetPropertyName<IMediumItemViewModel, bool?>(c => c.StartDateActive), MediumModificationType.StartDateActive },
                { PropertyHelper.GetPropertyName<IMediumItemViewModel, DateTime?>(c => c.EndDate), MediumModificationType.EndDate },
                { PropertyHelper.GetPropertyName<IMediumItemViewModel, bool?>(c => c.EndDateActive), MediumModificationType.EndDateActive },
                { PropertyHelper.GetPropertyName<IMediumItemViewModel, bool>(c => c.DoesCollectEvents), MediumModificationType.CollectEvents },
                { PropertyHelper.GetPropertyName<ICollectBatteryStatusItemViewModel, bool>(c => c.DoesCollectBatteryStatus), MediumModificationType.CollectBatteryStatus },
                { PropertyHelper.GetPropertyName<ITimeProfileItemViewModel, int?>(c => c.TimeProfileId), MediumModificationType.MediumTimeProfile },
                { PropertyHelper.GetPropertyName<IAutoUpdateEndDateActiveItemViewModel, bool>(c => c.AutoUpdateEndDateActive), MediumModificationType.AutoUpdateDateActive },
                { PropertyHelper.GetPropertyName<FocusProMediumItemViewModel, int?>(c => c.AutoUpdateDistance), MediumModificationType.AutoUpdateDistance },
                { PropertyHelper.GetPropertyName<IMediumItemViewModel, int?>(c => c.DepotId), MediumModificationType.CurrentDepot },
                { PropertyHelper.GetPropertyName<IMediumItemViewModel, int?>(c => c.OldDepotId), MediumModificationType.OldDepot },
                { PropertyHelper.GetPropertyName<IMediumItemViewModel, string>(c => c.DepotPlace), MediumModificationType.DepotPlace },
                { PropertyHelper.GetPropertyName<IMediumItemViewModel, string>(c => c.OldDepotPlace), MediumModificationType.OldDepotPlace },
                { PropertyHelper.GetPropertyName<IMediumItemViewModel, int?>(c => c.PersonId), MediumModificationType.CurrentPerson },
                { PropertyHelper.GetPropertyName<IMediumItemViewModel, int?>(c => c.OldPersonId), MediumModificationType.OldPerson },
                { PropertyHelper.GetPropertyName<IMediumItemViewModel, int>(c => c.ManagementStatusId), MediumModificationType.ManagementStatus }
            };
        }

        #endregion

        #region Methods

        public static MediumModificationType GetModificationType(string property)
        {
            // The indexer throws KeyNotFoundException for a property that is not in the table, so
            // callers must pass only mapped names.
            return PropertyMapping[property];
        }

        public static string GetPropertyPath(MediumModificationType modificationType)
        {
            // The reverse lookup scans the values. A type with no entry, such as
            // AddDeniedComponents, yields an empty string instead of throwing, and
            // ResetModifications relies on that to skip such entries.
            if (PropertyMapping.ContainsValue(modificationType))
            {
                // Single would throw if two properties mapped to the same type, so each type must
                // stay unique in the table.
                return PropertyMapping.Single(p => p.Value == modificationType).Key;
            }

            return string.Empty;
        }

        #endregion
    }
}
