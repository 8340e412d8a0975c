using System.CodeDom.Compiler;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Resources;

namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    using System.Data.Entity.Migrations;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.0-30225")]
    public sealed class Ver_01_01_00 : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            ManualUp();
        }
        
        public override void Down()
        {
            ManualDown();
        }

        string IMigrationMetadata.Id
        {
            get { return "201501061352549_Ver_01_01_00"; }
        }

        string IMigrationMetadata.Source
        {
            get { return null; }
        }

        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }

        private readonly ResourceManager Resources = new ResourceManager(typeof(Ver_01_01_00));

        void ManualUp()
        {
            Sql("DROP PROCEDURE [dbo].[SP_GETDATA_Zylinder]");
            Sql("DROP PROCEDURE [dbo].[SP_GETDATA_Matrix]");
            Sql("DROP PROCEDURE [dbo].[SP_GETDATA_Konzept_Position]");
            Sql("DROP PROCEDURE [dbo].[SP_GETDATA_Konzept_Matrix]");
            Sql("DROP PROCEDURE [dbo].[SP_GETDATA_Konzept_Bezeichnung]");
            Sql("DROP PROCEDURE [dbo].[SP_GETDATA_Bezeichnung]");
            Sql("DROP FUNCTION [dbo].[GetSpeedyMatrixEntryPoints]");
            Sql("DROP FUNCTION [dbo].[GetHierarchyEntryPoints]");
            Sql("DROP FUNCTION [dbo].[GetHierarchyAtLevel]");
            Sql("DROP FUNCTION [dbo].[GetHierarchyLevel]");
            Sql("DROP FUNCTION [dbo].[GetChildList]");

            Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.HierarchyEntryPointsView.sql"));

            Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.SP_GETDATA_Bezeichnung_v2.sql"));
            Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.SP_GETDATA_Konzept_Bezeichnung_v2.sql"));
            Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.SP_GETDATA_Konzept_Matrix_v2.sql"));
            Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.SP_GETDATA_Konzept_Position_v2.sql"));
            Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.SP_GETDATA_Matrix_v2.sql"));
            Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.SP_GETDATA_Zylinder_v2.sql"));
        }

        void ManualDown()
        {
            Sql("DROP PROCEDURE [dbo].[SP_GETDATA_Zylinder]");
            Sql("DROP PROCEDURE [dbo].[SP_GETDATA_Matrix]");
            Sql("DROP PROCEDURE [dbo].[SP_GETDATA_Konzept_Position]");
            Sql("DROP PROCEDURE [dbo].[SP_GETDATA_Konzept_Matrix]");
            Sql("DROP PROCEDURE [dbo].[SP_GETDATA_Konzept_Bezeichnung]");
            Sql("DROP PROCEDURE [dbo].[SP_GETDATA_Bezeichnung]");

            Sql("DROP VIEW [dbo].[HierarchyEntryPoints]");

            Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.FUNC_GetChildList.sql"));
            Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.FUNC_GetHierarchyLevel.sql"));
            Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.FUNC_GetHierarchyAtLevel.sql"));
            Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.FUNC_GetHierarchyEntryPoints.sql"));
            Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.FUNC_GetSpeedyMatrixEntryPoints.sql"));


            Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.SP_GETDATA_Bezeichnung.sql"));
            Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.SP_GETDATA_Konzept_Bezeichnung.sql"));
            Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.SP_GETDATA_Konzept_Matrix.sql"));
            Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.SP_GETDATA_Konzept_Position.sql"));
            Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.SP_GETDATA_Matrix.sql"));
            Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.SP_GETDATA_Zylinder.sql"));
        }
    }
}
