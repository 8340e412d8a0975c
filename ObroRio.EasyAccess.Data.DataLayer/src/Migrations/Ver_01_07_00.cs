/*
 * Schema migration that adds device tables, a table of media denied per device, and new columns on
 * media and job transfers. Up creates the tables and columns, links job transfers to devices, and
 * then runs ManualUp, whose SQL needs the new IsKilled column to exist. Down removes the same
 * objects in reverse: foreign keys first, then indexes, columns and tables, and finally calls
 * ManualDown.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Ver_01_07_00 : DbMigration
    {
        public override void Up()
        {
            // RowVersion is a store-generated rowversion marked as a timestamp, so EF can use it
            // as a concurrency token for device rows. Each of the three foreign key columns also
            // gets its own index.
            CreateTable(
                "Devices.ElmDevice",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        LockingplanId = c.Int(nullable: false),
                        ElmDeviceNumber = c.Int(nullable: false),
                        HierarchyId = c.Int(nullable: false),
                        RoomName = c.String(maxLength: 25),
                        DoorNumber = c.String(maxLength: 10),
                        ElmDescription = c.String(nullable: false, maxLength: 500),
                        ElmNetworkId = c.String(nullable: false, maxLength: 20),
                        ElmStatusId = c.Int(nullable: false),
                        ElmFirmwareVersion = c.String(nullable: false, maxLength: 25),
                        ElmDeviceType = c.String(nullable: false, maxLength: 10),
                        IsAccessDevice = c.Boolean(nullable: false),
                        AntennaName = c.String(nullable: false),
                        DoorControllerName = c.String(nullable: false),
                        DoorStatusName = c.String(nullable: false),
                        LocationCustomerId = c.String(),
                        ElmExternalId = c.String(),
                        LastSyncChangedDateUtc = c.DateTime(nullable: false),
                        LastOnlineStatusUpdateUtc = c.DateTime(nullable: false),
                        ElmDeviceSchedule = c.Int(nullable: false),
                        UltraLightControllerType = c.Int(nullable: false),
                        RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("Devices.ElmStatusCodeList", t => t.ElmStatusId)
                .ForeignKey("Components.Hierarchy", t => t.HierarchyId)
                .ForeignKey("Sites.Lockingplan", t => t.LockingplanId)
                .Index(t => t.LockingplanId)
                .Index(t => t.HierarchyId)
                .Index(t => t.ElmStatusId);
            
            // Id is not an identity column, so status rows must be inserted with explicit Id
            // values.
            CreateTable(
                "Devices.ElmStatusCodeList",
                c => new
                    {
                        Id = c.Int(nullable: false),
                        Description = c.String(nullable: false, maxLength: 128),
                    })
                .PrimaryKey(t => t.Id);
            
            // The composite key allows each device and medium pair at most once. Cascade delete
            // removes a pair when either its device or its medium is deleted.
            CreateTable(
                "Devices.ElmDevices_DeniedMedia",
                c => new
                    {
                        ElmDeviceId = c.Int(nullable: false),
                        MediumId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => new { t.ElmDeviceId, t.MediumId })
                .ForeignKey("Devices.ElmDevice", t => t.ElmDeviceId, cascadeDelete: true)
                .ForeignKey("Media.Medium", t => t.MediumId, cascadeDelete: true)
                .Index(t => t.ElmDeviceId)
                .Index(t => t.MediumId);
            
            // IsKilled is nullable, so existing media rows start as NULL until ManualUp sets some
            // of them.
            AddColumn("Media.Medium", "IsKilled", c => c.Boolean());
            // Nullable, so existing transfers need no device.
            AddColumn("Jobs.JobTransfer", "ElmDeviceId", c => c.Int());
            AddColumn("Jobs.JobTransfer", "RemovedFromElm", c => c.Boolean(nullable: false));
            CreateIndex("Jobs.JobTransfer", "ElmDeviceId");
            // No cascade delete is given here, so a device that is still referenced by a transfer
            // cannot be deleted.
            AddForeignKey("Jobs.JobTransfer", "ElmDeviceId", "Devices.ElmDevice", "Id");
            
            // Runs last so that its SQL finds the IsKilled column already added.
            ManualUp();
        }
        
        public override void Down()
        {
            // Foreign keys are dropped first, because a referenced table or column cannot be
            // dropped while a constraint still points at it.
            DropForeignKey("Jobs.JobTransfer", "ElmDeviceId", "Devices.ElmDevice");
            DropForeignKey("Devices.ElmDevice", "LockingplanId", "Sites.Lockingplan");
            DropForeignKey("Devices.ElmDevice", "HierarchyId", "Components.Hierarchy");
            DropForeignKey("Devices.ElmDevice", "ElmStatusId", "Devices.ElmStatusCodeList");
            DropForeignKey("Devices.ElmDevices_DeniedMedia", "MediumId", "Media.Medium");
            DropForeignKey("Devices.ElmDevices_DeniedMedia", "ElmDeviceId", "Devices.ElmDevice");
            DropIndex("Devices.ElmDevices_DeniedMedia", new[] { "MediumId" });
            DropIndex("Devices.ElmDevices_DeniedMedia", new[] { "ElmDeviceId" });
            DropIndex("Jobs.JobTransfer", new[] { "ElmDeviceId" });
            DropIndex("Devices.ElmDevice", new[] { "ElmStatusId" });
            DropIndex("Devices.ElmDevice", new[] { "HierarchyId" });
            DropIndex("Devices.ElmDevice", new[] { "LockingplanId" });
            // Dropping these columns discards their data, so running Up again does not restore
            // earlier values.
            DropColumn("Jobs.JobTransfer", "RemovedFromElm");
            DropColumn("Jobs.JobTransfer", "ElmDeviceId");
            DropColumn("Media.Medium", "IsKilled");
            // The join table is dropped before ElmDevice, and the status list is dropped after its
            // constraint is gone.
            DropTable("Devices.ElmDevices_DeniedMedia");
            DropTable("Devices.ElmStatusCodeList");
            DropTable("Devices.ElmDevice");

            // ManualDown does nothing, because the values written by ManualUp are lost when
            // IsKilled is dropped.
            ManualDown();
        }

        private void ManualUp()
        {
            // Only ElectronicFocusPlus media get false; all other media keep IsKilled as NULL.
            Sql("UPDATE [Media].[Medium] SET [IsKilled] = 0 WHERE [MediaKind] = 'ElectronicFocusPlus'");
        }

        private void ManualDown()
        {
        }
    }
}
