namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed class Ver_02_03_00 : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Ver_02_03_00));
        
        string IMigrationMetadata.Id
        {
            get { return "201811091121833_Ver_02_03_00"; }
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
            ManualUp();
            CreateIndex("Media.Medium", "OldDepotId");
            AddForeignKey("Media.Medium", "OldDepotId", "Media.Depot", "Id");
        }
        
        public override void Down()
        {
            DropForeignKey("Media.Medium", "OldDepotId", "Media.Depot");
            DropIndex("Media.Medium", new[] { "OldDepotId" });
            ManualDown();
        }

        private void ManualUp()
        {
            Sql("UPDATE [Media].[Medium] SET [OldPersonId] = null WHERE [OldPersonId] NOT IN(SELECT [People].[Person].Id FROM [People].[Person])");
            Sql("UPDATE [Media].[Medium] SET [OldDepotId] = null WHERE [OldDepotId] NOT IN(SELECT [Media].[Depot].Id FROM [Media].[Depot])");
        }

        private void ManualDown()
        {
            // Nothing to do...
        }
    }
}
