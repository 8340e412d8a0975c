/*
 * Seeds lookup tables by reflecting over the const fields declared on each entity class. Each
 * const becomes a row whose Id is the constant's int value and whose LocKeyCode is the field name.
 * Log events also get a Code string chosen by name, and component statuses are matched against
 * four fixed import keys instead. Rows are only added or updated through the sets, so saving is
 * left to the caller. Rows whose constants no longer exist are left as they are.
 */
using System.Data.Entity;
using System.Data.Entity.Migrations;
using System.Linq;
using System.Reflection;
using ObroRio.EasyAccess.Data.DataLayer.Contexts;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Common;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Logging;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.Reports;
using ObroRio.EasyAccess.Data.Model.Security;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Data.Model.Transactions;

namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    /// <summary>
    /// Helper class for insert values in ef context
    /// </summary>
    public static class StaticDataInitializer
    {
        #region Public Methods

        /// <summary>
        /// Each call touches only the set passed to it. LogEvents and ComponentStatuses take their
        /// own paths because they carry extra columns.
        /// </summary>
        public static void InsertStaticValues(SoltaTra context)
        {
            AddLocalizationKeyCodeTableFields(context.MediaPhilosophies);
            AddLocalizationKeyCodeTableFields(context.MechanicalSystems);
            AddLocalizationKeyCodeTableFields(context.PlanningTypes);
            AddLocalizationKeyCodeTableFields(context.Roles);
            AddLocalizationKeyCodeTableFields(context.FunctionalStatuses);
            AddLocalizationKeyCodeTableFields(context.KeyTypes);
            AddLocalizationKeyCodeTableFields(context.ContactTechnologies);
            AddLocalizationKeyCodeTableFields(context.MediaManagementStatuses);
            AddLocalizationKeyCodeTableFields(context.MultiApplications);
            AddLocalizationKeyCodeTableFields(context.MediumTypes);
            AddLogEventTableFields(context.LogEvents);
            AddLocalizationKeyCodeTableFields(context.LogTypes);
            AddLocalizationKeyCodeTableFields(context.ServiceFunctions);
            AddLocalizationKeyCodeTableFields(context.TimeZoneStates);
            AddLocalizationKeyCodeTableFields(context.HolidayTypes);
            AddLocalizationKeyCodeTableFields(context.JobTypes);
            AddLocalizationKeyCodeTableFields(context.JobTransferStatuses);
            AddComponentStatusTableFields(context.ComponentStatuses);
            AddLocalizationKeyCodeTableFields(context.ComponentFunctionalStatuses);
            AddLocalizationKeyCodeTableFields(context.FreepassModes);
            AddLocalizationKeyCodeTableFields(context.BatteryOffStatuses);
            AddLocalizationKeyCodeTableFields(context.CylinderTypes);
            AddLocalizationKeyCodeTableFields(context.CylinderModels);
            AddLocalizationKeyCodeTableFields(context.CylinderMountingTypes);
            AddLocalizationKeyCodeTableFields(context.SoftwareConfigurations);
            AddLocalizationKeyCodeTableFields(context.TransactionTypes);
            AddLocalizationKeyCodeTableFields(context.BatteryStatuses);
            AddLocalizationKeyCodeTableFields(context.ValidationModes);
            AddLocalizationKeyCodeTableFields(context.PrintOperations);
            AddLocalizationKeyCodeTableFields(context.ReportTemplateNames);
            AddLocalizationKeyCodeTableFields(context.ReportTemplateTextVersions);
            AddLocalizationKeyCodeTableFields(context.AccessProfileOwners);
            AddLocalizationKeyCodeTableFields(context.LanguageOptions);
            AddLocalizationKeyCodeTableFields(context.SeaNetFunctionalStatuses);
            AddLocalizationKeyCodeTableFields(context.VntLanguages);
            AddLocalizationKeyCodeTableFields(context.ElmStatuses);
        }

        #endregion

        #region Private Methods
        //update of LocalizationKeyCodeTable tables via reflection
        public static void AddLocalizationKeyCodeTableFields<T>(IDbSet<T> localizationKeyCodeTable)
            where T : LocalizationKeyCodeTable, new()
        {
            // GetFields returns public instance and static fields, and IsLiteral keeps only the
            // const ones.
            foreach (var fieldInfo in typeof (T).GetFields())
            {
                if (fieldInfo.IsLiteral)
                {
                    // AddOrUpdate without an identifier expression matches on the primary key. An
                    // existing row with this Id has its LocKeyCode overwritten, and a missing one
                    // is inserted. The cast throws if a const is not an int. For example, const
                    // ValueX = 3 yields the row Id 3, LocKeyCode "ValueX".
                    localizationKeyCodeTable.AddOrUpdate(new T
                    {
                        Id = (int) fieldInfo.GetValue(fieldInfo),
                        LocKeyCode = fieldInfo.Name
                    });
                }
            }
        }
        
            /// <summary>
            /// Same reflection pass as the generic method, specialised to LogEvent so that Code can
            /// be filled in from the constant's name.
            /// </summary>
            private static void AddLogEventTableFields(IDbSet<LogEvent> logEventsTable)
        {
            foreach (var fieldInfo in typeof(LogEvent).GetFields())
            {
                if (fieldInfo.IsLiteral)
                {
                    logEventsTable.AddOrUpdate(new LogEvent
                    {
                        Id = (int)fieldInfo.GetValue(fieldInfo),

                        LocKeyCode = fieldInfo.Name,
                        Code = GetLogEventCode(fieldInfo.Name)
                    });
                }
            }
        }

        /// <summary>
        /// Codes are text and not unique. LogInOfUser and LogOutOfUser both give "1", ImportCsv and
        /// ExportCsv both give "10", and PasswordChanges gives "2.5".
        /// </summary>
        private static string GetLogEventCode(string name)
        {
            switch (name)
            {
                case "LogInOfUser":
                    return "1";
                case "LogOutOfUser":
                    return "1";
                case "UserRoleChanges":
                    return "2";
                case "PasswordChanges":
                    return "2.5";
                case "AccessAttempts":
                    return "3";
                case "LicensingChanges":
                    return "4";
                case "UpdateOfSw":
                    return "5";
                case "ImportFromNavision":
                    return "6";
                case "SepSynchronization":
                    return "7";
                case "ExportComplete":
                    return "8";
                case "Backup":
                    return "9";
                case "ImportCsv":
                    return "10";
                case "ExportCsv":
                    return "10";
                case "Restore":
                    return "11";
                case "UiuSynchronization":
                    return "13";
                case "VntSynchronization":
                    return "14";
                case "TableTankReaderSynchronization":
                    return "15";
                // A name not listed gets an empty Code rather than an error, so a new LogEvent
                // constant needs its own case here to get a code.
                default:
                    return string.Empty;
            }
        }

        private static void AddComponentStatusTableFields(IDbSet<ComponentStatus> componentStatusTable)
        {
            // Loads every existing row once. The lookups below run against this list, which never
            // includes rows added later in this method.
            var componentStatusList = componentStatusTable.ToList();

            var componentStatusImportKeysWithValues = new[]
            {
                new { Key = 1, Value = "Geliefert/livré" },
                new { Key = 2, Value = "Montiert/monté" },
                new { Key = 3, Value = "Projektiert/projeté" },
                new { Key = 4, Value = "Vernichtet/détruit" }
            };

            // Only keys that no row carries yet are processed, so a second run does nothing.
            // Example: rows with Id 1 to 4 and no ImportKey get ImportKey 1 to 4 on the first run,
            // and the next run finds all four keys already present.
            foreach (var status in componentStatusImportKeysWithValues.Where(status => componentStatusList.All(s => s.ImportKey != status.Key)))
            {
                // A row is matched by Id first and then by its bilingual Name, which covers rows
                // whose Id differs from the key.
                var componentStatus = componentStatusList.FirstOrDefault(s => s.Id == status.Key) ??
                                      componentStatusList.FirstOrDefault(s => s.Name == status.Value);
                if (componentStatus != null)
                {
                    // The row is tracked, so the new key is stored when the caller saves, and no
                    // extra row is added.
                    componentStatus.ImportKey = status.Key;
                }
                else
                {
                    // With no match, a row is added with only ImportKey and Name set. An empty
                    // table therefore ends up with four new rows.
                    componentStatusTable.Add(new ComponentStatus
                    {
                        ImportKey = status.Key,
                        Name = status.Value
                    });
                }
            }
        }

        #endregion
    }
}
