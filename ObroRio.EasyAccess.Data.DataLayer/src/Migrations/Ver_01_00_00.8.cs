using System;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;

namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    [System.CodeDom.Compiler.GeneratedCode("EntityFramework.Migrations", "6.1.0-30225")]
    public sealed partial class Ver_01_00_00 : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            CreateTable(
                "dbo.CheckInType",
                c => new
                {
                    Id = c.Int(nullable: false, identity: true),
                    CheckInTypeId = c.Int(nullable: false),
                    IsDefault = c.Boolean(nullable: false),
                    DisplayOrder = c.Int(nullable: false),
                    IsSystem = c.Boolean(nullable: false),
                    CheckInCategory = c.Int(nullable: false),
                    Direction = c.Int(nullable: false),
                    Predefined = c.Int(nullable: false),
                    Active = c.Int(nullable: false),
                    MarkReCheckIn = c.Int(nullable: false),
                    SelectAnimalStatus = c.Int(nullable: false),
                    SelectAnimalQuantity = c.Int(nullable: false),
                    AutoCompleteStatus = c.Int(nullable: false),
                    AutoAddIsolatedInventory = c.Int(nullable: false),
                    RecordProcess = c.Int(nullable: false),
                    ProvinceCode = c.String(),
                    Lot = c.Int(nullable: false),
                    LotType = c.String(),
                    LotSubType = c.String(),
                    LotAdminOffice = c.String(maxLength: 30),
                    LotSupOffice = c.String(maxLength: 30),
                    LegalAction = c.String(maxLength: 128),
                    LegalSubject = c.String(maxLength: 128),
                    AdditionalDocument = c.String(maxLength: 128),
                    Remarks = c.String(maxLength: 128),
                    MarkOfAuthority = c.String(maxLength: 32),
                    CheckInAllAnimals = c.Int(nullable: false),
                    AuthorizedBy = c.String(maxLength: 30),
                    AuthorizedReason = c.String(maxLength: 64),
                    LotYear = c.Int(nullable: false),
                    DescriptionAdmin = c.String(maxLength: 512),
                    DescriptionVN = c.String(maxLength: 8),
                    OurRefNumber = c.Int(nullable: false),
                    OurRefDate = c.DateTime(),
                    RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                })
                .PrimaryKey(t => t.Id)
                .Index(t => t.CheckInTypeId, unique: true);
            
            CreateTable(
                "dbo.BreedType",
                c => new
                {
                    BreedTypeId = c.Int(nullable: false),
                    Name = c.String(nullable: false, maxLength: 128),
                })
                .PrimaryKey(t => t.BreedTypeId)
                .Index(t => t.BreedTypeId, unique: true);
            
            CreateTable(
                "dbo.ResearcherTypes",
                c => new
                {
                    Id = c.Int(nullable: false, identity: true),
                    ResearcherTypeId = c.Int(nullable: false),
                    ParentId = c.Int(nullable: false),
                    Indentation = c.Int(nullable: false),
                    MinValue = c.Double(nullable: false),
                    MaxValue = c.Double(nullable: false),
                    RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.AnimalSex",
                c => new
                {
                    Id = c.Int(nullable: false, identity: true),
                    AnimalSexSize = c.Int(nullable: false),
                    VolAccessId = c.Int(),
                    Name = c.String(maxLength: 25),
                    Unknown = c.String(maxLength: 10),
                    EU = c.String(maxLength: 50),
                    US = c.String(maxLength: 50),
                    UK = c.String(maxLength: 50),
                    Japan = c.String(maxLength: 50),
                    SexCode = c.String(maxLength: 50),
                    SexCodeAdmin = c.String(maxLength: 500),
                    Active = c.Int(nullable: false),
                    AnimalAge = c.Int(),
                    Ageless = c.Int(),
                    RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                })
                .PrimaryKey(t => t.Id)
                .Index(t => t.AnimalSexSize, unique: true);
            
            CreateTable(
                "dbo.CheckInRefInfo",
                c => new
                {
                    Id = c.Int(nullable: false, identity: true),
                    ReceivedBy = c.String(maxLength: 50),
                    ReceivedLocationId = c.Int(),
                    CheckInTypeId = c.Int(nullable: false),
                    RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.AuthLocation", t => t.ReceivedLocationId, cascadeDelete: true)
                .ForeignKey("dbo.CheckInType", t => t.CheckInTypeId, cascadeDelete: true)
                .Index(t => t.ReceivedLocationId)
                .Index(t => t.CheckInTypeId);
            
            CreateTable(
                "dbo.Action",
                c => new
                {
                    ActionID = c.Int(nullable: false),
                    RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    Icon = c.Binary(storeType: "image"),
                    LargeIcon = c.Binary(storeType: "image"),
                })
                .PrimaryKey(t => t.ActionID);
            
            CreateTable(
                "dbo.AnimalImage",
                c => new
                {
                    Id = c.Int(nullable: false, identity: true),
                    AnimalId = c.Int(nullable: false),
                    ImageIndex = c.Int(nullable: false),
                    Image = c.Binary(storeType: "image"),
                    RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.UserPhoto",
                c => new
                {
                    UserId = c.Int(nullable: false),
                    Photo = c.Binary(storeType: "image"),
                    RowVersion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                })
                .PrimaryKey(t => t.UserId);
            
            AddColumn("dbo.FileMetaData", "CheckInId", c => c.Int());
            AddColumn("dbo.CheckIn", "CheckInTypeId", c => c.Int());
            AddColumn("dbo.CheckIn", "DestinationLocationId", c => c.Int());
            AddColumn("dbo.CheckIn", "OriginLocationId", c => c.Int());
            AddColumn("dbo.CheckIn", "DateProcessed", c => c.DateTime());
            AddColumn("dbo.FixedAssetInventory", "SpecieVolAccessId", c => c.Int(nullable: false));
            AddColumn("dbo.GeographicalLocations", "Site", c => c.String(maxLength: 500));
            CreateIndex("dbo.FileMetaData", "CheckInId");
            CreateIndex("dbo.CheckIn", "OriginLocationId");
            CreateIndex("dbo.CheckIn", "DestinationLocationId");
            CreateIndex("dbo.CheckIn", "CheckInTypeId");
            AddForeignKey("dbo.CheckIn", "CheckInTypeId", "dbo.CheckInType", "CheckInTypeId", cascadeDelete: true);
            AddForeignKey("dbo.CheckIn", "DestinationLocationId", "dbo.AuthLocation", "AuthLocationId", cascadeDelete: false);
            AddForeignKey("dbo.CheckIn", "OriginLocationId", "dbo.AuthLocation", "AuthLocationId", cascadeDelete: false);
            AddForeignKey("dbo.FileMetaData", "CheckInId", "dbo.CheckIn", "CheckInId");
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.FileMetaData", "CheckInId", "dbo.CheckIn");
            DropForeignKey("dbo.CheckIn", "OriginLocationId", "dbo.AuthLocation");
            DropForeignKey("dbo.CheckIn", "DestinationLocationId", "dbo.AuthLocation");
            DropForeignKey("dbo.CheckInRefInfo", "CheckInTypeId", "dbo.CheckInType");
            DropForeignKey("dbo.CheckInRefInfo", "ReceivedLocationId", "dbo.AuthLocation");
            DropForeignKey("dbo.CheckIn", "CheckInTypeId", "dbo.CheckInType");
            DropIndex("dbo.CheckInRefInfo", new[] { "CheckInTypeId" });
            DropIndex("dbo.CheckInRefInfo", new[] { "ReceivedLocationId" });
            DropIndex("dbo.CheckIn", new[] { "CheckInTypeId" });
            DropIndex("dbo.CheckIn", new[] { "DestinationLocationId" });
            DropIndex("dbo.CheckIn", new[] { "OriginLocationId" });
            DropIndex("dbo.FileMetaData", new[] { "CheckInId" });
            DropIndex("dbo.AnimalSex", new[] { "AnimalSexSize" });
            DropIndex("dbo.BreedType", new[] { "BreedTypeId" });
            DropIndex("dbo.CheckInType", new[] { "CheckInTypeId" });
            DropColumn("dbo.GeographicalLocations", "Site");
            DropColumn("dbo.FixedAssetInventory", "SpecieVolAccessId");
            DropColumn("dbo.CheckIn", "DateProcessed");
            DropColumn("dbo.CheckIn", "OriginLocationId");
            DropColumn("dbo.CheckIn", "DestinationLocationId");
            DropColumn("dbo.CheckIn", "CheckInTypeId");
            DropColumn("dbo.FileMetaData", "CheckInId");
            DropTable("dbo.UserPhoto");
            DropTable("dbo.AnimalImage");
            DropTable("dbo.Action");
            DropTable("dbo.CheckInRefInfo");
            DropTable("dbo.AnimalSex");
            DropTable("dbo.ResearcherTypes");
            DropTable("dbo.BreedType");
            DropTable("dbo.CheckInType");
        }
    }
}
