namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.0-30225")]
    public sealed partial class Ver_01_00_00 : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            CreateTable(
                "dbo.INV_TYPE",
                c => new
                    {
                        INV_TYPE_ID = c.Int(nullable: false),
                        INV_TYPE_NAME = c.String(nullable: false, maxLength: 128),
                    })
                .PrimaryKey(t => t.INV_TYPE_ID);
            
            CreateTable(
                "dbo.DOCUMENT",
                c => new
                    {
                        DOC_ID = c.Int(nullable: false, identity: true),
                        DOC_TP = c.Int(nullable: false),
                        DOC_CODE = c.String(nullable: false, maxLength: 64),
                        DOC_NOTE = c.String(maxLength: 500),
                        USER_ID = c.Int(),
                        CREATE_DTM = c.DateTime(),
                        IS_DEL = c.Boolean(),
                        LAST_MODIFY_DTM = c.DateTime(),
                        IS_LOCKED = c.Boolean(),
                        RAIL_COMPANY_ID = c.Int(nullable: false),
                        INV_TYPE_ID = c.Int(nullable: false),
                        INV_STATUS_ID = c.Int(nullable: false),
                        INV_PRIORITY_ID = c.Int(nullable: false),
                        INV_DELIVERY_ID = c.Int(nullable: false),
                        INV_PAYMENT_ID = c.Int(),
                        INV_CURRENCY_ID = c.Int(),
                        rowversion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    })
                .PrimaryKey(t => t.DOC_ID)
                .ForeignKey("dbo.USER", t => t.USER_ID)
                .ForeignKey("dbo.INV_TYPE", t => t.INV_TYPE_ID, cascadeDelete: true)
                .Index(t => t.USER_ID)
                .Index(t => t.INV_TYPE_ID);
            
            CreateTable(
                "dbo.INV_SupplierItem_MAP",
                c => new
                    {
                        INV_SupplierItem_MAP_ID = c.Int(nullable: false, identity: true),
                        RAIL_COMPANY_ID = c.Int(nullable: false),
                        ORIGINAL_CODE = c.String(maxLength: 30),
                        RAIL_OPERATION_ID = c.Int(),
                        ORIGINAL_NAME = c.String(maxLength: 50),
                        SPR_ITEM_CODE = c.String(maxLength: 50),
                        INV_ITEM_TP_ID = c.Int(nullable: false),
                        SPR_ITEM_NAME = c.String(maxLength: 512),
                        SPR_ITEM_ID = c.Int(nullable: false),
                        rowversion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    })
                .PrimaryKey(t => t.INV_SupplierItem_MAP_ID);
            
            CreateTable(
                "dbo.INV_DELIVERY",
                c => new
                    {
                        INV_DELIVERY_ID = c.Int(nullable: false),
                        INV_DELIVERY_NAME = c.String(nullable: false, maxLength: 128),
                    })
                .PrimaryKey(t => t.INV_DELIVERY_ID);
            
            CreateTable(
                "dbo.INV_PAYMENT",
                c => new
                    {
                        INV_PAYMENT_ID = c.Int(nullable: false),
                        INV_PAYMENT_NAME = c.String(nullable: false, maxLength: 128),
                    })
                .PrimaryKey(t => t.INV_PAYMENT_ID);
            
            CreateTable(
                "dbo.INV_CURRENCY",
                c => new
                    {
                        INV_CURRENCY_ID = c.Int(nullable: false, identity: true),
                        INV_CURRENCY_NAME = c.String(nullable: false, maxLength: 64),
                        INV_CURRENCY_CODE = c.String(maxLength: 64),
                        SORT_NO = c.Int(nullable: false),
                        rowversion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    })
                .PrimaryKey(t => t.INV_CURRENCY_ID);
            
            CreateTable(
                "dbo.DOCUMENT_LOG",
                c => new
                    {
                        DOC_LOG_ID = c.Int(nullable: false, identity: true),
                        LOG_DTM = c.DateTime(nullable: false),
                        DOC_ID = c.Int(nullable: false),
                        IS_DEL = c.Boolean(nullable: false),
                        USER_ID = c.Int(nullable: false),
                        rowversion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    })
                .PrimaryKey(t => t.DOC_LOG_ID);
            
            CreateTable(
                "dbo.INV_STATUS",
                c => new
                    {
                        INV_STATUS_ID = c.Int(nullable: false),
                        INV_STATUS_NAME = c.String(nullable: false, maxLength: 128),
                    })
                .PrimaryKey(t => t.INV_STATUS_ID);
            
            CreateTable(
                "dbo.DOCUMENT_Procurement",
                c => new
                    {
                        DOC_ID = c.Int(nullable: false),
                        INV_CATEGORY_ID = c.Int(nullable: false),
                        INV_Contract_MAP_ID = c.Int(),
                        DOC_FG_TP = c.Int(),
                        BUSSINESS_TP = c.Int(),
                        ORG_TP = c.Int(),
                        ORG_NAME = c.String(maxLength: 64),
                        INV_SOURCE_ID = c.Int(),
                        INV_FUNDLINE_TP_ID = c.Int(),
                        Tel = c.Int(),
                        INV_TRANSPORT_ID = c.Int(),
                        rowversion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    })
                .PrimaryKey(t => t.DOC_ID)
                .ForeignKey("dbo.DOCUMENT", t => t.DOC_ID)
                .Index(t => t.DOC_ID);
            
            CreateTable(
                "dbo.DOCUMENT_PARAMETER",
                c => new
                    {
                        DOC_ID = c.Int(nullable: false),
                        PARAMETERS_TP = c.Int(nullable: false),
                        PARAMETERS_VAL = c.String(nullable: false, maxLength: 512),
                        rowversion = c.Binary(nullable: false, fixedLength: true, timestamp: true, storeType: "rowversion"),
                    })
                .PrimaryKey(t => new { t.PARAMETERS_TP, t.DOC_ID, t.PARAMETERS_VAL });
            CreateIndex("dbo.DOCUMENT", "INV_STATUS_ID");
            CreateIndex("dbo.DOCUMENT", "INV_PRIORITY_ID");
            CreateIndex("dbo.DOCUMENT", "INV_DELIVERY_ID");
            CreateIndex("dbo.DOCUMENT", "INV_PAYMENT_ID");
            CreateIndex("dbo.DOCUMENT", "INV_CURRENCY_ID");
            AddForeignKey("dbo.DOCUMENT", "INV_STATUS_ID", "dbo.INV_STATUS", "INV_STATUS_ID", cascadeDelete: true);
            AddForeignKey("dbo.DOCUMENT", "INV_PRIORITY_ID", "dbo.Priority", "Priority_ID", cascadeDelete: true);
            AddForeignKey("dbo.DOCUMENT", "INV_DELIVERY_ID", "dbo.INV_DELIVERY", "INV_DELIVERY_ID");
            AddForeignKey("dbo.DOCUMENT", "INV_PAYMENT_ID", "dbo.INV_PAYMENT", "INV_PAYMENT_ID");
            AddForeignKey("dbo.DOCUMENT", "INV_CURRENCY_ID", "dbo.INV_CURRENCY", "INV_CURRENCY_ID");
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.DOCUMENT_Procurement", "DOC_ID", "dbo.DOCUMENT");
            DropForeignKey("dbo.DOCUMENT", "INV_TYPE_ID", "dbo.INV_TYPE");
            DropForeignKey("dbo.DOCUMENT", "USER_ID", "dbo.USER");
            DropForeignKey("dbo.DOCUMENT", "INV_CURRENCY_ID", "dbo.INV_CURRENCY");
            DropForeignKey("dbo.DOCUMENT", "INV_PAYMENT_ID", "dbo.INV_PAYMENT");
            DropForeignKey("dbo.DOCUMENT", "INV_DELIVERY_ID", "dbo.INV_DELIVERY");
            DropForeignKey("dbo.DOCUMENT", "INV_PRIORITY_ID", "dbo.Priority");
            DropForeignKey("dbo.DOCUMENT", "INV_STATUS_ID", "dbo.INV_STATUS");
            DropIndex("dbo.DOCUMENT_Procurement", new[] { "DOC_ID" });
            DropIndex("dbo.DOCUMENT", new[] { "INV_CURRENCY_ID" });
            DropIndex("dbo.DOCUMENT", new[] { "INV_PAYMENT_ID" });
            DropIndex("dbo.DOCUMENT", new[] { "INV_DELIVERY_ID" });
            DropIndex("dbo.DOCUMENT", new[] { "INV_PRIORITY_ID" });
            DropIndex("dbo.DOCUMENT", new[] { "INV_STATUS_ID" });
            DropIndex("dbo.DOCUMENT", new[] { "INV_TYPE_ID" });
            DropIndex("dbo.DOCUMENT", new[] { "USER_ID" });
            DropTable("dbo.DOCUMENT_PARAMETER");
            DropTable("dbo.DOCUMENT_Procurement");
            DropTable("dbo.INV_STATUS");
            DropTable("dbo.DOCUMENT_LOG");
            DropTable("dbo.INV_CURRENCY");
            DropTable("dbo.INV_PAYMENT");
            DropTable("dbo.INV_DELIVERY");
            DropTable("dbo.INV_SupplierItem_MAP");
            DropTable("dbo.DOCUMENT");
            DropTable("dbo.INV_TYPE");
        }
    }
}
