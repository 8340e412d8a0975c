namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed class Ver_01_08_03 : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Ver_01_08_03));
        
        string IMigrationMetadata.Id
        {
            get { return "201710120623490_Ver_01_08_03"; }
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
            DropForeignKey("Reports.ReportTemplatePhoto", "Id", "Reports.ReportTemplate");
            AddForeignKey("Reports.ReportTemplatePhoto", "Id", "Reports.ReportTemplate", "Id", cascadeDelete: true);
        }
        
        public override void Down()
        {
            DropForeignKey("Reports.ReportTemplatePhoto", "Id", "Reports.ReportTemplate");
            AddForeignKey("Reports.ReportTemplatePhoto", "Id", "Reports.ReportTemplate", "Id");
        }
    }
}
