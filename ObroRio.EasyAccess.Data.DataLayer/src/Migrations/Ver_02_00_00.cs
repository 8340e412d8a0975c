namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed class Ver_02_00_00 : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Ver_02_00_00));
        
        string IMigrationMetadata.Id
        {
            get { return "201711161321483_Ver_02_00_00"; }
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
            RenameTable("Settings.BackupNotification", "ApplicationSetting");
        }
        
        public override void Down()
        {
            RenameTable("Settings.ApplicationSetting", "BackupNotification");
        }
    }
}
