/*
 * Defines the first schema migration as an Entity Framework 6 DbMigration, whose Up and Down
 * methods queue schema operations that the migrations runtime turns into SQL and runs. Up hands
 * everything to ManualUp. Down undoes the schema in four steps that must stay in this order:
 * ManualDown, then dropping the foreign keys, then the indexes, then the tables. Dropping every
 * listed constraint before any table means the tables can go in any order without a referenced
 * table being dropped while a constraint still points at it. The class implements
 * IMigrationMetadata, which supplies the Id, Source and Target members the runtime uses to
 * identify the migration.
 */
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;

namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    public sealed partial class Ver_01_00_00 : DbMigration, IMigrationMetadata
    {
        /// <summary>
        /// Applies the migration. The first version's CreateTable calls are not among the sources;
        /// what they are followed by, the constraints, functions and procedures of ManualUp, is.
        /// </summary>
        public override void Up()
        {
            // Up queues nothing directly beyond what ManualUp adds. The runtime only collects
            // operations while Up runs, so any schema object that ManualUp does not add is not
            // created by this method.
            ManualUp();
        }

        /// <summary>
        /// Reverts the migration
        /// </summary>
        public override void Down()
        {
            // ManualDown runs before the other steps, while every table, index and key is still in
            // place. This mirrors Up in reverse, where ManualUp comes last. If its objects depend
            // on the tables below, moving this call to the end would make it act on tables that no
            // longer exist.
            ManualDown();

            // Each DropForeignKey call takes the dependent table, the dependent column and the
            // principal table. EF builds the constraint name from them as FK_ + dependent + _ +
            // principal + _ + column. For this call that gives
            // FK_Components.MechanicalComponent_Components.ConceptPosition_ConceptPositionId.
            // Every string must match the name used when the key was created, character for
            // character, or the generated DROP CONSTRAINT names a constraint the database does not
            // have and the revert fails.
            DropForeignKey("Components.MechanicalComponent", "ConceptPositionId", "Components.ConceptPosition");
            DropForeignKey("Components.MechanicalComponent", "Id", "Components.Component");
            // Components.ElectronicComponent holds twelve foreign keys, and each one is dropped in
            // its own call because the column is part of its name. Several principals are in other
            // schemas (SeaNet, AccessProfiles, Calendars), so the schema prefix is part of every
            // table string.
            DropForeignKey("Components.ElectronicComponent", "UiuDeviceId", "SeaNet.UiuDevice");
            DropForeignKey("Components.ElectronicComponent", "ComponentTimeProfileId", "AccessProfiles.ComponentTimeProfile");
            // The principal name is passed exactly as the table was created. Changing its spelling
            // here alone would produce a constraint name that does not exist.
            DropForeignKey("Components.ElectronicComponent", "FunctionalStatusId", "Components.ComponentFuntionalStatus");
            DropForeignKey("Components.ElectronicComponent", "CalendarId", "Calendars.Calendar");
            DropForeignKey("Components.ElectronicComponent", "BatteryStatusId", "Components.BatteryStatus");
            DropForeignKey("Components.ElectronicComponent", "BatteryOffStatusId", "Components.BatteryOffStatus");
            DropForeignKey("Components.ElectronicComponent", "FreepassModeId", "Components.FreepassMode");
            DropForeignKey("Components.ElectronicComponent", "SwConfigId", "Components.SoftwareConfiguration");
            DropForeignKey("Components.ElectronicComponent", "MountingTypeId", "Components.CylinderMountingType");
            DropForeignKey("Components.ElectronicComponent", "ModelId", "Components.CylinderModel");
            DropForeignKey("Components.ElectronicComponent", "TypeId", "Components.CylinderType");
            DropForeignKey("Components.ElectronicComponent", "Id", "Components.Component");
            // Settings.UserApplicationSetting points twice at Settings.LanguageOptionCodeList,
            // through DefaultTemplateLanguageOptionId and CultureId. The two constraints still get
            // distinct names, for example
            // FK_Settings.UserApplicationSetting_Settings.LanguageOptionCodeList_CultureId,
            // because the column ends the name.
            DropForeignKey("Settings.UserApplicationSetting", "UserId", "Security.SeaUser");
            DropForeignKey("Settings.UserApplicationSetting", "DefaultTemplateTextVersionId", "Reports.ReportTemplateTextVersionCodeList");
            DropForeignKey("Settings.UserApplicationSetting", "DefaultTemplatePrintOperationId", "Reports.PrintOperationCodeList");
            DropForeignKey("Settings.UserApplicationSetting", "DefaultTemplateLanguageOptionId", "Settings.LanguageOptionCodeList");
            DropForeignKey("Settings.UserApplicationSetting", "CultureId", "Settings.LanguageOptionCodeList");
            DropForeignKey("Transactions.Transaction", "TransactionTypeId", "Transactions.TransactionType");
            DropForeignKey("Transactions.Transaction", "MediumTypeId", "Media.KeyTypeCodeList");
            DropForeignKey("Transactions.Transaction", "LockingplanId", "Sites.Lockingplan");
            DropForeignKey("SeaNet.Synchronization", "LockingplanId", "Sites.Lockingplan");
            // The column name ReportTemplate_Id contains an underscore and is used as it stands.
            // The index drop for the same column uses the identical string, so the two must be
            // changed together.
            DropForeignKey("Reports.ReportTemplateText", "ReportTemplate_Id", "Reports.ReportTemplate");
            DropForeignKey("Reports.ReportTemplateText", "TextVersionId", "Reports.ReportTemplateTextVersionCodeList");
            DropForeignKey("Reports.ReportTemplateText", "TemplateId", "Reports.ReportTemplateNameCodeList");
            DropForeignKey("Reports.ReportTemplateText", "LanguageOptionId", "Settings.LanguageOptionCodeList");
            DropForeignKey("Reports.ReportTemplatePhoto", "Id", "Reports.ReportTemplate");
            DropForeignKey("Reports.ReportDefinition", "NameId", "Reports.ReportTemplateNameCodeList");
            DropForeignKey("Settings.QuickAccessToolbarLayout", "UserId", "Security.SeaUser");
            DropForeignKey("Settings.NewVersionNotificationSetting", "UserId", "Security.SeaUser");
            DropForeignKey("Settings.MatrixPrintOptionLayout", "UserId", "Security.SeaUser");
            DropForeignKey("Settings.MatrixPrintOptionLayout", "LockingplanId", "Sites.Lockingplan");
            DropForeignKey("Components.Matrix", "LockingplanId", "Sites.Lockingplan");
            DropForeignKey("Components.Matrix", "DesignationId", "Media.Designation");
            DropForeignKey("Components.Matrix", "PositionId", "Components.ConceptPosition");
            DropForeignKey("Logging.LogEntry", "LogTypeId", "Logging.LogTypes");
            DropForeignKey("Logging.LogEntry", "EventId", "Logging.LogEvents");
            DropForeignKey("Settings.GridLayout", "UserId", "Security.SeaUser");
            // Security.Users_LockingPlans has one foreign key to each side, to Sites.Lockingplan
            // and to Security.SeaUser. Both keys must be dropped before either principal table can
            // go.
            DropForeignKey("Security.Users_LockingPlans", "LockingPlanId", "Sites.Lockingplan");
            DropForeignKey("Security.Users_LockingPlans", "UserId", "Security.SeaUser");
            DropForeignKey("Security.SeaUser", "RoleId", "Security.RoleTypeCodeList");
            DropForeignKey("Visualization.EntryPointMapPosition", "LockingplanId", "Sites.Lockingplan");
            DropForeignKey("Visualization.EntryPointMapPosition", "FloorPlanId", "Visualization.FloorPlan");
            DropForeignKey("Visualization.FloorPlan", "LockingplanId", "Sites.Lockingplan");
            DropForeignKey("Visualization.FloorPlan", "HierarchyId", "Components.Hierarchy");
            DropForeignKey("Visualization.FloorPlanImage", "Id", "Visualization.FloorPlan");
            DropForeignKey("Visualization.EntryPointMapPosition", "EntryPointId", "Components.EntryPoint");
            DropForeignKey("Components.EntryPointPhoto", "Id", "Components.EntryPoint");
            DropForeignKey("Components.EntryPoint", "MechanicalComponentId", "Components.MechanicalComponent");
            DropForeignKey("Components.EntryPoint", "LockingplanId", "Sites.Lockingplan");
            DropForeignKey("Components.EntryPoint", "HierarchyId", "Components.Hierarchy");
            // Components.Hierarchy references itself through ParentId, so its table is both
            // dependent and principal here, giving
            // FK_Components.Hierarchy_Components.Hierarchy_ParentId. Dropping this key first lets
            // DropTable remove the table without the database objecting to rows that point at
            // other rows of the same table.
            DropForeignKey("Components.Hierarchy", "ParentId", "Components.Hierarchy");
            DropForeignKey("Components.Hierarchy", "LockingplanId", "Sites.Lockingplan");
            DropForeignKey("Components.EntryPoint", "ElectronicComponentId", "Components.ElectronicComponent");
            DropForeignKey("Jobs.EntityChange", "VntDeviceId", "SeaNet.VntDevice");
            DropForeignKey("Jobs.EntityChange", "UiuDeviceId", "SeaNet.UiuDevice");
            DropForeignKey("Jobs.EntityChange", "RelatedRevertedChangeId", "Jobs.EntityChange");
            DropForeignKey("Jobs.EntityChange", "MediumId", "Media.Medium");
            DropForeignKey("Jobs.EntityChange", "LockingplanId", "Sites.Lockingplan");
            DropForeignKey("Jobs.Changes_JobTransfers", "JobTransferId", "Jobs.JobTransfer");
            DropForeignKey("Jobs.Changes_JobTransfers", "EntityChangeId", "Jobs.EntityChange");
            DropForeignKey("Jobs.JobTransfer", "VntDeviceId", "SeaNet.VntDevice");
            DropForeignKey("SeaNet.VntDevice", "LockingplanId", "Sites.Lockingplan");
            DropForeignKey("SeaNet.VntDevice", "LanguageId", "SeaNet.VntLanguageCodeList");
            DropForeignKey("SeaNet.VntDevice", "FunctionalStatusId", "SeaNet.FunctionalStatusCodeList");
            DropForeignKey("Jobs.JobTransfer", "UiuDeviceId", "SeaNet.UiuDevice");
            DropForeignKey("Jobs.JobTransfer", "MutationMediumId", "Media.Medium");
            DropForeignKey("Jobs.JobTransfer", "MediumId", "Media.Medium");
            DropForeignKey("Jobs.JobTransfer", "LockingplanId", "Sites.Lockingplan");
            DropForeignKey("Jobs.JobTransfer", "JobTypeId", "Jobs.JobTypeCodeList");
            DropForeignKey("Jobs.JobTransfer", "JobTransferStatusId", "Jobs.JobTransferStatusCodeList");
            DropForeignKey("Jobs.JobTransfer", "ElectronicComponentId", "Components.ElectronicComponent");
            DropForeignKey("Jobs.JobTransfer", "DeviceId", "Devices.Device");
            DropForeignKey("Jobs.EntityChange", "ElectronicComponentId", "Components.ElectronicComponent");
            DropForeignKey("Devices.DeviceDetails", "Device_Id", "Devices.Device");
            DropForeignKey("Devices.DeviceDetails", "LockingplanId", "Sites.Lockingplan");
            DropForeignKey("Calendars.CalendarHolidayType", "LockingplanId", "Sites.Lockingplan");
            DropForeignKey("Calendars.CalendarHolidayType", "HolidayTypeId", "Calendars.HolidayTypeCodeList");
            DropForeignKey("AccessProfiles.AccessProfile", "ServiceFunctionId", "Media.ServiceFunctionCodeList");
            DropForeignKey("AccessProfiles.AccessProfile", "OwnerTypeId", "AccessProfiles.AccessProfileOwnersCodeList");
            DropForeignKey("AccessProfiles.TimeZone", "MediumTimeProfile_Id", "AccessProfiles.MediumTimeProfile");
            DropForeignKey("AccessProfiles.MediumTimeProfile", "LockingplanId", "Sites.Lockingplan");
            DropForeignKey("AccessProfiles.AccessProfile", "MediumTimeProfileId", "AccessProfiles.MediumTimeProfile");
            DropForeignKey("AccessProfiles.AccessProfile", "LockingplanId", "Sites.Lockingplan");
            DropForeignKey("AccessProfiles.DeniedComponents_AccessProfiles", "ComponentId", "Components.ElectronicComponent");
            DropForeignKey("AccessProfiles.DeniedComponents_AccessProfiles", "AccessProfileId", "AccessProfiles.AccessProfile");
            DropForeignKey("AccessProfiles.Media_AccessProfiles", "MediumId", "Media.Medium");
            DropForeignKey("AccessProfiles.Media_AccessProfiles", "AccesProfileId", "AccessProfiles.AccessProfile");
            DropForeignKey("AccessProfiles.DoorGroups_AccessProfiles", "DoorGroupId", "Components.DoorGroup");
            DropForeignKey("AccessProfiles.DoorGroups_AccessProfiles", "AccessProfileId", "AccessProfiles.AccessProfile");
            DropForeignKey("AccessProfiles.AllowedComponents_AccessProfiles", "ComponentId", "Components.ElectronicComponent");
            DropForeignKey("AccessProfiles.AllowedComponents_AccessProfiles", "AccessProfileId", "AccessProfiles.AccessProfile");
            DropForeignKey("SeaNet.UiuDevice", "LockingplanId", "Sites.Lockingplan");
            DropForeignKey("SeaNet.UiuDevice", "FunctionalStatusId", "SeaNet.FunctionalStatusCodeList");
            DropForeignKey("AccessProfiles.TimeZone", "ComponentTimeProfile_Id", "AccessProfiles.ComponentTimeProfile");
            DropForeignKey("AccessProfiles.TimeZone", "TimeZoneStateId", "AccessProfiles.TimeZoneStateCodeList");
            DropForeignKey("AccessProfiles.ComponentTimeProfile", "LockingplanId", "Sites.Lockingplan");
            DropForeignKey("Components.ConceptPosition", "LockingplanId", "Sites.Lockingplan");
            // Components.Component's own keys are dropped after the keys of the tables that
            // reference it. Dropping one constraint does not require any other to be gone first,
            // so the order inside this block is free. What matters is that the block as a whole
            // comes before the DropTable calls.
            DropForeignKey("Components.Component", "StatusId", "Components.Status");
            DropForeignKey("Components.Component", "LockingplanId", "Sites.Lockingplan");
            DropForeignKey("Components.DoorGroup", "LockingplanId", "Sites.Lockingplan");
            DropForeignKey("Components.DoorGroups_ElectronicComponents", "ElectronicComponentId", "Components.ElectronicComponent");
            DropForeignKey("Components.DoorGroups_ElectronicComponents", "DoorGroupId", "Components.DoorGroup");
            DropForeignKey("Components.ElectronicComponents_DeniedMedia", "MediumId", "Media.Medium");
            DropForeignKey("Components.ElectronicComponents_DeniedMedia", "ElectronicComponentId", "Components.ElectronicComponent");
            // Media.Medium is a principal for several tables above, including Jobs.JobTransfer
            // twice (MediumId and MutationMediumId) and the denied-media and access-profile link
            // tables. It is also a dependent of its own code lists, article, depot, person and
            // designation keys, which are dropped here.
            DropForeignKey("Media.Medium", "MediumCapacityId", "Media.MediumCapacity");
            DropForeignKey("Media.InitializationMediumResult", "MediumId", "Media.Medium");
            DropForeignKey("People.Person", "StatusId", "People.Status");
            DropForeignKey("People.Photo", "Id", "People.Person");
            DropForeignKey("People.Note", "NoteOwner_Id", "People.Person");
            DropForeignKey("People.Person", "GroupId", "People.PeopleGroup");
            DropForeignKey("Media.Medium", "PersonId", "People.Person");
            DropForeignKey("Media.Medium", "MediumTypeId", "Media.MediumTypeCodeList");
            DropForeignKey("Media.Medium", "MediumManagementStatusId", "Media.ManagementStatusCodeList");
            DropForeignKey("Media.Medium", "LockingplanId", "Sites.Lockingplan");
            DropForeignKey("Media.Medium", "FunctionalStatusId", "Media.FunctionalStatusCodeList");
            DropForeignKey("Media.Medium", "DesignationId", "Media.Designation");
            DropForeignKey("Media.Designation", "LockingplanId", "Sites.Lockingplan");
            DropForeignKey("Media.Medium", "DepotId", "Media.Depot");
            DropForeignKey("Media.Medium", "ArticleId", "Media.ManufacturedArticle");
            DropForeignKey("Media.ManufacturedArticle", "ServiceFunctionId", "Media.ServiceFunctionCodeList");
            DropForeignKey("Media.ManufacturedArticle", "MultiApplicationId", "Media.MultiApplicationCodeList");
            DropForeignKey("Media.ManufacturedArticle", "KeyTypeId", "Media.KeyTypeCodeList");
            DropForeignKey("Media.ManufacturedArticle", "ContactTechnologyId", "Media.ContactTechnologyCodeList");
            DropForeignKey("Calendars.Calendar", "LockingplanId", "Sites.Lockingplan");
            // Sites.Lockingplan is the principal of most LockingplanId keys above. Its own
            // references to the three code lists in the Sites schema are dropped here, so no
            // constraint touches it once this block ends.
            DropForeignKey("Sites.Lockingplan", "SystemId", "Sites.MechanicalSystemCodeList");
            DropForeignKey("Sites.LockingPlanState", "Id", "Sites.Lockingplan");
            DropForeignKey("Sites.Lockingplan", "PlanningTypeId", "Sites.PlanningTypeCodeList");
            DropForeignKey("Sites.Lockingplan", "PhilosophyId", "Sites.MediaPhilosophyCodeList");
            // The two Calendars.CalendarDetail keys are the last constraints. After them, the
            // index drops begin.
            DropForeignKey("Calendars.CalendarDetail", "HolidayTypeId", "Calendars.HolidayTypeCodeList");
            DropForeignKey("Calendars.CalendarDetail", "CalendarId", "Calendars.Calendar");
            // Each DropIndex call names the table and the column array. EF builds the index name
            // as IX_ + the columns joined by underscores, which gives IX_ConceptPositionId here.
            // That name recurs on many tables, for example IX_LockingplanId, so the table argument
            // is what picks the right index.
            DropIndex("Components.MechanicalComponent", new[] { "ConceptPositionId" });
            DropIndex("Components.MechanicalComponent", new[] { "Id" });
            DropIndex("Components.ElectronicComponent", new[] { "UiuDeviceId" });
            DropIndex("Components.ElectronicComponent", new[] { "ComponentTimeProfileId" });
            DropIndex("Components.ElectronicComponent", new[] { "FunctionalStatusId" });
            DropIndex("Components.ElectronicComponent", new[] { "CalendarId" });
            DropIndex("Components.ElectronicComponent", new[] { "BatteryStatusId" });
            DropIndex("Components.ElectronicComponent", new[] { "BatteryOffStatusId" });
            DropIndex("Components.ElectronicComponent", new[] { "FreepassModeId" });
            DropIndex("Components.ElectronicComponent", new[] { "SwConfigId" });
            DropIndex("Components.ElectronicComponent", new[] { "MountingTypeId" });
            DropIndex("Components.ElectronicComponent", new[] { "ModelId" });
            DropIndex("Components.ElectronicComponent", new[] { "TypeId" });
            DropIndex("Components.ElectronicComponent", new[] { "Id" });
            // The link tables get one index per side, each matching one of the two keys dropped
            // earlier for that table.
            DropIndex("Security.Users_LockingPlans", new[] { "LockingPlanId" });
            DropIndex("Security.Users_LockingPlans", new[] { "UserId" });
            DropIndex("Jobs.Changes_JobTransfers", new[] { "JobTransferId" });
            DropIndex("Jobs.Changes_JobTransfers", new[] { "EntityChangeId" });
            DropIndex("AccessProfiles.DeniedComponents_AccessProfiles", new[] { "ComponentId" });
            DropIndex("AccessProfiles.DeniedComponents_AccessProfiles", new[] { "AccessProfileId" });
            DropIndex("AccessProfiles.Media_AccessProfiles", new[] { "MediumId" });
            DropIndex("AccessProfiles.Media_AccessProfiles", new[] { "AccesProfileId" });
            DropIndex("AccessProfiles.DoorGroups_AccessProfiles", new[] { "DoorGroupId" });
            DropIndex("AccessProfiles.DoorGroups_AccessProfiles", new[] { "AccessProfileId" });
            DropIndex("AccessProfiles.AllowedComponents_AccessProfiles", new[] { "ComponentId" });
            DropIndex("AccessProfiles.AllowedComponents_AccessProfiles", new[] { "AccessProfileId" });
            DropIndex("Components.DoorGroups_ElectronicComponents", new[] { "ElectronicComponentId" });
            DropIndex("Components.DoorGroups_ElectronicComponents", new[] { "DoorGroupId" });
            DropIndex("Components.ElectronicComponents_DeniedMedia", new[] { "MediumId" });
            DropIndex("Components.ElectronicComponents_DeniedMedia", new[] { "ElectronicComponentId" });
            DropIndex("Settings.UserApplicationSetting", new[] { "DefaultTemplateTextVersionId" });
            DropIndex("Settings.UserApplicationSetting", new[] { "DefaultTemplatePrintOperationId" });
            DropIndex("Settings.UserApplicationSetting", new[] { "DefaultTemplateLanguageOptionId" });
            DropIndex("Settings.UserApplicationSetting", new[] { "CultureId" });
            DropIndex("Settings.UserApplicationSetting", new[] { "UserId" });
            DropIndex("Transactions.Transaction", new[] { "MediumTypeId" });
            DropIndex("Transactions.Transaction", new[] { "TransactionTypeId" });
            DropIndex("Transactions.Transaction", new[] { "LockingplanId" });
            DropIndex("SeaNet.Synchronization", new[] { "LockingplanId" });
            DropIndex("Reports.ReportTemplateText", new[] { "ReportTemplate_Id" });
            DropIndex("Reports.ReportTemplateText", new[] { "LanguageOptionId" });
            DropIndex("Reports.ReportTemplateText", new[] { "TextVersionId" });
            DropIndex("Reports.ReportTemplateText", new[] { "TemplateId" });
            DropIndex("Reports.ReportTemplatePhoto", new[] { "Id" });
            DropIndex("Reports.ReportDefinition", new[] { "NameId" });
            DropIndex("Settings.QuickAccessToolbarLayout", new[] { "UserId" });
            DropIndex("Settings.NewVersionNotificationSetting", new[] { "UserId" });
            DropIndex("Settings.MatrixPrintOptionLayout", new[] { "LockingplanId" });
            DropIndex("Settings.MatrixPrintOptionLayout", new[] { "UserId" });
            DropIndex("Components.Matrix", new[] { "LockingplanId" });
            DropIndex("Components.Matrix", new[] { "PositionId" });
            DropIndex("Components.Matrix", new[] { "DesignationId" });
            DropIndex("Logging.LogEntry", new[] { "EventId" });
            DropIndex("Logging.LogEntry", new[] { "LogTypeId" });
            DropIndex("Security.SeaUser", new[] { "RoleId" });
            DropIndex("Settings.GridLayout", new[] { "UserId" });
            DropIndex("Visualization.FloorPlanImage", new[] { "Id" });
            DropIndex("Visualization.FloorPlan", new[] { "HierarchyId" });
            DropIndex("Visualization.FloorPlan", new[] { "LockingplanId" });
            DropIndex("Components.EntryPointPhoto", new[] { "Id" });
            DropIndex("Components.Hierarchy", new[] { "LockingplanId" });
            DropIndex("Components.Hierarchy", new[] { "ParentId" });
            DropIndex("Components.EntryPoint", new[] { "MechanicalComponentId" });
            DropIndex("Components.EntryPoint", new[] { "ElectronicComponentId" });
            DropIndex("Components.EntryPoint", new[] { "HierarchyId" });
            DropIndex("Components.EntryPoint", new[] { "LockingplanId" });
            DropIndex("Visualization.EntryPointMapPosition", new[] { "EntryPointId" });
            DropIndex("Visualization.EntryPointMapPosition", new[] { "FloorPlanId" });
            DropIndex("Visualization.EntryPointMapPosition", new[] { "LockingplanId" });
            DropIndex("SeaNet.VntDevice", new[] { "FunctionalStatusId" });
            DropIndex("SeaNet.VntDevice", new[] { "LockingplanId" });
            DropIndex("SeaNet.VntDevice", new[] { "LanguageId" });
            DropIndex("Jobs.JobTransfer", new[] { "MutationMediumId" });
            DropIndex("Jobs.JobTransfer", new[] { "DeviceId" });
            DropIndex("Jobs.JobTransfer", new[] { "JobTransferStatusId" });
            DropIndex("Jobs.JobTransfer", new[] { "JobTypeId" });
            DropIndex("Jobs.JobTransfer", new[] { "UiuDeviceId" });
            DropIndex("Jobs.JobTransfer", new[] { "VntDeviceId" });
            DropIndex("Jobs.JobTransfer", new[] { "ElectronicComponentId" });
            DropIndex("Jobs.JobTransfer", new[] { "MediumId" });
            DropIndex("Jobs.JobTransfer", new[] { "LockingplanId" });
            DropIndex("Jobs.EntityChange", new[] { "RelatedRevertedChangeId" });
            DropIndex("Jobs.EntityChange", new[] { "VntDeviceId" });
            DropIndex("Jobs.EntityChange", new[] { "UiuDeviceId" });
            DropIndex("Jobs.EntityChange", new[] { "ElectronicComponentId" });
            DropIndex("Jobs.EntityChange", new[] { "MediumId" });
            DropIndex("Jobs.EntityChange", new[] { "LockingplanId" });
            DropIndex("Devices.DeviceDetails", new[] { "Device_Id" });
            DropIndex("Devices.DeviceDetails", new[] { "LockingplanId" });
            DropIndex("Calendars.CalendarHolidayType", new[] { "HolidayTypeId" });
            DropIndex("Calendars.CalendarHolidayType", new[] { "LockingplanId" });
            DropIndex("AccessProfiles.MediumTimeProfile", new[] { "LockingplanId" });
            DropIndex("SeaNet.UiuDevice", new[] { "FunctionalStatusId" });
            DropIndex("SeaNet.UiuDevice", new[] { "LockingplanId" });
            DropIndex("AccessProfiles.TimeZone", new[] { "MediumTimeProfile_Id" });
            DropIndex("AccessProfiles.TimeZone", new[] { "ComponentTimeProfile_Id" });
            DropIndex("AccessProfiles.TimeZone", new[] { "TimeZoneStateId" });
            DropIndex("AccessProfiles.ComponentTimeProfile", new[] { "LockingplanId" });
            DropIndex("Components.ConceptPosition", new[] { "LockingplanId" });
            DropIndex("Components.DoorGroup", new[] { "LockingplanId" });
            DropIndex("Media.InitializationMediumResult", new[] { "MediumId" });
            DropIndex("People.Photo", new[] { "Id" });
            DropIndex("People.Note", new[] { "NoteOwner_Id" });
            DropIndex("People.Person", new[] { "GroupId" });
            DropIndex("People.Person", new[] { "StatusId" });
            DropIndex("Media.Designation", new[] { "LockingplanId" });
            DropIndex("Media.ManufacturedArticle", new[] { "MultiApplicationId" });
            DropIndex("Media.ManufacturedArticle", new[] { "ContactTechnologyId" });
            DropIndex("Media.ManufacturedArticle", new[] { "ServiceFunctionId" });
            DropIndex("Media.ManufacturedArticle", new[] { "KeyTypeId" });
            DropIndex("Media.Medium", new[] { "MediumCapacityId" });
            DropIndex("Media.Medium", new[] { "DepotId" });
            DropIndex("Media.Medium", new[] { "MediumTypeId" });
            DropIndex("Media.Medium", new[] { "ArticleId" });
            DropIndex("Media.Medium", new[] { "MediumManagementStatusId" });
            DropIndex("Media.Medium", new[] { "LockingplanId" });
            DropIndex("Media.Medium", new[] { "DesignationId" });
            DropIndex("Media.Medium", new[] { "PersonId" });
            DropIndex("Media.Medium", new[] { "FunctionalStatusId" });
            // The LockingPlanState index on Id is dropped separately from the Sites.Lockingplan
            // indexes that follow, because the table argument is different.
            DropIndex("Sites.LockingPlanState", new[] { "Id" });
            DropIndex("Sites.Lockingplan", new[] { "PlanningTypeId" });
            DropIndex("Sites.Lockingplan", new[] { "PhilosophyId" });
            DropIndex("Sites.Lockingplan", new[] { "SystemId" });
            DropIndex("Calendars.CalendarDetail", new[] { "CalendarId" });
            DropIndex("Calendars.CalendarDetail", new[] { "HolidayTypeId" });
            DropIndex("Calendars.Calendar", new[] { "LockingplanId" });
            DropIndex("Components.Component", new[] { "StatusId" });
            DropIndex("Components.Component", new[] { "LockingplanId" });
            DropIndex("AccessProfiles.AccessProfile", new[] { "ServiceFunctionId" });
            DropIndex("AccessProfiles.AccessProfile", new[] { "MediumTimeProfileId" });
            DropIndex("AccessProfiles.AccessProfile", new[] { "LockingplanId" });
            DropIndex("AccessProfiles.AccessProfile", new[] { "OwnerTypeId" });
            // Each DropTable below runs after all the DropForeignKey calls above, so no listed
            // constraint blocks the drop and the table order carries no dependency. Reverting this
            // migration deletes every row in these tables, and nothing in this method copies the
            // data first.
            DropTable("Components.MechanicalComponent");
            DropTable("Components.ElectronicComponent");
            DropTable("Security.Users_LockingPlans");
            DropTable("Jobs.Changes_JobTransfers");
            DropTable("AccessProfiles.DeniedComponents_AccessProfiles");
            DropTable("AccessProfiles.Media_AccessProfiles");
            DropTable("AccessProfiles.DoorGroups_AccessProfiles");
            DropTable("AccessProfiles.AllowedComponents_AccessProfiles");
            DropTable("Components.DoorGroups_ElectronicComponents");
            DropTable("Components.ElectronicComponents_DeniedMedia");
            DropTable("Jobs.JobStatusCodeList");
            DropTable("Settings.UserApplicationSetting");
            DropTable("Transactions.TransactionType");
            DropTable("Transactions.Transaction");
            DropTable("SeaNet.Synchronization");
            DropTable("Calendars.SeriesTypeCodeList");
            DropTable("Reports.ReportTemplateTextVersionCodeList");
            DropTable("Reports.ReportTemplateText");
            DropTable("Reports.ReportTemplatePhoto");
            DropTable("Reports.ReportTemplate");
            DropTable("Reports.ReportTemplateNameCodeList");
            DropTable("Reports.ReportDefinition");
            DropTable("Settings.QuickAccessToolbarLayout");
            DropTable("Reports.PrintOperationCodeList");
            DropTable("Settings.NewVersionNotificationSetting");
            DropTable("Settings.MatrixPrintOptionLayout");
            DropTable("Components.Matrix");
            DropTable("Logging.LogTypes");
            DropTable("Logging.LogEvents");
            DropTable("Logging.LogEntry");
            DropTable("Licensing.License");
            DropTable("Settings.LanguageOptionCodeList");
            DropTable("Security.RoleTypeCodeList");
            DropTable("Security.SeaUser");
            DropTable("Settings.GridLayout");
            DropTable("Logging.ErrorLog");
            DropTable("Visualization.FloorPlanImage");
            DropTable("Visualization.FloorPlan");
            DropTable("Components.EntryPointPhoto");
            DropTable("Components.Hierarchy");
            DropTable("Components.EntryPoint");
            DropTable("Visualization.EntryPointMapPosition");
            DropTable("SeaNet.VntLanguageCodeList");
            DropTable("SeaNet.VntDevice");
            DropTable("Jobs.JobTypeCodeList");
            DropTable("Jobs.JobTransferStatusCodeList");
            DropTable("Jobs.JobTransfer");
            DropTable("Jobs.EntityChange");
            DropTable("Devices.Device");
            DropTable("Devices.DeviceDetails");
            DropTable("Calendars.CalendarHolidayType");
            DropTable("Settings.BackupNotification");
            DropTable("AccessProfiles.MediumTimeProfile");
            DropTable("SeaNet.FunctionalStatusCodeList");
            DropTable("SeaNet.UiuDevice");
            DropTable("Components.CylinderType");
            DropTable("AccessProfiles.TimeZoneStateCodeList");
            DropTable("AccessProfiles.TimeZone");
            DropTable("AccessProfiles.ComponentTimeProfile");
            DropTable("Components.SoftwareConfiguration");
            DropTable("Components.ConceptPosition");
            DropTable("Components.Status");
            DropTable("Components.CylinderMountingType");
            DropTable("Components.CylinderModel");
            DropTable("Components.ComponentFuntionalStatus");
            DropTable("Components.FreepassMode");
            DropTable("Components.DoorGroup");
            DropTable("Media.MediumCapacity");
            DropTable("Media.InitializationMediumResult");
            DropTable("People.Status");
            DropTable("People.Photo");
            DropTable("People.Note");
            DropTable("People.PeopleGroup");
            DropTable("People.Person");
            DropTable("Media.MediumTypeCodeList");
            DropTable("Media.ManagementStatusCodeList");
            DropTable("Media.FunctionalStatusCodeList");
            DropTable("Media.Designation");
            DropTable("Media.Depot");
            DropTable("Media.ServiceFunctionCodeList");
            DropTable("Media.MultiApplicationCodeList");
            DropTable("Media.KeyTypeCodeList");
            DropTable("Media.ContactTechnologyCodeList");
            DropTable("Media.ManufacturedArticle");
            DropTable("Media.Medium");
            DropTable("Sites.MechanicalSystemCodeList");
            DropTable("Sites.LockingPlanState");
            DropTable("Sites.PlanningTypeCodeList");
            DropTable("Sites.MediaPhilosophyCodeList");
            DropTable("Sites.Lockingplan");
            DropTable("Calendars.HolidayTypeCodeList");
            DropTable("Calendars.CalendarDetail");
            DropTable("Calendars.Calendar");
            DropTable("Components.BatteryStatus");
            DropTable("Components.BatteryOffStatus");
            DropTable("Components.Component");
            DropTable("AccessProfiles.AccessProfile");
            // After this call, none of the tables named in this method remain.
            DropTable("AccessProfiles.AccessProfileOwnersCodeList");
        }
    }
}
