namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed class Ver_02_04_00 : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Ver_02_04_00));
        
        string IMigrationMetadata.Id
        {
            get { return "201901141621571_Ver_02_04_00"; }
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
            Sql("UPDATE [Reports].[ReportDefinition] SET [LayoutXml] = REPLACE(cast([LayoutXml] as NVARCHAR(MAX)), '513.1877, 113.103905', '0, 165.207810')", true);
            Sql("UPDATE [Reports].[ReportDefinition] SET [LayoutXml] = REPLACE(cast([LayoutXml] as NVARCHAR(MAX)), '476.178558,58.208374', '1730.00012,58.208374')", true);
        }

        private void ManualDown()
        {
            // Nothing to do...
        }
    }
}
