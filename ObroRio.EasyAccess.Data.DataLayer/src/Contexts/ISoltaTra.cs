using System.Data.Entity;
using System.Data.Entity.Infrastructure;

using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Licensing;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Logging;
using ObroRio.EasyAccess.Data.Model.Matrix;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.People;
using ObroRio.EasyAccess.Data.Model.Reports;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.Data.Model.Security;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Data.Model.TimeProfiles.StandardAndFocus;
using ObroRio.EasyAccess.Data.Model.UserPreferences;
using ObroRio.EasyAccess.Data.Model.Visualization;

using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;
using ObroRio.EasyAccess.Data.Model.Import;

namespace ObroRio.EasyAccess.Data.DataLayer.Contexts
{
    /// <summary>
    /// This interface is the context contract that repositories and facades depend on, so a
    /// different context can be supplied in its place. It exposes entity sets plus Entry,
    /// ChangeTracker, Database and Configuration for work that goes beyond plain set queries.
    /// </summary>
    public interface ISoltaTra
    {
        //Security
        /// <summary>
        /// Gets or sets the <see cref="User"/> entities.
        /// </summary>
        IDbSet<User> Users { get; set; }

        //Locking Plan
        /// <summary>
        /// Gets or sets the <see cref="Lockingplan" /> entities.
        /// </summary>
        IDbSet<Lockingplan> Lockingplans { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="LockingPlanState"/> entities.
        /// </summary>
        IDbSet<LockingPlanState> LockingPlanStates { get; set; }

        //Person Management
        /// <summary>
        /// Gets or sets the <see cref="Person"/> entities.
        /// </summary>
        IDbSet<Person> People { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="PersonGroup"/> entities.
        /// </summary>
        IDbSet<PersonGroup> Groups { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="PersonStatus"/> entities.
        /// </summary>
        IDbSet<PersonStatus> Statuses { get; set; }

        //Report
        /// <summary>
        /// Gets or sets the <see cref="ReportTemplate" /> entities.
        /// </summary>
        IDbSet<ReportTemplate> ReportTemplates { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ReportTemplateText" /> entities.
        /// </summary>
        IDbSet<ReportTemplateText> ReportTemplatesTexts { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ReportDefinition" /> entities.
        /// </summary>
        IDbSet<ReportDefinition> ReportDefinitions { get; set; }

        //User Settings
        /// <summary>
        /// Gets or sets the <see cref="GridLayout" /> entities.
        /// </summary>
        IDbSet<GridLayout> GridLayouts { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="UserApplicationSettings" /> entities.
        /// </summary>
        IDbSet<UserApplicationSettings> UserApplicationSettings { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="SettingsNotification" /> entities.
        /// </summary>
        IDbSet<SettingsNotification> NotificationSettings { get; set; }

        //Application Settings
        /// <summary>
        /// Gets or sets the <see cref="ApplicationSettings" /> entities.
        /// </summary>
        IDbSet<ApplicationSettings> ApplicationSettings { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="QuickAccessToolbarLayout" /> entities.
        /// </summary>
        IDbSet<QuickAccessToolbarLayout> QuickAccessToolbarLayout { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="MatrixPrintOptionLayout" /> entities.
        /// </summary>
        IDbSet<MatrixPrintOptionLayout> MatrixPrintOptionLayout { get; set; }

        //Media
        /// <summary>
        /// Gets or sets the <see cref="Medium" /> entities.
        /// </summary>
        IDbSet<Medium> Media { get; set; }

        /// <summary>
        /// Set of ForeignMedium entities, exposed next to the general Media set.
        /// </summary>
        IDbSet<ForeignMedium> ForeignMedia { get; set; }

        /// <summary>
        /// Set of MechanicalMedium entities, exposed next to the general Media set.
        /// </summary>
        IDbSet<MechanicalMedium> MechanicalMedia { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="MediaDepot" /> entities.
        /// </summary>
        IDbSet<MediaDepot> Depots { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="StandardUseElectronicMedium" /> entities.
        /// </summary>
        IDbSet<StandardUseElectronicMedium> ElectronicMedia { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="MutationMedium" /> entities.
        /// </summary>
        IDbSet<MutationMedium> MutationMedia { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="InitializationMedium" /> entities.
        /// </summary>
        IDbSet<InitializationMedium> InitializationMedia { get; set; }

        /// <summary>
        /// Set of InitializationMediumResult entities, kept separate from the InitializationMedia
        /// set.
        /// </summary>
        IDbSet<InitializationMediumResult> InitializationMediaResults { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="FocusPlusElectronicMedium" /> entities.
        /// </summary>
        IDbSet<FocusPlusElectronicMedium> FocusPlusElectronicMedia { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="BatteryChangeMedium" /> entities.
        /// </summary>
        IDbSet<BatteryChangeMedium> BatteryChangeMedia { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="RemovalMedium" /> entities.
        /// </summary>
        IDbSet<RemovalMedium> RemovalMedia { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="FreePassOffMedium" /> entities.
        /// </summary>
        IDbSet<FreePassOffMedium> FreePassOffMedia { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Designation" /> entities.
        /// </summary>
        IDbSet<Designation> Designations { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ManufacturedArticle" /> entities.
        /// </summary>
        IDbSet<ManufacturedArticle> ManufacturedArticles { get; set; }

        //Time Profiles
        /// <summary>
        /// Gets or sets the <see cref="TimeZoneState" /> entities.
        /// </summary>
        IDbSet<TimeZoneState> TimeZoneStates { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="TimeZone" /> entities.
        /// </summary>
        IDbSet<TimeZone> TimeZones { get; set; }

        #region Medium

        /// <summary>
        /// Gets or sets the <see cref="MediumTimeProfile" /> entities.
        /// </summary>
        IDbSet<MediumTimeProfile> MediaTimeProfiles { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="StandardAndFocusMediumTimeProfile" /> entities.
        /// </summary>
        IDbSet<StandardAndFocusMediumTimeProfile> StandardMediumTimeProfiles { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="FocusProMediumTimeProfile" /> entities.
        /// </summary>
        IDbSet<FocusProMediumTimeProfile> FocusProTimeProfiles { get; set; }

        #endregion

        #region Access Profile

        /// <summary>
        /// Gets or sets the <see cref="AccessProfile" /> entities.
        /// </summary>
        IDbSet<AccessProfile> AccessProfiles { get; set; }

        #endregion

        #region Components

        /// <summary>
        /// Gets or sets the <see cref="ComponentStatus" /> entities.
        /// </summary>
        IDbSet<ComponentStatus> ComponentStatuses { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ElectronicComponent" /> entities.
        /// </summary>
        IDbSet<ElectronicComponent> ElectronicComponents { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="MechanicalComponent" /> entities.
        /// </summary>
        IDbSet<MechanicalComponent> MechanicalComponents { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="EntryPoint" /> entities.
        /// </summary>
        IDbSet<EntryPoint> EntryPoints { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="DoorGroup" /> entities.
        /// </summary>
        IDbSet<DoorGroup> DoorGroups { get; set; }

        #endregion

        #region Component Time

        /// <summary>
        /// Gets or sets the <see cref="ComponentTimeProfile" /> entities.
        /// </summary>
        IDbSet<ComponentTimeProfile> ComponentTimeProfiles { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="StandardAndFocusComponentTimeProfile" /> entities.
        /// </summary>
        IDbSet<StandardAndFocusComponentTimeProfile> StandardComponentTimeProfiles { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="FocusProComponentTimeProfile" /> entities.
        /// </summary>
        IDbSet<FocusProComponentTimeProfile> FocusProComponentTimeProfiles { get; set; }

        #endregion

        #region Calendar

        /// <summary>
        /// Gets or sets the <see cref="Calendar" /> entities.
        /// </summary>
        IDbSet<Calendar> Calendars { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="CalendarDetail" /> entities.
        /// </summary>
        IDbSet<CalendarDetail> CalendarDetails { get; set; }

        #endregion

        #region Jobs

        /// <summary>
        /// Gets or sets the <see cref="EntityChange" /> entities.
        /// </summary>
        IDbSet<EntityChange> EntityChanges { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="JobTransfer" /> entities.
        /// </summary>
        IDbSet<JobTransfer> JobTransfers { get; set; }

        #endregion

        #region Device

        /// <summary>
        /// Set of Device entities.
        /// </summary>
        IDbSet<Device> Devices { get; set; }

        /// <summary>
        /// Set of DeviceDetails entities, exposed as a separate set from Devices.
        /// </summary>
        IDbSet<DeviceDetails> DeviceDetails { get; set; }

        #endregion

        #region Medium Capacity

        /// <summary>
        /// Set of MediumCapacity entities.
        /// </summary>
        IDbSet<MediumCapacity> MediaCapacities { get; set; }

        #endregion
        #region Error Logging

        /// <summary>
        /// Gets or sets the <see cref="ErrorLog" /> entities.
        /// </summary>
        IDbSet<ErrorLog> ErrorLogs { get; set; }

        #endregion
        #region General Logging

        /// <summary>
        /// Gets or sets the <see cref="LogEntry" /> entities.
        /// </summary>
        IDbSet<LogEntry> LogEntries { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="LogEvent" /> entities.
        /// </summary>
        IDbSet<LogEvent> LogEvents { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="LogType" /> entities.
        /// </summary>
        IDbSet<LogType> LogTypes { get; set; }

        #endregion

        #region Licensing

        /// <summary>
        /// Gets or sets the <see cref="License" /> entities.
        /// </summary>
        IDbSet<License> Licenses { get; set; }

        #endregion

        #region SeaNet

        /// <summary>
        /// Set of UiuDevice entities.
        /// </summary>
        IDbSet<UiuDevice> UiuDevices { get; set; }

        /// <summary>
        /// Set of VntDevice entities.
        /// </summary>
        IDbSet<VntDevice> VntDevices { get; set; }

        #endregion

        #region Matrix

        /// <summary>
        /// Gets or sets the <see cref="Matrix" /> entities.
        /// </summary>
        IDbSet<Matrix> Matrices { get; set; }

        #endregion

        #region ConceptPosition

        /// <summary>
        /// Gets or sets the <see cref="ConceptPosition" /> entities.
        /// </summary>
        IDbSet<ConceptPosition> ConceptPositions { get; set; }

        #endregion

        #region Synchronizations

        /// <summary>
        /// Set of Synchronization entities.
        /// </summary>
        IDbSet<Synchronization> Synchronizations { get; set; }

        #endregion

        #region Hierarchies

        /// <summary>
        /// Gets or sets the <see cref="Hierarchy" /> entities.
        /// </summary>
        IDbSet<Hierarchy> Hierarchies { get; set; }

        #endregion

        #region FloorPlan

        /// <summary>
        /// Set of FloorPlan entities.
        /// </summary>
        IDbSet<FloorPlan> FloorPlans { get; set; }
        /// <summary>
        /// Set of EntryPointMapPosition entities, exposed as a separate set from FloorPlans.
        /// </summary>
        IDbSet<EntryPointMapPosition> EntryPointMapPositions { get; set; }

        #endregion

        /// <summary>
        /// Gives access to an entity's tracking state and original values. Reverting changes
        /// against the ChangeTracker relies on this.
        /// </summary>
        DbEntityEntry Entry(object entity);
        /// <summary>
        /// Typed overload of Entry, so property access on the returned entry stays strongly typed.
        /// </summary>
        DbEntityEntry<TEntity> Entry<TEntity>(TEntity entity) where TEntity : class;

        /// <summary>
        /// Exposes the change tracker, so callers can inspect or reset the state of every tracked
        /// entity and not just one.
        /// </summary>
        DbChangeTracker ChangeTracker { get; }

        /// <summary>
        /// Gets the <see cref="System.Data.Entity.Database"/> instance for the context.
        /// </summary>
        Database Database { get; }

        /// <summary>
        /// Gets the <see cref="DbContextConfiguration"/> instance for the context.
        /// </summary>
        DbContextConfiguration Configuration { get; }
    }
}
