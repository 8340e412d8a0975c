/*
 * Defines the Entity Framework 6 context that maps the model's entity types onto tables spread
 * across many named schemas of a SQL Server database. Each constructor hooks the connection's
 * state changes, so that every fresh open outside an ambient transaction sets the session
 * isolation level, and Dispose removes that hook. On the first model build, OnModelCreating
 * registers and validates the bulk-extension license and sets process-wide bulk defaults. It then
 * maps tables, relationships, cascade rules and two table-per-hierarchy time profile families,
 * partly inline and partly through separate configuration classes. Code typed against ISoltaTra
 * reaches the base context through explicit interface members.
 */
using ObroRio.EasyAccess.Data.DataLayer.Contexts.Configurations;
using ObroRio.EasyAccess.Data.DataLayer.Contexts.Configurations.AccessProfiles;
using ObroRio.EasyAccess.Data.DataLayer.Contexts.Configurations.Components;
using ObroRio.EasyAccess.Data.DataLayer.Contexts.Configurations.Media;
using ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings.Components;
using ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings.Jobs;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Common;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Licensing;
using ObroRio.EasyAccess.Data.Model.Logging;
using ObroRio.EasyAccess.Data.Model.Matrix;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.People;
using ObroRio.EasyAccess.Data.Model.Reports;
using ObroRio.EasyAccess.Data.Model.Security;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Data.Model.TimeProfiles.StandardAndFocus;
using ObroRio.EasyAccess.Data.Model.Transactions;
using ObroRio.EasyAccess.Data.Model.UserPreferences;
using ObroRio.EasyAccess.Data.Model.Visualization;
using System;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Transactions;
using Z.BulkOperations;
using Z.EntityFramework.Extensions;
using SettingsNotification = ObroRio.EasyAccess.Data.Model.UserPreferences.SettingsNotification;
using Transaction = ObroRio.EasyAccess.Data.Model.Transactions.Transaction;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

namespace ObroRio.EasyAccess.Data.DataLayer.Contexts
{
    /// <summary>
    /// The SoltaTra class defines the DbSets and the concrete model built from the confuration mapping
    /// classes into the existing database
    /// </summary>
    public class SoltaTra : DbContext, ISoltaTra
    {
        /// <summary>
        /// Name of the discriminator column used by both the MediumTimeProfile and
        /// ComponentTimeProfile table-per-hierarchy mappings. Renaming it changes the column Entity
        /// Framework reads and writes in both tables.
        /// </summary>
        private const string TimeProfileDiscriminator = "TimeProfileType";
        /// <summary>
        /// Discriminator value stored for FocusPro rows in both time profile tables. Rows already
        /// in the database carry this exact text, so changing it makes those rows stop loading as
        /// the FocusPro types.
        /// </summary>
        private const string FocusProTimeProfileDiscriminator = "FocusProTimeProfile";
        /// <summary>
        /// Discriminator value stored for standard-and-focus rows in both time profile tables. Like
        /// the FocusPro value, it must match the text already stored in existing rows.
        /// </summary>
        private const string StandardTimeProfileDiscriminator = "StandardTimeProfile";

        /// <summary>
        /// Guards Dispose so the StateChange handler is detached only once, even when Dispose runs
        /// several times.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// The parameterless constructor lets Entity Framework pick the connection by its own
        /// convention. Like the other two constructors, it attaches OnStateChange right after the
        /// base context is built.
        /// </summary>
        public SoltaTra()
        {
            // Subscribing here means the handler also runs for connections that Entity Framework
            // opens and closes itself around each query or SaveChanges.
            Database.Connection.StateChange += OnStateChange;
        }

        /// <summary>
        /// Accepts either a connection string name from configuration or a full connection string,
        /// both of which are resolved by the base DbContext.
        /// </summary>
        public SoltaTra(string nameOrConnectionString)
            : base(nameOrConnectionString)
        {
            Database.Connection.StateChange += OnStateChange;
        }

        /// <summary>
        /// Wraps a connection created by the caller. When contextOwnsConnection is false, the
        /// connection outlives this context, which is why Dispose must remove the handler.
        /// </summary>
        public SoltaTra(System.Data.Common.DbConnection existingConnection, bool contextOwnsConnection)
         : base(existingConnection, contextOwnsConnection)
        {
            Database.Connection.StateChange += OnStateChange;
        }

        /// <summary>
        /// Runs synchronously inside the connection's Open call. Any exception from the command
        /// therefore surfaces to whoever opened the connection, for example a query or SaveChanges.
        /// </summary>
        void OnStateChange(object sender, StateChangeEventArgs args)
        {
            // The three conditions together fire the reset only on a real transition into Open,
            // not on repeated Open notifications. They also skip it whenever a System.Transactions
            // scope is active, so the isolation level chosen by that scope is left alone.
            if (args.CurrentState == System.Data.ConnectionState.Open 
                && args.OriginalState != ConnectionState.Open
                && System.Transactions.Transaction.Current == null)
            {
                // Uses the same connection the context uses, so the SET statement applies to the
                // session that subsequent queries run on. The command is disposed right after it
                // executes.
                using (var command = Database.Connection.CreateCommand())
                {
                    // As there is no ambient transaction hook we can anchor our read committed snapshot transactions.
                    command.CommandText = "SET TRANSACTION ISOLATION LEVEL READ COMMITTED";
                    // The statement returns no rows. Its effect is a session setting that stays in
                    // force until the session changes it again or the connection closes.
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Detaches the handler before calling the base Dispose, because the base may dispose the
        /// connection when it owns it. Without this step, a caller-owned connection would keep a
        /// reference to a disposed context and keep calling its handler.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
                // Database.Connection is still reachable here because base.Dispose has not run
                // yet.
                Database.Connection.StateChange -= OnStateChange;
            }
            // Always forwarded, even on repeat calls. Repeat handling is left to the base class.
            base.Dispose(disposing);
        }

        /// <summary>
        /// The IDbSet properties are filled in by DbContext when the context is constructed, so
        /// callers never assign them. The table and relationship mapping for each entity type comes
        /// from OnModelCreating, not from these declarations.
        /// </summary>
        public IDbSet<User> Users { get; set; }
        public IDbSet<Lockingplan> Lockingplans { get; set; }
        public IDbSet<LockingPlanState> LockingPlanStates { get; set; }
        public IDbSet<Person> People { get; set; }
        public IDbSet<PersonGroup> Groups { get; set; }
        public IDbSet<PersonStatus> Statuses { get; set; }
        public IDbSet<ReportTemplate> ReportTemplates { get; set; }
        public IDbSet<ReportTemplateText> ReportTemplatesTexts { get; set; }
        public IDbSet<ReportDefinition> ReportDefinitions { get; set; }
        public IDbSet<GridLayout> GridLayouts { get; set; }
        public IDbSet<UserApplicationSettings> UserApplicationSettings { get; set; }
        public IDbSet<SettingsNotification> NotificationSettings { get; set; }
        public IDbSet<ApplicationSettings> ApplicationSettings { get; set; }
        public IDbSet<QuickAccessToolbarLayout> QuickAccessToolbarLayout { get; set; }
        public IDbSet<MatrixPrintOptionLayout> MatrixPrintOptionLayout { get; set; }
        /// <summary>
        /// Medium is the root of the media hierarchy. The derived sets below, such as ForeignMedia
        /// or MechanicalMedia, query the same mapping, restricted to their own subtype.
        /// </summary>
        public IDbSet<Medium> Media { get; set; }
        public IDbSet<ForeignMedium> ForeignMedia { get; set; }
        public IDbSet<MechanicalMedium> MechanicalMedia { get; set; }
        public IDbSet<MediaDepot> Depots { get; set; }
        public IDbSet<StandardUseElectronicMedium> ElectronicMedia { get; set; }
        public IDbSet<MutationMedium> MutationMedia { get; set; }
        public IDbSet<InitializationMedium> InitializationMedia { get; set; }
        public IDbSet<InitializationMediumResult> InitializationMediaResults { get; set; }
        public IDbSet<FocusPlusElectronicMedium> FocusPlusElectronicMedia { get; set; }
        public IDbSet<BatteryChangeMedium> BatteryChangeMedia { get; set; }
        public IDbSet<RemovalMedium> RemovalMedia { get; set; }
        public IDbSet<FreePassOffMedium> FreePassOffMedia { get; set; }
        public IDbSet<Designation> Designations { get; set; }
        public IDbSet<ManufacturedArticle> ManufacturedArticles { get; set; }
        public IDbSet<TimeZoneState> TimeZoneStates { get; set; }
        public IDbSet<TimeZone> TimeZones { get; set; }
        /// <summary>
        /// Querying this set returns rows of every time profile subtype from the MediumTimeProfile
        /// table. The two sets that follow filter that table by discriminator value.
        /// </summary>
        public IDbSet<MediumTimeProfile> MediaTimeProfiles { get; set; }
        public IDbSet<StandardAndFocusMediumTimeProfile> StandardMediumTimeProfiles { get; set; }
        public IDbSet<FocusProMediumTimeProfile> FocusProTimeProfiles { get; set; }
        public IDbSet<AccessProfile> AccessProfiles { get; set; }
        public IDbSet<ComponentStatus> ComponentStatuses { get; set; }
        public IDbSet<ElectronicComponent> ElectronicComponents { get; set; }
        public IDbSet<MechanicalComponent> MechanicalComponents { get; set; }
        public IDbSet<EntryPoint> EntryPoints { get; set; }
        public IDbSet<DoorGroup> DoorGroups { get; set; }
        /// <summary>
        /// Same arrangement as the medium time profiles: one table queried through a base set and
        /// two subtype sets.
        /// </summary>
        public IDbSet<ComponentTimeProfile> ComponentTimeProfiles { get; set; }
        public IDbSet<StandardAndFocusComponentTimeProfile> StandardComponentTimeProfiles { get; set; }
        public IDbSet<FocusProComponentTimeProfile> FocusProComponentTimeProfiles { get; set; }
        public IDbSet<Calendar> Calendars { get; set; }
        public IDbSet<CalendarDetail> CalendarDetails { get; set; }
        public IDbSet<EntityChange> EntityChanges { get; set; }
        public IDbSet<JobTransfer> JobTransfers { get; set; }
        public IDbSet<Device> Devices { get; set; }
        public IDbSet<DeviceDetails> DeviceDetails { get; set; }
        public IDbSet<ElmDevice> ElmDevices { get; set; }
        public IDbSet<ElmStatus> ElmStatuses { get; set; }
        public IDbSet<MediumCapacity> MediaCapacities { get; set; }
        public IDbSet<ErrorLog> ErrorLogs { get; set; }
        public IDbSet<LogEntry> LogEntries { get; set; }
        public IDbSet<LogEvent> LogEvents { get; set; }
        public IDbSet<LogType> LogTypes { get; set; }
        public IDbSet<License> Licenses { get; set; }
        public IDbSet<UiuDevice> UiuDevices { get; set; }
        public IDbSet<VntDevice> VntDevices { get; set; }
        public IDbSet<Matrix> Matrices { get; set; }
        public IDbSet<ConceptPosition> ConceptPositions { get; set; }
        public IDbSet<Synchronization> Synchronizations { get; set; }
        public IDbSet<Hierarchy> Hierarchies { get; set; }
        public IDbSet<FloorPlan> FloorPlans { get; set; }
        public IDbSet<EntryPointMapPosition> EntryPointMapPositions { get; set; }
        public IDbSet<AccessProfileOwnerType> AccessProfileOwners { get; set; }
        public IDbSet<JobType> JobTypes { get; set; }
        public IDbSet<JobTransferStatus> JobTransferStatuses { get; set; }
        public IDbSet<MediaPhilosophy> MediaPhilosophies { get; set; }
        public IDbSet<MechanicalSystem> MechanicalSystems { get; set; }
        public IDbSet<PlanningType> PlanningTypes { get; set; }
        public IDbSet<Role> Roles { get; set; }
        public IDbSet<ServiceFunction> ServiceFunctions { get; set; }
        public IDbSet<MediumType> MediumTypes { get; set; }
        public IDbSet<KeyType> KeyTypes { get; set; }
        public IDbSet<ContactTechnology> ContactTechnologies { get; set; }
        public IDbSet<MediaManagementStatus> MediaManagementStatuses { get; set; }
        public IDbSet<FunctionalStatus> FunctionalStatuses { get; set; }
        public IDbSet<MultiApplication> MultiApplications { get; set; }
        public IDbSet<ComponentFunctionalStatus> ComponentFunctionalStatuses { get; set; }
        public IDbSet<FreepassMode> FreepassModes { get; set; }
        public IDbSet<CylinderType> CylinderTypes { get; set; }
        public IDbSet<CylinderModel> CylinderModels { get; set; }
        public IDbSet<CylinderMountingType> CylinderMountingTypes { get; set; }
        public IDbSet<SoftwareConfiguration> SoftwareConfigurations { get; set; }
        public IDbSet<HolidayType> HolidayTypes { get; set; }
        public IDbSet<CalendarHolidayType> CalendarHolidayTypes { get; set; }
        public IDbSet<BatteryOffStatus> BatteryOffStatuses { get; set; }
        public IDbSet<SeriesType> SeriesTypes { get; set; }
        public IDbSet<Transaction> Transactions { get; set; }
        public IDbSet<TransactionType> TransactionTypes { get; set; }
        public IDbSet<BatteryStatus> BatteryStatuses { get; set; }
        public IDbSet<ValidationMode> ValidationModes { get; set; }
        public IDbSet<PrintOperation> PrintOperations { get; set; }
        public IDbSet<ReportTemplateName> ReportTemplateNames { get; set; }
        public IDbSet<ReportTemplateTextVersion> ReportTemplateTextVersions { get; set; }
        public IDbSet<LanguageOption> LanguageOptions { get; set; }
        public IDbSet<SeaNetFunctionalStatus> SeaNetFunctionalStatuses { get; set; }
        public IDbSet<VntLanguage> VntLanguages { get; set; }

      
        /// <summary>
        /// Called by SaveChanges for each tracked entry. The base rule validates only added or
        /// modified entries.
        /// </summary>
        protected override bool ShouldValidateEntity(DbEntityEntry entityEntry)
            {
                // Entries holding these four image-like types are never validated, whatever their
                // state. All other types fall through to the base rule.
                if (entityEntry.Entity is Photo ||
                    entityEntry.Entity is EntryPointPhoto ||
                    entityEntry.Entity is ReportTemplatePhoto ||
                    entityEntry.Entity is FloorPlanImage)
                    return false;
                return base.ShouldValidateEntity(entityEntry);
            } 

        /// <summary>
        /// The OnModelCreating method builds our model out of the configuration mapping classes.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Entity Framework 6 caches the built model per context type, so this method normally
            // runs only once per application domain. The license check and global bulk settings
            // below are therefore applied once, not per context instance.
            base.OnModelCreating(modelBuilder);

            //License registration for Z.EntityFramework .NET - purchased from ZZZ Projects Inc (Extensions)
            Z.EntityFramework.Extensions.LicenseManager.AddLicense("YOUR_LICENSE_NAME",
                "YOUR_LICENSE_KEY");
            // An invalid license throws here, so the model is never built and this context cannot
            // run queries or saves.
            if (!Z.EntityFramework.Extensions.LicenseManager.ValidateLicense(ProviderType.SqlServer))
                throw new Exception("Invalid ZZZ Projects License!");

            // You can define Zzz Project context option globally
            // It applies with all current and next operations
            BulkOperationManager.BulkOperationBuilder = operation =>
            {
                // BatchTimeout, BatchSize and ParallelBatchByTask set the timeout, the number of
                // rows per batch and the number of parallel tasks. For example, a bulk insert of
                // 10,000 rows would be sent as 10 batches of 1,000 rows.
                operation.BatchTimeout = 1000;
                operation.TemporaryTableInsertBatchSize = 0;
                operation.BatchSize = 1000;
                operation.ParallelBatchByTask = 8;
            };
            
            #region People

            // The second argument of ToTable is the database schema, so each region below places
            // its tables in one named schema, such as People here.
            modelBuilder.Entity<Person>().ToTable("Person", "People");
            modelBuilder.Entity<PersonGroup>().ToTable("PeopleGroup", "People");
            modelBuilder.Entity<PersonStatus>().ToTable("Status", "People");
            modelBuilder.Entity<Photo>().ToTable("Photo", "People");
            modelBuilder.Entity<Note>().ToTable("Note", "People");

            // One-to-zero-or-one relationship: Photo is the dependent and shares Person's key.
            // Deleting a Person also deletes its Photo in the database.
            modelBuilder.Entity<Person>()
                .HasOptional(p => p.Photo)
                .WithRequired(ph => ph.PhotoOf)
                .WillCascadeOnDelete(true);

            // No cascade, so deleting a group never deletes its members. Members that still
            // reference the group must be cleared first, or the delete fails on the foreign key.
            modelBuilder.Entity<Person>()
                .HasOptional(p => p.Group)
                .WithMany(pg => pg.Members)
                .WillCascadeOnDelete(false);

            // Same rule as for groups: removing a status leaves people intact, and people that
            // still reference it block the delete.
            modelBuilder.Entity<Person>()
                .HasOptional(p => p.Status)
                .WithMany(p => p.PeopleWithStatus)
                .WillCascadeOnDelete(false);

            // Many-to-many relationship stored in the Persons_LockingPlans join table. The empty
            // WithMany means Lockingplan has no navigation back to people, so the link can only be
            // traversed from Person.
            modelBuilder.Entity<Person>()
                .HasMany(p => p.LockingPlans)
                .WithMany()
                .Map(
                    m =>
                    {
                        m.MapLeftKey("PersonId");
                        m.MapRightKey("LockingPlanId");
                        m.ToTable("Persons_LockingPlans", "People");
                    }
                );
            #endregion
            #region Lockingplans

            // These tables live in the Sites schema, even though the entity types are named after
            // locking plans.
            modelBuilder.Entity<Lockingplan>().ToTable("Lockingplan", "Sites");
            modelBuilder.Entity<LockingPlanState>().ToTable("LockingPlanState", "Sites");
            modelBuilder.Entity<MediaPhilosophy>().ToTable("MediaPhilosophyCodeList", "Sites");
            modelBuilder.Entity<MechanicalSystem>().ToTable("MechanicalSystemCodeList", "Sites");
            modelBuilder.Entity<PlanningType>().ToTable("PlanningTypeCodeList", "Sites");

            #endregion
            #region Security

            modelBuilder.Entity<User>().ToTable("SeaUser", "Security");
            modelBuilder.Entity<Role>().ToTable("RoleTypeCodeList", "Security");

            // Many-to-many relationship stored in Users_LockingPlans, with UserId on the left and
            // LockingPlanId on the right. Like the person link, it has no inverse navigation on
            // Lockingplan.
            modelBuilder.Entity<User>()
                .HasMany(u => u.UnblockedLockingPlans)
                .WithMany()
                .Map(
                    m =>
                    {
                        m.MapLeftKey("UserId");
                        m.MapRightKey("LockingPlanId");
                        m.ToTable("Users_LockingPlans", "Security");
                    }
                );
            #endregion
            #region Settings

            modelBuilder.Entity<GridLayout>().ToTable("GridLayout", "Settings");
            modelBuilder.Entity<UserApplicationSettings>().ToTable("UserApplicationSetting", "Settings");
            modelBuilder.Entity<SettingsNotification>().ToTable("NewVersionNotificationSetting", "Settings");
            modelBuilder.Entity<QuickAccessToolbarLayout>().ToTable("QuickAccessToolbarLayout", "Settings");
            modelBuilder.Entity<ApplicationSettings>().ToTable("ApplicationSetting", "Settings");
            modelBuilder.Entity<LanguageOption>().ToTable("LanguageOptionCodeList", "Settings");
            modelBuilder.Entity<MatrixPrintOptionLayout>().ToTable("MatrixPrintOptionLayout", "Settings");

            // The four required code-list references on UserApplicationSettings all disable
            // cascade. A language option, culture, print operation or text version row cannot be
            // deleted while any settings row points to it.
            modelBuilder.Entity<UserApplicationSettings>()
                .HasRequired(t => t.DefaultTemplateLanguageOption)
                .WithMany()
                .WillCascadeOnDelete(false);
            modelBuilder.Entity<UserApplicationSettings>()
                .HasRequired(t => t.Culture)
                .WithMany()
                .WillCascadeOnDelete(false);
            modelBuilder.Entity<UserApplicationSettings>()
                .HasRequired(t => t.DefaultTemplatePrintOperation)
                .WithMany()
                .WillCascadeOnDelete(false);

            modelBuilder.Entity<UserApplicationSettings>()
                .HasRequired(t => t.DefaultTemplateTextVersion)
                .WithMany()
                .WillCascadeOnDelete(false);
            #endregion
            #region Reports

            modelBuilder.Entity<ReportDefinition>().ToTable("ReportDefinition", "Reports");
            modelBuilder.Entity<ReportTemplate>().ToTable("ReportTemplate", "Reports");
            modelBuilder.Entity<ReportTemplateName>().ToTable("ReportTemplateNameCodeList", "Reports");
            modelBuilder.Entity<ReportTemplatePhoto>().ToTable("ReportTemplatePhoto", "Reports");
            modelBuilder.Entity<PrintOperation>().ToTable("PrintOperationCodeList", "Reports");
            modelBuilder.Entity<ReportTemplateText>().ToTable("ReportTemplateText", "Reports");
            modelBuilder.Entity<ReportTemplateTextVersion>().ToTable("ReportTemplateTextVersionCodeList", "Reports");

            // Each report definition needs a name row from ReportTemplateNameCodeList. Deleting a
            // name in use is rejected rather than removing the definitions that use it.
            modelBuilder.Entity<ReportDefinition>()
                 .HasRequired(t => t.Name)
                 .WithMany()
                 .WillCascadeOnDelete(false);

            // Makes the TextType column non-nullable in the mapping. A ReportTemplateText without
            // a TextType value is rejected by the database.
            modelBuilder.Entity<ReportTemplateText>()
                .Property(t => t.TextType).IsRequired();
            modelBuilder.Entity<ReportTemplateText>()
                .HasRequired(t => t.TextVersion)
                .WithMany()
                .WillCascadeOnDelete(false);
            // Deleting a template does not remove its texts. Texts that still reference the
            // template block the delete.
            modelBuilder.Entity<ReportTemplateText>()
                .HasRequired(t => t.Template)
                .WithMany()
                .WillCascadeOnDelete(false);
            modelBuilder.Entity<ReportTemplateText>()
                .HasRequired(t => t.LanguageOption)
                .WithMany()
                .WillCascadeOnDelete(false);

            // One-to-zero-or-one relationship: the photo is the dependent and shares the
            // template's key. Deleting a template removes its logo, unlike its texts, which must
            // be removed first.
            modelBuilder.Entity<ReportTemplatePhoto>()
                .HasRequired(t => t.Template)
                .WithOptional(t => t.Logo)
                .WillCascadeOnDelete(true);
            #endregion
            #region Media

            modelBuilder.Entity<MediumType>().ToTable("MediumTypeCodeList", "Media");
            modelBuilder.Entity<ContactTechnology>().ToTable("ContactTechnologyCodeList", "Media");
            modelBuilder.Entity<KeyType>().ToTable("KeyTypeCodeList", "Media");
            modelBuilder.Entity<ServiceFunction>().ToTable("ServiceFunctionCodeList", "Media");
            modelBuilder.Entity<MediaManagementStatus>().ToTable("ManagementStatusCodeList", "Media");
            modelBuilder.Entity<FunctionalStatus>().ToTable("FunctionalStatusCodeList", "Media");
            modelBuilder.Entity<MultiApplication>().ToTable("MultiApplicationCodeList", "Media");
            modelBuilder.Entity<MediaDepot>().ToTable("Depot", "Media");
            modelBuilder.Entity<MediumCapacity>().ToTable("MediumCapacity", "Media");
            modelBuilder.Entity<Designation>().ToTable("Designation", "Media");

            // Each designation requires a locking plan, and a locking plan with designations
            // cannot be deleted.
            modelBuilder.Entity<Designation>()
               .HasRequired(t => t.Lockingplan)
               .WithMany()
               .WillCascadeOnDelete(false);

            modelBuilder.Entity<ManufacturedArticle>().ToTable("ManufacturedArticle", "Media");

            // The table and inheritance mapping for the medium types lives in these configuration
            // classes, which must be added to the builder before the model is built. Mappings for
            // the same type inline here and in a configuration class would combine, so each medium
            // type's mapping is kept in one place.
            modelBuilder.Configurations.Add(new MediumConfiguration());
            modelBuilder.Configurations.Add(new MechanicalMediumConfiguration());
            modelBuilder.Configurations.Add(new StandardUseElectronicMediumConfiguration());
            modelBuilder.Configurations.Add(new ForeignMediumConfiguration());
            modelBuilder.Configurations.Add(new FocusPlusElectronicMediumConfiguration());
            modelBuilder.Configurations.Add(new StandardFocusElectronicMediumConfiguration());
            modelBuilder.Configurations.Add(new MutationMediumConfiguration());
            modelBuilder.Configurations.Add(new InitializationMediumConfiguration());
            modelBuilder.Configurations.Add(new BatteryChangeMediumConfiguration());
            modelBuilder.Configurations.Add(new RemovalMediumConfiguration());
            modelBuilder.Configurations.Add(new FreePassOffMediumConfiguration());

            modelBuilder.Entity<InitializationMediumResult>().ToTable("InitializationMediumResult", "Media");
            #endregion
            #region Components

            // The schema for the component tables comes from the ComponentCommon.Schema constant,
            // so changing that constant moves all of these tables at once.
            modelBuilder.Entity<ComponentStatus>().ToTable("Status", ComponentCommon.Schema);
            modelBuilder.Entity<CylinderModel>().ToTable("CylinderModel", ComponentCommon.Schema);
            modelBuilder.Entity<CylinderMountingType>().ToTable("CylinderMountingType", ComponentCommon.Schema);
            modelBuilder.Entity<CylinderType>().ToTable("CylinderType", ComponentCommon.Schema);
            modelBuilder.Entity<SoftwareConfiguration>().ToTable("SoftwareConfiguration", ComponentCommon.Schema);
            modelBuilder.Entity<FreepassMode>().ToTable("FreepassMode", ComponentCommon.Schema);
            modelBuilder.Entity<BatteryOffStatus>().ToTable("BatteryOffStatus", ComponentCommon.Schema);
            modelBuilder.Entity<BatteryStatus>().ToTable("BatteryStatus", ComponentCommon.Schema);
            modelBuilder.Entity<ValidationMode>().ToTable("ValidationMode", ComponentCommon.Schema);
            // The table name given here must match the existing database table exactly, including
            // its spelling.
            modelBuilder.Entity<ComponentFunctionalStatus>().ToTable("ComponentFuntionalStatus", ComponentCommon.Schema);

            modelBuilder.Configurations.Add(new ComponentConfiguration());
            modelBuilder.Configurations.Add(new EntryPointConfiguration());
            modelBuilder.Configurations.Add(new ElectronicComponentConfiguration());
            modelBuilder.Configurations.Add(new MechanicalComponentConfiguration());
            modelBuilder.Configurations.Add(new DoorGroupConfiguration());
            #endregion
            #region Tiemprofiles

            // This region covers the access profile and time profile tables, all in the
            // AccessProfiles schema.
            modelBuilder.Entity<AccessProfileOwnerType>().ToTable("AccessProfileOwnersCodeList", "AccessProfiles");
            modelBuilder.Configurations.Add(new AccessProfileConfiguration());

            modelBuilder.Entity<TimeZoneState>().ToTable("TimeZoneStateCodeList", "AccessProfiles");
            modelBuilder.Entity<TimeZone>().ToTable("TimeZone", "AccessProfiles");

            // Table-per-hierarchy mapping: the base type and both subtypes share the
            // MediumTimeProfile table. The TimeProfileType column tells them apart. For example,
            // saving a FocusProMediumTimeProfile writes "FocusProTimeProfile" into that column,
            // and the FocusProTimeProfiles set then filters on that value. Base rows carry
            // "Abstract".
            modelBuilder.Entity<MediumTimeProfile>()
                .Map(
                    m =>
                    {
                        m.ToTable("MediumTimeProfile", "AccessProfiles");
                        m.Requires(TimeProfileDiscriminator).HasValue("Abstract");
                    }
                ).Map<StandardAndFocusMediumTimeProfile>(
                    m =>
                    {
                        m.Requires(TimeProfileDiscriminator).HasValue(StandardTimeProfileDiscriminator);
                    }
                ).Map<FocusProMediumTimeProfile>(
                    m =>
                    {
                        m.Requires(TimeProfileDiscriminator).HasValue(FocusProTimeProfileDiscriminator);
                    }
                );

            // Each medium time profile requires a locking plan, and a locking plan that is still
            // referenced cannot be deleted.
            modelBuilder.Entity<MediumTimeProfile>()
                .HasRequired(ec => ec.Lockingplan)
                .WithMany()
                .WillCascadeOnDelete(false);

            // A time zone belongs to at most one medium time profile through a nullable foreign
            // key. Deleting a profile deletes its time zones with it.
            modelBuilder.Entity<MediumTimeProfile>()
                .HasMany(mt => mt.TimeZones)
                .WithOptional()
                .WillCascadeOnDelete();

            // Uses the same discriminator column name and values as the medium profiles, but in
            // the separate ComponentTimeProfile table.
            modelBuilder.Entity<ComponentTimeProfile>()
                .Map(
                    m =>
                    {
                        m.ToTable("ComponentTimeProfile", "AccessProfiles");
                        m.Requires(TimeProfileDiscriminator).HasValue("Abstract");
                    }
                ).Map<StandardAndFocusComponentTimeProfile>(
                    m =>
                    {
                        m.Requires(TimeProfileDiscriminator).HasValue(StandardTimeProfileDiscriminator);
                    }
                ).Map<FocusProComponentTimeProfile>(
                    m =>
                    {
                        m.Requires(TimeProfileDiscriminator).HasValue(FocusProTimeProfileDiscriminator);
                    }
                );

            modelBuilder.Entity<ComponentTimeProfile>()
                .HasRequired(ec => ec.Lockingplan)
                .WithMany()
                .WillCascadeOnDelete(false);

            // Deleting a component time profile also deletes its time zones. The TimeZone type has
            // one optional owner relationship to medium profiles and one to component profiles.
            modelBuilder.Entity<ComponentTimeProfile>()
                .HasMany(mt => mt.TimeZones)
                .WithOptional()
                .WillCascadeOnDelete();
            #endregion
            #region Calendars

            // The Calendar mapping lives in its configuration class. CalendarDetail and its code
            // lists are mapped inline below.
            modelBuilder.Configurations.Add(new CalendarConfiguration());
            modelBuilder.Entity<CalendarDetail>().ToTable("CalendarDetail", "Calendars");
            // A holiday type still used by a calendar detail cannot be deleted.
            modelBuilder.Entity<CalendarDetail>()
                .HasRequired(c => c.HolidayType)
                .WithMany()
                .WillCascadeOnDelete(false);

            modelBuilder.Entity<HolidayType>().ToTable("HolidayTypeCodeList", "Calendars");
            modelBuilder.Entity<CalendarHolidayType>().ToTable("CalendarHolidayType", "Calendars");
            modelBuilder.Entity<SeriesType>().ToTable("SeriesTypeCodeList", "Calendars");
            #endregion
            #region Jobs
            modelBuilder.Entity<JobType>().ToTable("JobTypeCodeList", "Jobs");
            // JobStatus is mapped to a table here, even though the context exposes no set for it.
            modelBuilder.Entity<JobStatus>().ToTable("JobStatusCodeList", "Jobs");

            modelBuilder.Entity<JobTransfer>().ToTable("JobTransfer", "Jobs");
            // A locking plan with job transfers cannot be deleted until those transfers are gone.
            modelBuilder.Entity<JobTransfer>()
                .HasRequired(ec => ec.Lockingplan)
                .WithMany()
                .WillCascadeOnDelete(false);

            modelBuilder.Entity<JobTransferStatus>().ToTable("JobTransferStatusCodeList", "Jobs");

            // Table and schema names in this part come from the JobsCommon and
            // JobTransferDbMapping constants, so they change together with those classes.
            modelBuilder.Entity<EntityChange>().ToTable("EntityChange", JobsCommon.Schema);
            modelBuilder.Entity<EntityChange>()
                .HasRequired(ec => ec.Lockingplan)
                .WithMany()
                .WillCascadeOnDelete(false);
            // Many-to-many relationship between changes and job transfers, navigable in both
            // directions through JobTransfers and Changes. The join table uses the change id as
            // the left key and the job transfer id as the right key.
            modelBuilder.Entity<EntityChange>()
                .HasMany(ec => ec.JobTransfers)
                .WithMany(ec => ec.Changes)
                .Map(m =>
                {
                    m.ToTable(JobTransferDbMapping.EntityChangesTable, JobsCommon.Schema);
                    m.MapLeftKey(JobTransferDbMapping.EntityChangesChangeId);
                    m.MapRightKey(JobTransferDbMapping.EntityChangesJobTransferId);
                });
            #endregion
            #region Devices

            modelBuilder.Entity<Device>().ToTable("Device", "Devices");

            modelBuilder.Entity<DeviceDetails>().ToTable("DeviceDetails", "Devices");
            modelBuilder.Entity<ElmDevice>().ToTable("ElmDevice", "Devices");

            // Join table listing the media denied at each ELM device. The empty WithMany means
            // Medium has no navigation back to the devices that deny it.
            modelBuilder.Entity<ElmDevice>()
                .HasMany(ed => ed.DeniedMedia)
                .WithMany()
                .Map(
                    m =>
                    {
                        m.ToTable("ElmDevices_DeniedMedia", "Devices");
                        m.MapLeftKey("ElmDeviceId");
                        m.MapRightKey("MediumId");
                    }
                );

            modelBuilder.Entity<ElmStatus>().ToTable("ElmStatusCodeList", "Devices");

            #endregion
            #region Components

            // This second Components block adds one more table to the Components schema.
            modelBuilder.Entity<EntryPointPhoto>().ToTable("EntryPointPhoto", "Components");
            #endregion
            #region Transaction

            modelBuilder.Entity<Transaction>().ToTable("Transaction", "Transactions");
            modelBuilder.Entity<TransactionType>().ToTable("TransactionType", "Transactions");
            #endregion

            #region Logging

            modelBuilder.Entity<ErrorLog>().ToTable("ErrorLog", "Logging");
            modelBuilder.Entity<LogEntry>().ToTable("LogEntry", "Logging");
            modelBuilder.Entity<LogEvent>().ToTable("LogEvents", "Logging");
            modelBuilder.Entity<LogType>().ToTable("LogTypes", "Logging");

            #endregion

            #region Licensing

            modelBuilder.Entity<License>().ToTable("License", "Licensing");

            #endregion
            #region Seanet

            modelBuilder.Entity<VntDevice>().ToTable("VntDevice", "SeaNet");
            modelBuilder.Entity<UiuDevice>().ToTable("UiuDevice", "SeaNet");
            // Has the same table name as the Media functional status code list, but lives in the
            // SeaNet schema, so the two map to separate tables.
            modelBuilder.Entity<SeaNetFunctionalStatus>().ToTable("FunctionalStatusCodeList", "SeaNet");
            modelBuilder.Entity<VntLanguage>().ToTable("VntLanguageCodeList", "SeaNet");
            modelBuilder.Entity<Synchronization>().ToTable("Synchronization", "SeaNet");
            #endregion

            #region Matrix

            // The Matrix mapping lives in its configuration class. ConceptPosition and Hierarchy
            // sit in the Components schema, not in a Matrix schema.
            modelBuilder.Configurations.Add(new MatrixConfiguration());
            modelBuilder.Entity<ConceptPosition>().ToTable("ConceptPosition", "Components");
            modelBuilder.Entity<Hierarchy>().ToTable("Hierarchy", "Components");
         
            #endregion

            #region Visualization

            modelBuilder.Entity<FloorPlan>().ToTable("FloorPlan", "Visualization");
            // A locking plan that still has floor plans cannot be deleted.
            modelBuilder.Entity<FloorPlan>()
                .HasRequired(fp => fp.Lockingplan)
                .WithMany()
                .WillCascadeOnDelete(false);
            // Cascades, so deleting a hierarchy deletes its floor plans. Each of those deletes
            // then cascades on to the floor plan's image and map positions.
            modelBuilder.Entity<FloorPlan>()
                .HasRequired(fp => fp.Hierarchy)
                .WithMany()
                .WillCascadeOnDelete();
            // One-to-zero-or-one relationship: the image is the dependent and shares the floor
            // plan's key, and it is removed together with its floor plan.
            modelBuilder.Entity<FloorPlan>()
                .HasOptional(fp => fp.FloorPlanImage)
                .WithRequired(pic => pic.ImageOf)
                .WillCascadeOnDelete();

            modelBuilder.Entity<EntryPointMapPosition>().ToTable("EntryPointMapPosition", "Visualization");
            modelBuilder.Entity<EntryPointMapPosition>()
                .HasRequired(mp => mp.Lockingplan)
                .WithMany()
                .WillCascadeOnDelete(false);
            // Cascade from the floor plan. Deleting a floor plan, or the hierarchy above it,
            // removes the entry point positions placed on that plan.
            modelBuilder.Entity<EntryPointMapPosition>()
                .HasRequired(mp => mp.FloorPlan)
                .WithMany()
                .WillCascadeOnDelete();
            // No cascade from the entry point, so an entry point that still has map positions
            // cannot be deleted until those positions are removed.
            modelBuilder.Entity<EntryPointMapPosition>()
                .HasRequired(mp => mp.EntryPoint)
                .WithMany()
                .WillCascadeOnDelete(false);

            modelBuilder.Entity<FloorPlanImage>().ToTable("FloorPlanImage", "Visualization");
            #endregion
        }

        /// <summary>
        /// Explicit interface members forward to the base DbContext, so code that holds only
        /// ISoltaTra reaches the same change tracker, database and configuration as this
        /// instance.
        /// </summary>
        DbEntityEntry ISoltaTra.Entry(object entity)
        {
            return base.Entry(entity);
        }

        /// <summary>
        /// The generic form returns a typed entry, so callers holding only the interface can reach
        /// typed property and state APIs for the entity.
        /// </summary>
        DbEntityEntry<TEntity> ISoltaTra.Entry<TEntity>(TEntity entity)
        {
            return base.Entry(entity);
        }

        /// <summary>
        /// Because these members are explicit, they are visible only through an ISoltaTra
        /// reference. A variable typed as SoltaTra still uses the public DbContext members
        /// directly, and both paths return the same objects.
        /// </summary>
        DbChangeTracker ISoltaTra.ChangeTracker => base.ChangeTracker;

        Database ISoltaTra.Database => base.Database;

        DbContextConfiguration ISoltaTra.Configuration => base.Configuration;
    }
}
