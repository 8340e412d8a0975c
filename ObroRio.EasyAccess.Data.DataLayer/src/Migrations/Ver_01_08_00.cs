namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed class Ver_01_08_00 : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Ver_01_08_00));
        
        string IMigrationMetadata.Id
        {
            get { return "201706221148273_Ver_01_08_00"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up()
        {
            CreateTable(
                "Components.ValidationMode",
                c => new
                    {
                        Id = c.Int(nullable: false),
                        Name = c.String(nullable: false, maxLength: 128),
                    })
                .PrimaryKey(t => t.Id);
            
            AddColumn("Components.ElectronicComponent", "ValidationModeId", c => c.Int());
            CreateIndex("Components.ElectronicComponent", "ValidationModeId");
            AddForeignKey("Components.ElectronicComponent", "ValidationModeId", "Components.ValidationMode", "Id");
            DropColumn("Components.ElectronicComponent", "Validation");
        }
        
        public override void Down()
        {
            AddColumn("Components.ElectronicComponent", "Validation", c => c.Boolean(nullable: false));
            DropForeignKey("Components.ElectronicComponent", "ValidationModeId", "Components.ValidationMode");
            DropIndex("Components.ElectronicComponent", new[] { "ValidationModeId" });
            DropColumn("Components.ElectronicComponent", "ValidationModeId");
            DropTable("Components.ValidationMode");
        }
    }
}
