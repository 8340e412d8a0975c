/*
 * Adds hand-written database objects to the Ver_01_00_00 migration: unique indexes through the
 * migration API, filtered unique indexes through raw SQL, and SQL functions and procedures read by
 * SqlHelper. ManualUp creates them in three groups: plain indexes first, then raw-SQL indexes,
 * then functions before procedures. ManualDown drops the indexes and then removes procedures
 * before functions, the reverse of their creation. Both methods are private, so only code of this
 * partial class can run them, and they expect the tables named here to exist already.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    using System.Data.Entity.Migrations;
    using ObroRio.EasyAccess.Common.Core;

    public sealed partial class Ver_01_00_00 : DbMigration
    {
        /// <summary>
        /// None of the CreateIndex calls here gives a name, so the migration API derives one from
        /// the column list. ManualDown must name the same table and the same columns in the same
        /// order to drop it.
        /// </summary>
        private void ManualUp()
        {
            // Constraints
            this.CreateIndex("Security.SeaUser", "Login", unique: true);

            // These single-column unique indexes make each name unique across the whole table, not
            // per lockingplan.
            this.CreateIndex("People.PeopleGroup", "Name", unique: true);
            this.CreateIndex("People.Status", "Name", unique: true);
            this.CreateIndex("Components.Status", "Name", unique: true);
            this.CreateIndex("Media.Depot", "Name", unique: true);

            // Composite indexes keep names unique only within one lockingplan. Two rows named
            // "Default" are allowed with LockingplanId 1 and 2, but a second "Default" under
            // LockingplanId 1 is rejected.
            this.CreateIndex("AccessProfiles.ComponentTimeProfile", new string[] { "LockingplanId", "Name" }, unique: true);
            this.CreateIndex("AccessProfiles.MediumTimeProfile", new string[] { "LockingplanId", "Name" }, unique: true);
            this.CreateIndex("AccessProfiles.AccessProfile", new string[] { "LockingplanId", "Name" }, unique: true);
            this.CreateIndex("Calendars.Calendar", new string[] { "LockingplanId", "Name" }, unique: true);

            this.CreateIndex("Components.DoorGroup", new string[] { "LockingplanId", "Name" }, unique: true);
            // This is a second unique index on the same table, so Name and DoorGroupCode are each
            // checked on their own. Two door groups in one plan may share neither value.
            this.CreateIndex("Components.DoorGroup", new string[] { "LockingplanId", "DoorGroupCode" }, unique: true);

            this.CreateIndex("SeaNet.UiuDevice", new string[] { "LockingplanId", "Code" }, unique: true);

            this.CreateIndex("Components.ConceptPosition", new string[] { "LockingplanId", "Position" }, unique: true);
            // As with DoorGroup, Position and SeaId are each unique within a lockingplan,
            // independently of each other.
            this.CreateIndex("Components.ConceptPosition", new string[] { "LockingplanId", "SeaId" }, unique: true);

            // This pair is unique regardless of lockingplan, since LockingplanId is not part of
            // the key.
            this.CreateIndex("Components.Matrix", new string[] { "DesignationId", "PositionId" }, unique: true);

            // DATA MIGRATION (INDICES)
            #region Indices

            /// <summary>
            ///  Numbers have to be unique in combination with the lockingplan Id
            /// </summary>
            this.Sql(@"CREATE UNIQUE NONCLUSTERED INDEX UIX_MEDIUM_LOCKINGPLAN_MEDIUMCODE
                    ON [Media].[Medium](LockingplanId, MediumCode)
                    WHERE [MediumCode] IS NOT NULL");

            /// <summary>
            ///  Constraint is in place to ensure that only one electronic componentId can be connected to an entrypoint at a time
            /// </summary>
            this.Sql(@"CREATE UNIQUE NONCLUSTERED INDEX UIX_ENTRYPOINT_ElectronicComponentId
                    ON [Components].[EntryPoint] (ElectronicComponentId)
                    WHERE ElectronicComponentId IS NOT NULL");

            /// <summary>
            ///  Constraint is in place to ensure that only one mechanical componentId can be connected to an entrypoint at a time
            /// </summary>
            this.Sql(@"CREATE UNIQUE NONCLUSTERED INDEX UIX_ENTRYPOINT_MechanicalComponentId
                    ON [Components].[EntryPoint] (MechanicalComponentId)
                    WHERE MechanicalComponentId IS NOT NULL");
            /// <summary>
            ///  Constraint is in place to ensure that imported and local plans can have the same lockingplanNumber in the DB at the same time.
            /// </summary>
            this.Sql(@"CREATE UNIQUE NONCLUSTERED INDEX UIX_LOCKINGPLAN_LockingplanNumber_Imported
                    ON [Sites].[Lockingplan] (LockingplanNumber, Imported)");

            /// <summary>
            ///  Constraint is in place to ensure that seaIds are unique.
            /// </summary>
            this.Sql(@"CREATE UNIQUE NONCLUSTERED INDEX [UIX_Designation_SeaId] 
                    ON [Media].[Designation] ([SeaId])
                    WHERE [SeaId] IS NOT NULL");

            // The Medium index is separate from the Designation one, so one SeaId value may occur
            // once in each table. The WHERE filter on these indexes lets any number of rows hold
            // NULL, which a plain SQL Server unique index would reject as duplicates. For example,
            // two media in plan 1 with a NULL MediumCode are accepted, but two with "A1" fail.
            this.Sql(@"CREATE UNIQUE NONCLUSTERED INDEX [UIX_Medium_SeaId] 
                    ON [Media].[Medium] ([SeaId])
                    WHERE [SeaId] IS NOT NULL");

              
            #endregion // Indices
            
            // Functions
            #region Functions

            this.Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.FUNC_GetChildList.sql"));
            // Functions are created before procedures, and each script runs as its own Sql
            // statement.
            this.Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.FUNC_GetHierarchyLevel.sql"));
            this.Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.FUNC_GetHierarchyAtLevel.sql"));
            this.Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.FUNC_GetHierarchyEntryPoints.sql"));
            this.Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.FUNC_ParseSelectedOutlinePagination.sql"));
            this.Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.FUNC_GetSpeedyMatrixEntryPoints.sql"));


            #endregion // Functions

            // Procedures
            #region Procedures

            this.Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.SP_GETDATA_Bezeichnung.sql"));
            // Each script must create its procedure under the dbo name that ManualDown drops, or
            // the down migration fails on a missing object.
            this.Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.SP_GETDATA_Konzept_Bezeichnung.sql"));
            this.Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.SP_GETDATA_Konzept_Matrix.sql"));
            this.Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.SP_GETDATA_Konzept_Position.sql"));
            this.Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.SP_GETDATA_Matrix.sql"));
            this.Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.SP_GETDATA_Service_Item.sql"));
            this.Sql(SqlHelper.ReadSqlFile("ObroRio.EasyAccess.Data.DataLayer.SQLScripts.SP_GETDATA_Zylinder.sql"));

            #endregion // Procedures
        }

        /// <summary>
        /// The column arrays here mirror those given to CreateIndex in ManualUp, so the derived
        /// index names match.
        /// </summary>
        private void ManualDown()
        {
            // Constraints
            this.DropIndex("Security.SeaUser", new string[] { "Login" });

            this.DropIndex("People.PeopleGroup", new string[] { "Name" });
            this.DropIndex("People.Status", new string[] { "Name" });
            this.DropIndex("Components.Status", new string[] { "Name" });
            this.DropIndex("Media.Depot", new string[] { "Name" });

            this.DropIndex("AccessProfiles.ComponentTimeProfile", new string[] { "LockingplanId", "Name" });
            this.DropIndex("AccessProfiles.MediumTimeProfile", new string[] { "LockingplanId", "Name" });
            this.DropIndex("AccessProfiles.AccessProfile", new string[] { "LockingplanId", "Name" });
            this.DropIndex("Calendars.Calendar", new string[] { "LockingplanId", "Name" });

            this.DropIndex("Components.DoorGroup", new string[] { "LockingplanId", "Name" });
            this.DropIndex("Components.DoorGroup", new string[] { "LockingplanId", "DoorGroupCode" });

            this.DropIndex("SeaNet.UiuDevice", new string[] { "LockingplanId", "Code" }, true);

            this.DropIndex("Components.ConceptPosition", new string[] { "LockingplanId", "Position" }, true);

            // DATA MIGRATION (INDICES)
            #region Indices

            this.Sql(@"DROP INDEX [UIX_MEDIUM_LOCKINGPLAN_MEDIUMCODE] ON [Media].[Medium]");
            // Raw-SQL indexes carry explicit names, so they are dropped by name and table rather
            // than by columns.
            this.Sql(@"DROP INDEX [UIX_ENTRYPOINT_ElectronicComponentId] ON [Components].[EntryPoint]");
            this.Sql(@"DROP INDEX [UIX_ENTRYPOINT_MechanicalComponentId] ON [Components].[EntryPoint]");
            this.Sql(@"DROP INDEX [UIX_LOCKINGPLAN_LockingplanNumber_Imported] ON [Sites].[Lockingplan]");
            this.Sql(@"DROP INDEX [UIX_Designation_SeaId] ON [Media].[Designation]");
            this.Sql(@"DROP INDEX [UIX_Medium_SeaId] ON [Media].[Medium]");

            #endregion // Indices

            // Procedures
            #region Procedures

            this.Sql(@"DROP PROCEDURE [dbo].[SP_GETDATA_Zylinder]");
            // Procedures are dropped before functions, the reverse of their creation in ManualUp.
            this.Sql(@"DROP PROCEDURE [dbo].[SP_GETDATA_Service_Item]");
            this.Sql(@"DROP PROCEDURE [dbo].[SP_GETDATA_Matrix]");
            this.Sql(@"DROP PROCEDURE [dbo].[SP_GETDATA_Konzept_Position]");
            this.Sql(@"DROP PROCEDURE [dbo].[SP_GETDATA_Konzept_Matrix]");
            this.Sql(@"DROP PROCEDURE [dbo].[SP_GETDATA_Konzept_Bezeichnung]");
            this.Sql(@"DROP PROCEDURE [dbo].[SP_GETDATA_Bezeichnung]");

            #endregion // Procedures

            // Functions
            #region Functions

            this.Sql(@"DROP FUNCTION [dbo].[GetSpeedyMatrixEntryPoints]");
            // Functions are removed last, in the reverse of their creation order.
            this.Sql(@"DROP FUNCTION [dbo].[ParseSelectedOutlinePagination]");
            this.Sql(@"DROP FUNCTION [dbo].[GetHierarchyEntryPoints]");
            this.Sql(@"DROP FUNCTION [dbo].[GetHierarchyAtLevel]");
            this.Sql(@"DROP FUNCTION [dbo].[GetHierarchyLevel]");
            this.Sql(@"DROP FUNCTION [dbo].[GetChildList]");

            #endregion // Functions
        }
    }
}
