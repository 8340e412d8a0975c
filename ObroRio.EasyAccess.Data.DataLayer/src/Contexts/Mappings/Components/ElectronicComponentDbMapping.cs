/*
 * Holds table and column names for electronic components and translates model property paths into
 * database column names. A static dictionary pairs each property path with its column, and the
 * keys are built by PropertyHelper.GetPropertiesName from lambda expressions. The generic
 * DbColumnName overload turns a caller's lambda into the same kind of key, so callers and the map
 * always derive keys the same way. Unknown properties resolve to an empty string instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.Model.Components;

namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings.Components
{
    internal static class ElectronicComponentDbMapping
    {
        // Table
        public static readonly string ElectronicComponentTable = nameof(ElectronicComponent);
        // Denied Media to Electronic Components
        public static readonly string DeniedMediaTable = "ElectronicComponents_DeniedMedia";
        public static readonly string DeniedMediaComponentId = "ElectronicComponentId";
        public static readonly string DeniedMediaMediumId = "MediumId";
        /// <summary>
        /// Public because code outside this class uses the column directly instead of going through
        /// the dictionary lookup.
        /// </summary>
        public static readonly string OldBatchNumbers = nameof(OldBatchNumbers);

        /// <summary>
        /// Date-range columns follow the Owner_Member form, for example StartDate.Date maps to
        /// "StartDate_Date" and EndDate.IsActive maps to "EndDate_IsActive".
        /// </summary>
        private const string StartDate = "StartDate_Date";
        private const string StartDateActive = "StartDate_IsActive";
        private const string EndDate = "EndDate_Date";
        private const string EndDateActive = "EndDate_IsActive";
        private const string FreePassModeId = "FreepassModeId";
        /// <summary>
        /// The column name here is spelled out rather than taken from nameof, and resolves to
        /// "ComponentTimeProfileId".
        /// </summary>
        private const string TimeProfileId = "ComponentTimeProfileId";
        private const string CalendarId = "CalendarId";
        /// <summary>
        /// From here on, nameof makes each column name equal to its constant name, for example
        /// TransactionLimit maps to "TransactionLimit".
        /// </summary>
        private const string TransactionLimit = nameof(TransactionLimit);
        private const string BatteryStatusId = nameof(BatteryStatusId);
        private const string BatteryStatusDate = nameof(BatteryStatusDate);
        private const string OperationModeLed = nameof(OperationModeLed);
        private const string LogBatteryStatus = nameof(LogBatteryStatus);
        private const string LogBatteryStatusCount = nameof(LogBatteryStatusCount);
        private const string LogTransactions = nameof(LogTransactions);
        private const string LogTransactionsCount = nameof(LogTransactionsCount);
        private const string AllowAccessOnError = nameof(AllowAccessOnError);
        private const string WriteTransactionOnMedium = nameof(WriteTransactionOnMedium);
        private const string SoundSignaling = nameof(SoundSignaling);
        private const string VisualSignaling = nameof(VisualSignaling);
        private const string BatteryOffStatusId = nameof(BatteryOffStatusId);
        private const string ValidationModeId = nameof(ValidationModeId);

        /// <summary>
        /// The key for each entry is whatever PropertyHelper.GetPropertiesName returns for the
        /// lambda. The value is one of the column constants above. The constants are compile-time
        /// values, so the order in which static fields initialize does not matter here. If two
        /// lambdas produced the same key, the initializer's Add would throw on first use of the
        /// class.
        /// </summary>
        private static readonly Dictionary<string, string> PropertyToDbColumnMapping = new Dictionary<string, string>()
        {
            //Electronic Component properties
            {PropertyHelper.GetPropertiesName<ElectronicComponent, DateTime?>(ec => ec.StartDate.Date), StartDate},
            {PropertyHelper.GetPropertiesName<ElectronicComponent, bool?>(ec => ec.StartDate.IsActive), StartDateActive},
            {PropertyHelper.GetPropertiesName<ElectronicComponent, DateTime?>(ec => ec.EndDate.Date), EndDate},
            {PropertyHelper.GetPropertiesName<ElectronicComponent, bool?>(ec => ec.EndDate.IsActive), EndDateActive},
            {PropertyHelper.GetPropertiesName<ElectronicComponent, int>(ec => ec.FreepassModeId), FreePassModeId},
            {PropertyHelper.GetPropertiesName<ElectronicComponent, int?>(ec => ec.ComponentTimeProfileId), TimeProfileId},
            {PropertyHelper.GetPropertiesName<ElectronicComponent, int?>(ec => ec.CalendarId), CalendarId},
            {PropertyHelper.GetPropertiesName<ElectronicComponent, int?>(ec => ec.TransactionLimit), TransactionLimit},
            {PropertyHelper.GetPropertiesName<ElectronicComponent, int?>(ec => ec.BatteryStatusId), BatteryStatusId},
            {PropertyHelper.GetPropertiesName<ElectronicComponent, DateTime?>(ec => ec.BatteryStatusDate), BatteryStatusDate},
            {PropertyHelper.GetPropertiesName<ElectronicComponent, bool>(ec => ec.OperationModeLed), OperationModeLed},
            {PropertyHelper.GetPropertiesName<ElectronicComponent, bool>(ec => ec.LogBatteryStatus), LogBatteryStatus},
            {PropertyHelper.GetPropertiesName<ElectronicComponent, int>(ec => ec.LogBatteryStatusCount), LogBatteryStatusCount},
            {PropertyHelper.GetPropertiesName<ElectronicComponent, bool>(ec => ec.LogTransactions), LogTransactions},
            {PropertyHelper.GetPropertiesName<ElectronicComponent, int>(ec => ec.LogTransactionsCount), LogTransactionsCount},
            {PropertyHelper.GetPropertiesName<ElectronicComponent, bool>(ec => ec.AllowAccessOnError), AllowAccessOnError},
            {PropertyHelper.GetPropertiesName<ElectronicComponent, bool>(ec => ec.WriteTransactionOnMedium), WriteTransactionOnMedium},
            {PropertyHelper.GetPropertiesName<ElectronicComponent, bool>(ec => ec.SoundSignaling), SoundSignaling},
            {PropertyHelper.GetPropertiesName<ElectronicComponent, bool>(ec => ec.VisualSignaling), VisualSignaling},
            {PropertyHelper.GetPropertiesName<ElectronicComponent, int>(ec => ec.BatteryOffStatusId), BatteryOffStatusId},
            {PropertyHelper.GetPropertiesName<ElectronicComponent, int?>(ec => ec.ValidationModeId), ValidationModeId}
        };

        /// <summary>
        /// ContainsKey is checked before the indexer, so an unknown name returns an empty string
        /// instead of raising KeyNotFoundException. A null name still throws, because Dictionary
        /// rejects null keys.
        /// </summary>
        public static string DbColumnName(string modelPropertyName)
            => PropertyToDbColumnMapping.ContainsKey(modelPropertyName) ? PropertyToDbColumnMapping[modelPropertyName] : string.Empty;

        /// <summary>
        /// Example: for ec =&gt; ec.TransactionLimit the helper builds the same key the map was
        /// built with, and the lookup returns "TransactionLimit". For a property not in the map the
        /// result is an empty string.
        /// </summary>
        public static string DbColumnName<TProperty>(Expression<Func<ElectronicComponent, TProperty>> propertyExpression)
            => DbColumnName(PropertyHelper.GetPropertiesName(propertyExpression));
    }
}
