namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed class Ver_02_00_03 : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Ver_02_00_03));
        
        string IMigrationMetadata.Id
        {
            get { return "201801311020523_Ver_02_00_03"; }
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
            AddColumn("Components.ElectronicComponent", "OldBatchNumbers", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("Components.ElectronicComponent", "OldBatchNumbers");
        }
    }
}
