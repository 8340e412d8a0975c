namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed class Ver_02_05_00 : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Ver_02_05_00));
        
        string IMigrationMetadata.Id
        {
            get { return "202001211003457_Ver_02_05_00"; }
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
        }
        
        public override void Down()
        {
            ManualDown();
        }

        private void ManualUp()
        {
            Sql("UPDATE [Reports].[ReportDefinition] SET [LayoutXml] = REPLACE(cast([LayoutXml] as NVARCHAR(MAX)), '463.80127,70.06178', '663.80127,70.06178')", true);
        }

        private void ManualDown()
        {
            // Nothing to do...
        }
    }
}
