/*
 * Describes how every medium type is stored in one Medium table of the Media schema. The MediaKind
 * column tells the types apart. It holds public constants for the schema, table, discriminator
 * values and shared columns. A private dictionary maps property paths of
 * StandardUseElectronicMedium and FocusPlusElectronicMedium to their columns. Configurations such
 * as FocusPlusElectronicMediumConfiguration take the discriminator value from here and resolve
 * column names through DbColumnName. Keys are built with PropertyHelper.GetPropertiesName both
 * when the map is filled and when it is looked up, so the two always agree.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings.Media
{
    internal static class MediumDbMapping
    {
        //Table
        public const string Schema = "Media";
        /// <summary>
        /// Every medium subtype shares this one table. The subtypes are separated only by the
        /// discriminator below.
        /// </summary>
        public const string MediumTable = "Medium";

        // Discriminator Column
        public const string MediaColumnDiscriminator = "MediaKind";
        public const string MediaDiscriminatorBatteryChange = "BatteryChange";
        /// <summary>
        /// FocusPlusElectronicMediumConfiguration uses this value to select its rows.
        /// </summary>
        public const string MediaDiscriminatorElectronicFocusPlus = "ElectronicFocusPlus";
        public const string MediaDiscriminatorForeign = "Foreign";
        public const string MediaDiscriminatorFreePassOff = "FreePassOff";
        public const string MediaDiscriminatorInitialization = "Initialization";
        public const string MediaDiscriminatorMechanical = "Mechanical";
        public const string MediaDiscriminatorAbstract = "Abstract";
        public const string MediaDiscriminatorMutation = "Mutation";
        public const string MediaDiscriminatorRemoval = "Removal";
        public const string MediaDiscriminatorElectronicStandardFocus = "ElectronicStandardFocus";
        public const string MediaDiscriminatorElectronic = "Electronic";

        //Columns
        public const string Id = "Id";
        /// <summary>
        /// The public constants are column names that other code uses directly. The private ones
        /// below are reached only through DbColumnName.
        /// </summary>
        public const string IgnoreMutationNumber = "IgnoreMutationNumber";
        public const string MutationNumber = "MutationNumber";
        public const string OldDepotId = nameof(OldDepotId);
        public const string DepotId = "DepotId";
        public const string DepotPlace = "DepotPlace";
        public const string OldDepotPlace = nameof(OldDepotPlace);
        public const string OldPersonId = nameof(OldPersonId);
        public const string PersonId = "PersonId";
        public const string MediumManagementStatusId = "MediumManagementStatusId";
        /// <summary>
        /// Date-range columns follow the Owner_Member form, for example StartDate.IsActive maps to
        /// "StartDate_IsActive".
        /// </summary>
        private const string StartDate = "StartDate_Date";
        private const string StartDateActive = "StartDate_IsActive";
        private const string EndDate = "EndDate_Date";
        private const string EndDateActive = "EndDate_IsActive";
        private const string ValidationActive = nameof(ValidationActive);
        private const string AutoUpdateDistance = nameof(AutoUpdateDistance);
        private const string DoesCollectEvents = nameof(DoesCollectEvents);
        private const string DoesCollectBatteryStatus = nameof(DoesCollectBatteryStatus);
        private const string HasCommunicationFunction = nameof(HasCommunicationFunction);

        /// <summary>
        /// The lookup uses only the string the helper returns, so entries from different medium
        /// types share one key space. A duplicate key would make the initializer throw the first
        /// time the class is used. All values are consts, so field initialization order does not
        /// matter.
        /// </summary>
        private static readonly Dictionary<string, string> PropertyToDbColumnMapping = new Dictionary<string, string>()
        {
            //Abstract
            {PropertyHelper.GetPropertiesName<StandardUseElectronicMedium, bool>(ec => ec.HasCommunicationFunction), HasCommunicationFunction},
            {PropertyHelper.GetPropertiesName<StandardUseElectronicMedium, DateTime?>(ec => ec.StartDate.Date), StartDate},
            {PropertyHelper.GetPropertiesName<StandardUseElectronicMedium, bool?>(ec => ec.StartDate.IsActive), StartDateActive},
            {PropertyHelper.GetPropertiesName<StandardUseElectronicMedium, DateTime?>(ec => ec.EndDate.Date), EndDate},
            {PropertyHelper.GetPropertiesName<StandardUseElectronicMedium, bool?>(ec => ec.EndDate.IsActive), EndDateActive},
            //Standard Focus
            {PropertyHelper.GetPropertiesName<FocusPlusElectronicMedium, bool>(ec => ec.DoesCollectBatteryStatus), DoesCollectBatteryStatus},
            {PropertyHelper.GetPropertiesName<StandardUseElectronicMedium, bool>(ec => ec.ValidationActive), ValidationActive},
            //Focus Plus
            {PropertyHelper.GetPropertiesName<FocusPlusElectronicMedium, bool>(ec => ec.DoesCollectEvents), DoesCollectEvents},
            {PropertyHelper.GetPropertiesName<FocusPlusElectronicMedium, int?>(ec => ec.AutoUpdateDistance), AutoUpdateDistance},
            {PropertyHelper.GetPropertiesName<FocusPlusElectronicMedium, int?>(ec => ec.OldDepotId), OldDepotId},
            {PropertyHelper.GetPropertiesName<FocusPlusElectronicMedium, int?>(ec => ec.DepotId), DepotId},
            {PropertyHelper.GetPropertiesName<FocusPlusElectronicMedium, string>(ec => ec.DepotPlace), DepotPlace},
            {PropertyHelper.GetPropertiesName<FocusPlusElectronicMedium, string>(ec => ec.OldDepotPlace), OldDepotPlace},
            {PropertyHelper.GetPropertiesName<FocusPlusElectronicMedium, int?>(ec => ec.PersonId), PersonId},
            {PropertyHelper.GetPropertiesName<FocusPlusElectronicMedium, int?>(ec => ec.OldPersonId), OldPersonId},
            {PropertyHelper.GetPropertiesName<FocusPlusElectronicMedium, int>(ec => ec.MediumManagementStatusId), MediumManagementStatusId},
        };

        /// <summary>
        /// An unknown name yields an empty string rather than an exception. A null name throws,
        /// because Dictionary rejects null keys.
        /// </summary>
        public static string DbColumnName(string modelPropertyName) 
            => PropertyToDbColumnMapping.ContainsKey(modelPropertyName) ? PropertyToDbColumnMapping[modelPropertyName] : string.Empty;

        /// <summary>
        /// TMedium must derive from Medium, so the lambda can target any medium subtype. Example:
        /// FocusPlusElectronicMediumConfiguration passes m =&gt; m.AutoUpdateDistance and gets back
        /// "AutoUpdateDistance".
        /// </summary>
        public static string DbColumnName<TMedium, TProperty>(
            Expression<Func<TMedium, TProperty>> propertyExpression) 
            where TMedium : Medium
            => DbColumnName(PropertyHelper.GetPropertiesName(propertyExpression));
    }
}
