/*
 * Holds string constants, each equal to its own member name, so that code which names an entity
 * kind can use one shared spelling instead of a literal. Because the members are const, their
 * values are compiled into every assembly that uses them. Changing a value therefore only reaches
 * those assemblies once they are rebuilt.
 */
namespace ObroRio.EasyAccess.Common.Core
{
    public static class EntityNames
    {
        /// <summary>
        /// Each value is plain text, so editing one changes how every comparison or stored key that
        /// uses it matches.
        /// </summary>
        public const string AccessProfile = "AccessProfile";
        public const string ApplicationSetting = "ApplicationSetting";
        public const string BlackList = "BlackList";
        public const string Calendar = "Calendar";
        public const string CalendarDetail = "CalendarDetail";
        public const string ComponentStatus = "ComponentStatus";
        public const string ComponentTimeProfile = "ComponentTimeProfile";
        public const string ConceptPosition = "ConceptPosition";
        public const string Device = "Device";
        public const string Designation = "Designation";
        public const string DoorGroup = "DoorGroup";
        public const string ElectronicComponent = "ElectronicComponent";
        public const string ElmDevice = "ElmDevice";
        public const string EntryPoint = "EntryPoint";
        public const string ErrorLog = "ErrorLog";
        public const string GridLayout = "GridLayout";
        public const string InitializationMedium = "InitializationMedium";
        public const string Job = "Job";
        public const string License = "License";
        /// <summary>
        /// The value keeps the lowercase p as written, and ordinal string comparison against
        /// "LockingPlan" would not match it.
        /// </summary>
        public const string Lockingplan = "Lockingplan";
        public const string LogEntry = "LogEntry";
        public const string Matrix = "Matrix";
        public const string MechanicalComponent = "MechanicalComponent";
        public const string MediaDepots = "MediaDepots";
        public const string Medium = "Medium";
        public const string MediumTimeProfile = "MediumTimeProfile";
        public const string Person = "Person";
        public const string PersonGroup = "PersonGroup";
        public const string PersonStatus = "PersonStatus";
        public const string QuickAccessToolbarLayout = "QuickAccessToolbarLayout";
        public const string ReportTemplate = "ReportTemplate";
        public const string SettingsNotification = "SettingsNotification";
        public const string Transaction = "Transaction";
        public const string User = "User";
        /// <summary>
        /// This value and the next differ only by a trailing s and are separate keys, so picking
        /// the wrong one silently addresses a different entity kind.
        /// </summary>
        public const string UserApplicationSetting = "UserApplicationSetting";
        public const string UserApplicationSettings = "UserApplicationSettings";
        public const string RightList = "RightList";
        public const string ScList = "ScList";
        public const string UiuDevice = "UiuDevice";
        public const string VntDevice = "VntDevice";
        public const string MatrixPrintOptionLayout = "MatrixPrintOptionLayout";
        public const string HierarchyTree = "HierarchyTree";
        public const string FloorPlan = "FloorPlan";
        public const string EntryPointPosition = "EntryPointPosition";
    }
}
