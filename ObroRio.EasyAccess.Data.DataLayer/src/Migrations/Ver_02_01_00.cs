namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed class Ver_02_01_00 : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Ver_02_01_00));
        
        string IMigrationMetadata.Id
        {
            get { return "201807161422033_Ver_02_01_00"; }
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
            Sql("DROP PROCEDURE [dbo].[SP_GETDATA_Zylinder]");
            Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.SP_GETDATA_Zylinder_v4.sql"));
        }

        private void ManualDown()
        {
            Sql("DROP PROCEDURE [dbo].[SP_GETDATA_Zylinder]");
            Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.SP_GETDATA_Zylinder_v3.sql"));
        }
    }
}
