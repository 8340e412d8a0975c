namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed class Ver_02_04_01 : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Ver_02_04_01));
        
        string IMigrationMetadata.Id
        {
            get { return "201901141708082_Ver_02_04_01"; }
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
            AddColumn("Settings.GridLayout", "PhilosophyId", c => c.Int());
            CreateIndex("Settings.GridLayout", "PhilosophyId");
            AddForeignKey("Settings.GridLayout", "PhilosophyId", "Sites.MediaPhilosophyCodeList", "Id");
            ManualUp();
        }
        
        public override void Down()
        {
            DropForeignKey("Settings.GridLayout", "PhilosophyId", "Sites.MediaPhilosophyCodeList");
            DropIndex("Settings.GridLayout", new[] { "PhilosophyId" });
            DropColumn("Settings.GridLayout", "PhilosophyId");
            ManualDown();
        }

        private void ManualUp()
        {
            Sql("UPDATE [Settings].[GridLayout] SET [NavigationPath] = 'Media.MediaGrid', PhilosophyId = 4 WHERE NavigationPath='Media.MediaGrid.Focus'");
            Sql("UPDATE [Settings].[GridLayout] SET [NavigationPath] = 'Media.MediaGrid', PhilosophyId = 3 WHERE NavigationPath='Media.MediaGrid.Standard'");
            Sql("UPDATE [Settings].[GridLayout] SET [NavigationPath] = 'SeaNet.UIU.GrdUius' WHERE NavigationPath='SeaNet.UiusGrid'");
            Sql("UPDATE [Settings].[GridLayout] SET [NavigationPath] = 'SeaNet.VNT.GrdVnts' WHERE NavigationPath='SeaNet.VntsGrid'");
            Sql("UPDATE [Settings].[GridLayout] SET [NavigationPath] = 'Components.MechanicalComponentGrid', PhilosophyId = 6 WHERE NavigationPath='Components.MechanicalComponentGrid.FocusPro'");
            Sql("UPDATE [Settings].[GridLayout] SET [NavigationPath] = 'Media.MediaGrid', PhilosophyId = 6 WHERE NavigationPath='Media.MediaGrid.FocusPro'");
            Sql("UPDATE [Settings].[GridLayout] SET [NavigationPath] = 'Components.MechanicalComponentGrid', PhilosophyId = 7 WHERE NavigationPath='Components.MechanicalComponentGrid.Foreign'");
        }

        private void ManualDown()
        {
            // Nothing to do...
        }
    }
}
