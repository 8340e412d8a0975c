/*
 * Replaces the SP_GETDATA_Zylinder procedure with the v3 script and creates the FullComponent
 * view. Both scripts are loaded by resource name through SqlHelper.ReadSqlFile. Down restores v2
 * and drops the view.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class Ver_01_04_00 : DbMigration
    {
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
            // Drops the existing procedure before the v3 script runs.
            Sql("DROP PROCEDURE [dbo].[SP_GETDATA_Zylinder]");
            Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.SP_GETDATA_Zylinder_v3.sql"));
            Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.FullComponentView.sql"));
        }

        private void ManualDown()
        {
            // Reverses ManualUp: restores the procedure from the v2 script, then removes the view
            // that Up created.
            Sql("DROP PROCEDURE [dbo].[SP_GETDATA_Zylinder]");
            Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.SP_GETDATA_Zylinder_v2.sql"));
            Sql("DROP VIEW [dbo].[FullComponent]");
        }
    }
}
