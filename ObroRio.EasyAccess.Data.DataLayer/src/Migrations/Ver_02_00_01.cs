namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed class Ver_02_00_01 : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Ver_02_00_01));
        
        string IMigrationMetadata.Id
        {
            get { return "201711161342099_Ver_02_00_01"; }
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
            AddColumn("Settings.ApplicationSetting", "LogsConservationTimeEnabled", c => c.Boolean(nullable: false));
            AddColumn("Settings.ApplicationSetting", "LogsConservationTime", c => c.Int(nullable: false, defaultValue: 90));
        }
        
        public override void Down()
        {
            DropColumn("Settings.ApplicationSetting", "LogsConservationTime");
            DropColumn("Settings.ApplicationSetting", "LogsConservationTimeEnabled");
        }
    }
}
