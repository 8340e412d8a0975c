namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.0-30225")]
    public sealed partial class Ver_01_00_00 : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            CreateTable(
                "dbo.BackupLogs",
                c => new
                    {
                        Id = c.Long(nullable: false),
                        Date = c.DateTime(nullable: false, precision: 0),
                        Comment = c.String(maxLength: 1024),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.Applications",
                c => new
                    {
                        Id = c.Long(nullable: false),
                        Name = c.String(maxLength: 100),
                        EnableInstancing = c.Boolean(nullable: false),
                        Installed = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.LogbookAccesses",
                c => new
                    {
                        Id = c.Long(nullable: false),
                        Date = c.DateTime(nullable: false, precision: 0),
                        FK_Credential = c.Long(),
                        UserName = c.String(maxLength: 128),
                        FK_Mechanism = c.Long(),
                        Mechanism = c.String(maxLength: 100),
                        Event = c.Int(nullable: false),
                        Result = c.Int(nullable: false),
                        ErrorCode = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Credentials", t => t.FK_Credential)
                .ForeignKey("dbo.Mechanisms", t => t.FK_Mechanism)
                .Index(t => t.FK_Credential)
                .Index(t => t.FK_Mechanism);
            
            CreateTable(
                "dbo.Credentials",
                c => new
                    {
                        Id = c.Long(nullable: false),
                        UserAccessId = c.String(maxLength: 128),
                        PasswordHash = c.String(maxLength: 512),
                        PasswordSalt = c.String(maxLength: 512),
                        Configurations = c.String(),
                        LastAccess = c.DateTime(nullable: false, precision: 0),
                        Active = c.Boolean(nullable: false),
                        FK_Organization = c.Long(),
                        FK_Person = c.Long(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Organizations", t => t.FK_Organization)
                .ForeignKey("dbo.People", t => t.FK_Person)
                .Index(t => t.FK_Organization)
                .Index(t => t.FK_Person);
            
            CreateTable(
                "dbo.CredentialClaims",
                c => new
                    {
                        Id = c.Long(nullable: false),
                        Name = c.String(maxLength: 128),
                        Value = c.String(maxLength: 512),
                        FK_Credential = c.Long(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Credentials", t => t.FK_Credential, cascadeDelete: true)
                .Index(t => t.FK_Credential);
            
            CreateTable(
                "dbo.Organizations",
                c => new
                    {
                        Id = c.Long(nullable: false),
                        Name = c.String(maxLength: 100),
                        Note = c.String(maxLength: 512),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.People",
                c => new
                    {
                        Id = c.Long(nullable: false),
                        Name = c.String(maxLength: 50),
                        LastName = c.String(maxLength: 50),
                        FK_Organization = c.Long(),
                        FK_Supervisor = c.Long(),
                        FK_Assistant = c.Long(),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.Mechanisms",
                c => new
                    {
                        Id = c.Long(nullable: false),
                        Name = c.String(maxLength: 100),
                        Description = c.String(maxLength: 512),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.Permissions",
                c => new
                    {
                        Id = c.Long(nullable: false),
                        FK_Credential = c.Long(),
                        FK_Mechanism = c.Long(),
                        Disable = c.Boolean(nullable: false),
                        Read = c.Boolean(nullable: false),
                        Write = c.Boolean(nullable: false),
                        Execute = c.Boolean(nullable: false),
                        SpecialPrivilege = c.Boolean(nullable: false),
                        LogBook = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Mechanisms", t => t.FK_Mechanism)
                .ForeignKey("dbo.Credentials", t => t.FK_Credential, cascadeDelete: true)
                .Index(t => t.FK_Credential)
                .Index(t => t.FK_Mechanism);
            
            CreateTable(
                "dbo.LogbookMechanisms",
                c => new
                    {
                        Id = c.Long(nullable: false),
                        Date = c.DateTime(nullable: false, precision: 0),
                        FK_Mechanism = c.Long(),
                        MechanismName = c.String(maxLength: 100),
                        Event = c.Int(nullable: false),
                        Comment = c.String(maxLength: 512),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Mechanisms", t => t.FK_Mechanism)
                .Index(t => t.FK_Mechanism);
            
            CreateTable(
                "dbo.Tokens",
                c => new
                    {
                        Id = c.Long(nullable: false),
                        Type = c.Int(nullable: false),
                        Name = c.String(maxLength: 128),
                        Data = c.String(maxLength: 1024),
                        Note = c.String(maxLength: 512),
                        FK_Location = c.Long(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Locations", t => t.FK_Location)
                .Index(t => t.FK_Location);
            
            CreateTable(
                "dbo.Locations",
                c => new
                    {
                        Id = c.Long(nullable: false),
                        Line = c.String(maxLength: 100),
                        LocationCode = c.String(maxLength: 512),
                        Complex = c.String(maxLength: 512),
                        Building = c.String(maxLength: 512),
                        Floor = c.String(maxLength: 512),
                        Room = c.String(maxLength: 512),
                        Zone = c.String(maxLength: 512),
                        Box = c.String(maxLength: 512),
                        Position = c.String(maxLength: 512),
                        Row = c.String(maxLength: 512),
                        Column = c.String(maxLength: 512),
                        Description = c.String(maxLength: 512),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.AccessHistories",
                c => new
                    {
                        Id = c.Long(nullable: false),
                        FK_Mechanism = c.Long(),
                        Time = c.DateTime(nullable: false, precision: 0),
                        Event = c.Int(nullable: false),
                        Duration = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Mechanisms", t => t.FK_Mechanism)
                .Index(t => t.FK_Mechanism);
            
            CreateTable(
                "dbo.MechanismJobs",
                c => new
                    {
                        Id = c.Long(nullable: false),
                        JobId = c.Long(nullable: false),
                        JobProcessParams = c.String(),
                        FK_Mechanism = c.Long(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Mechanisms", t => t.FK_Mechanism, cascadeDelete: true)
                .Index(t => t.FK_Mechanism);
            
            CreateTable(
                "dbo.Notes",
                c => new
                    {
                        Id = c.Long(nullable: false),
                        Content = c.String(),
                        Time = c.DateTime(nullable: false, precision: 0),
                        FK_Mechanism = c.Long(),
                        FK_Credential = c.Long(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Credentials", t => t.FK_Credential)
                .ForeignKey("dbo.Mechanisms", t => t.FK_Mechanism, cascadeDelete: true)
                .Index(t => t.FK_Mechanism)
                .Index(t => t.FK_Credential);
            
            CreateTable(
                "dbo.Types",
                c => new
                    {
                        Id = c.Long(nullable: false),
                        Name = c.String(maxLength: 128),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.WorkShifts",
                c => new
                    {
                        Id = c.Long(nullable: false),
                        Name = c.String(maxLength: 128),
                        Value = c.String(maxLength: 512),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.MechanismCategories",
                c => new
                    {
                        Id = c.Long(nullable: false),
                        AppId = c.Long(),
                        Name = c.String(maxLength: 128),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.Configurations",
                c => new
                    {
                        Id = c.Long(nullable: false),
                        Name = c.String(maxLength: 128),
                        Values = c.String(),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.Attachments",
                c => new
                    {
                        Id = c.Long(nullable: false),
                        Title = c.String(maxLength: 128),
                        Content = c.Binary(),
                        FK_Note = c.Long(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Notes", t => t.FK_Note, cascadeDelete: true)
                .Index(t => t.FK_Note);
            
            CreateTable(
                "dbo.LogbookLifeProcess",
                c => new
                    {
                        Id = c.Long(nullable: false),
                        Date = c.DateTime(nullable: false, precision: 0),
                        FK_Mechanism = c.Long(),
                        Process = c.Int(nullable: false),
                        LifeValue = c.Double(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Mechanisms", t => t.FK_Mechanism)
                .Index(t => t.FK_Mechanism);
            
            CreateTable(
                "dbo.TemporaryCodes",
                c => new
                    {
                        Id = c.Long(nullable: false),
                        Code = c.String(maxLength: 1024),
                        StartTime = c.DateTime(nullable: false, precision: 0),
                        EndTime = c.DateTime(nullable: false, precision: 0),
                        Used = c.Boolean(nullable: false),
                        FK_Credential = c.Long(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Credentials", t => t.FK_Credential, cascadeDelete: true)
                .Index(t => t.FK_Credential);
            
            CreateTable(
                "dbo.BackupScheduleProfiles",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        ProfileName = c.String(nullable: false, maxLength: 200),
                        IsEnabled = c.Boolean(nullable: false),
                        ScheduleType = c.Int(nullable: false),
                        HourlyInterval = c.Int(),
                        DailyTime = c.String(),
                        WeeklyDaysOfWeek = c.Int(),
                        WeeklyTime = c.String(),
                        MonthlyDay = c.Int(),
                        MonthlyTime = c.String(),
                        LastRunTime = c.DateTime(),
                        NextRunTime = c.DateTime(),
                        BackupLocation = c.String(nullable: false, maxLength: 500),
                        BackupName = c.String(nullable: false, maxLength: 100),
                        Compress = c.Boolean(nullable: false),
                        CompressionLevel = c.Int(),
                        AutoDeleteOldBackups = c.Boolean(nullable: false),
                        RetentionDays = c.Int(),
                        MaxBackupCount = c.Int(),
                        RunOnlyWhenIdle = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.BackupScheduleExecutionLogs",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        ProfileId = c.Long(nullable: false),
                        ProfileName = c.String(nullable: false, maxLength: 200),
                        ExecutionTime = c.DateTime(nullable: false),
                        Status = c.Int(nullable: false),
                        Message = c.String(maxLength: 2000),
                        ErrorDetails = c.String(),
                        BackupFilePath = c.String(maxLength: 500),
                        BackupFileSize = c.Long(),
                        DurationSeconds = c.Int(),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.PermissionTemplates",
                c => new
                    {
                        Id = c.Long(nullable: false),
                        Name = c.String(nullable: false, maxLength: 200),
                        Description = c.String(maxLength: 500),
                        IsActive = c.Boolean(nullable: false),
                        CreatedDate = c.DateTime(nullable: false, precision: 0),
                        AccessLevel = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.PermissionTemplatePermissions",
                c => new
                    {
                        Id = c.Long(nullable: false),
                        FK_PermissionTemplate = c.Long(nullable: false),
                        FK_Mechanism = c.Long(),
                        DefaultDisable = c.Boolean(nullable: false),
                        DefaultRead = c.Boolean(nullable: false),
                        DefaultWrite = c.Boolean(nullable: false),
                        DefaultExecute = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Mechanisms", t => t.FK_Mechanism)
                .ForeignKey("dbo.PermissionTemplates", t => t.FK_PermissionTemplate, cascadeDelete: true)
                .Index(t => t.FK_PermissionTemplate)
                .Index(t => t.FK_Mechanism);
            
            CreateTable(
                "dbo.BackupEncryptionConfigs",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        IsEnabled = c.Boolean(nullable: false),
                        PasswordHash = c.String(maxLength: 500),
                        Salt = c.String(maxLength: 500),
                        Iterations = c.Int(nullable: false),
                        KeySize = c.Int(nullable: false),
                        ValidationToken = c.String(maxLength: 200),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.MechanismTypes",
                c => new
                    {
                        Id = c.Long(nullable: false),
                        FK_Mechanism = c.Long(),
                        FK_Type = c.Long(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Mechanisms", t => t.FK_Mechanism)
                .ForeignKey("dbo.Types", t => t.FK_Type)
                .Index(t => t.FK_Mechanism)
                .Index(t => t.FK_Type);
            
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.MechanismTypes", "FK_Type", "dbo.Types");
            DropForeignKey("dbo.MechanismTypes", "FK_Mechanism", "dbo.Mechanisms");
            DropForeignKey("dbo.PermissionTemplatePermissions", "FK_PermissionTemplate", "dbo.PermissionTemplates");
            DropForeignKey("dbo.PermissionTemplatePermissions", "FK_Mechanism", "dbo.Mechanisms");
            DropForeignKey("dbo.TemporaryCodes", "FK_Credential", "dbo.Credentials");
            DropForeignKey("dbo.LogbookLifeProcess", "FK_Mechanism", "dbo.Mechanisms");
            DropForeignKey("dbo.Attachments", "FK_Note", "dbo.Notes");
            DropForeignKey("dbo.Notes", "FK_Mechanism", "dbo.Mechanisms");
            DropForeignKey("dbo.Notes", "FK_Credential", "dbo.Credentials");
            DropForeignKey("dbo.MechanismJobs", "FK_Mechanism", "dbo.Mechanisms");
            DropForeignKey("dbo.AccessHistories", "FK_Mechanism", "dbo.Mechanisms");
            DropForeignKey("dbo.Tokens", "FK_Location", "dbo.Locations");
            DropForeignKey("dbo.LogbookMechanisms", "FK_Mechanism", "dbo.Mechanisms");
            DropForeignKey("dbo.Permissions", "FK_Credential", "dbo.Credentials");
            DropForeignKey("dbo.Permissions", "FK_Mechanism", "dbo.Mechanisms");
            DropForeignKey("dbo.LogbookAccesses", "FK_Mechanism", "dbo.Mechanisms");
            DropForeignKey("dbo.Credentials", "FK_Person", "dbo.People");
            DropForeignKey("dbo.Credentials", "FK_Organization", "dbo.Organizations");
            DropForeignKey("dbo.CredentialClaims", "FK_Credential", "dbo.Credentials");
            DropForeignKey("dbo.LogbookAccesses", "FK_Credential", "dbo.Credentials");
            DropIndex("dbo.MechanismTypes", new[] { "FK_Type" });
            DropIndex("dbo.MechanismTypes", new[] { "FK_Mechanism" });
            DropIndex("dbo.PermissionTemplatePermissions", new[] { "FK_Mechanism" });
            DropIndex("dbo.PermissionTemplatePermissions", new[] { "FK_PermissionTemplate" });
            DropIndex("dbo.TemporaryCodes", new[] { "FK_Credential" });
            DropIndex("dbo.LogbookLifeProcess", new[] { "FK_Mechanism" });
            DropIndex("dbo.Attachments", new[] { "FK_Note" });
            DropIndex("dbo.Notes", new[] { "FK_Credential" });
            DropIndex("dbo.Notes", new[] { "FK_Mechanism" });
            DropIndex("dbo.MechanismJobs", new[] { "FK_Mechanism" });
            DropIndex("dbo.AccessHistories", new[] { "FK_Mechanism" });
            DropIndex("dbo.Tokens", new[] { "FK_Location" });
            DropIndex("dbo.LogbookMechanisms", new[] { "FK_Mechanism" });
            DropIndex("dbo.Permissions", new[] { "FK_Mechanism" });
            DropIndex("dbo.Permissions", new[] { "FK_Credential" });
            DropIndex("dbo.CredentialClaims", new[] { "FK_Credential" });
            DropIndex("dbo.Credentials", new[] { "FK_Person" });
            DropIndex("dbo.Credentials", new[] { "FK_Organization" });
            DropIndex("dbo.LogbookAccesses", new[] { "FK_Mechanism" });
            DropIndex("dbo.LogbookAccesses", new[] { "FK_Credential" });
            DropTable("dbo.MechanismTypes");
            DropTable("dbo.BackupEncryptionConfigs");
            DropTable("dbo.PermissionTemplatePermissions");
            DropTable("dbo.PermissionTemplates");
            DropTable("dbo.BackupScheduleExecutionLogs");
            DropTable("dbo.BackupScheduleProfiles");
            DropTable("dbo.TemporaryCodes");
            DropTable("dbo.LogbookLifeProcess");
            DropTable("dbo.Attachments");
            DropTable("dbo.Configurations");
            DropTable("dbo.MechanismCategories");
            DropTable("dbo.WorkShifts");
            DropTable("dbo.Types");
            DropTable("dbo.Notes");
            DropTable("dbo.MechanismJobs");
            DropTable("dbo.AccessHistories");
            DropTable("dbo.Locations");
            DropTable("dbo.Tokens");
            DropTable("dbo.LogbookMechanisms");
            DropTable("dbo.Permissions");
            DropTable("dbo.Mechanisms");
            DropTable("dbo.People");
            DropTable("dbo.Organizations");
            DropTable("dbo.CredentialClaims");
            DropTable("dbo.Credentials");
            DropTable("dbo.LogbookAccesses");
            DropTable("dbo.Applications");
            DropTable("dbo.BackupLogs");
        }
    }
}
