using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    /// <summary>
    /// Creates and drops the full text catalog and indexes.
    /// </summary>
    public class FullTextIndexGenerator
    {
        /// <summary>
        /// The check full text search components.
        /// </summary>
        /// <param name="connectionString">
        /// The connection string.
        /// </param>
        /// <returns>
        /// The System.Boolean.
        /// </returns>
        public static bool CheckFullTextSearchComponents(string connectionString)
        {
            using (var sqlConnection = new SqlConnection(connectionString))
            {
                sqlConnection.Open();
                // The connection is opened before the command is built because ExecuteScalar needs
                // an open connection.
                var sqlCommand = new SqlCommand
                                     {
                                         Connection = sqlConnection, 
                                         CommandText = CheckFullTextSearchComponentsSql(), 
                                         CommandType = CommandType.Text
                                     };
                // FULLTEXTSERVICEPROPERTY returns 1 when full-text is installed and 0 otherwise; a
                // null result would make ToString throw here.
                return int.Parse(sqlCommand.ExecuteScalar().ToString(), System.Globalization.CultureInfo.InvariantCulture) == 1;
            }
        }

        /// <summary>
        /// The create catalog.
        /// </summary>
        /// <param name="connectionString">
        /// The connection string.
        /// </param>
        public static void CreateCatalog(string connectionString)
        {
            // The catalog and stoplist must exist before CreateIndexes, whose statements name
            // both.
            ExecuteSql(CreateFullTextCatalogSql(), connectionString);

            ExecuteSql(CreateFullTextStopListSql(), connectionString);
        }

        /// <summary>
        /// The drop indexes.
        /// </summary>
        /// <param name="connectionString">
        /// The connection string.
        /// </param>
        public static void DropIndexes(string connectionString)
        {
            // **********************
            // Database Indexes
            // **********************
            ExecuteSql(DropFullTextIndexQuery("GarveDexAccess"), connectionString);
        }

        /// <summary>
        /// The create indexes.
        /// </summary>
        /// <param name="connectionString">
        /// The connection string.
        /// </param>
        public static void CreateIndexes(string connectionString)
        {
            // **********************
            // Database Indexes
            // **********************

            // AccessProfiles
            CreateIndex(connectionString, "GarveDexAccess", "AccessProfiles", "AccessProfile", new[] { "Description", "Name" });
            // Each table gets its own statement and connection, so a failure leaves the earlier
            // indexes in place.
            CreateIndex(connectionString, "GarveDexAccess", "AccessProfiles", "ComponentTimeProfile", new[] { "Description", "Name" });

            // Calendar
            CreateIndex(connectionString, "GarveDexAccess", "Calendars", "Calendar", new[] { "Description", "Name" });

            // Components
            CreateIndex(connectionString, "GarveDexAccess", "Components", "DoorGroup", new[] { "Name", "Description" });
            // Column lists must match existing string columns; every column is indexed with
            // language 1031.
            CreateIndex(connectionString, "GarveDexAccess", "Components", "EntryPoint", new[] { "DoorNumber", "RoomName" });
            CreateIndex(connectionString, "GarveDexAccess", "Components", "Hierarchy", new[] { "Name" });
            // A table allows only one full-text index, so calling CreateIndexes twice fails unless
            // DropIndexes ran first.
            CreateIndex(connectionString, "GarveDexAccess", "Components", "Component", new[] { "ArticleNumber", "Description1", "Description2", "Note" });
            CreateIndex(connectionString, "GarveDexAccess", "Components", "Status", new[] { "Name" });
            CreateIndex(connectionString, "GarveDexAccess", "Components", "MechanicalComponent", new[] { "AlternativeArticle" });
            CreateIndex(connectionString, "GarveDexAccess", "Components", "ConceptPosition", new[] { "Position" });
            CreateIndex(connectionString, "GarveDexAccess", "Components", "CylinderType", new[] { "LocKeyCode" });
            CreateIndex(connectionString, "GarveDexAccess", "Components", "CylinderModel", new[] { "LocKeyCode" });
            CreateIndex(connectionString, "GarveDexAccess", "Components", "CylinderMountingType", new[] { "LocKeyCode" });
            CreateIndex(connectionString, "GarveDexAccess", "Components", "FreepassMode", new[] { "LocKeyCode" });
            CreateIndex(connectionString, "GarveDexAccess", "Components", "SoftwareConfiguration", new[] { "LocKeyCode" });

            // Media
            CreateIndex(connectionString, "GarveDexAccess", "Media", "Designation", new[] { "Code","Name", "Description" });
            CreateIndex(connectionString, "GarveDexAccess", "Media", "Medium", new[] { "Description" });
            CreateIndex(connectionString, "GarveDexAccess", "Media", "ManagementStatusCodeList", new[] { "LocKeyCode" });

            // People
            CreateIndex(connectionString, "GarveDexAccess", "People", "Person", new[] { "FirstName", "LastName", "Free1", "Free2", "Function", "PersonalId" });
            CreateIndex(connectionString, "GarveDexAccess", "People", "PeopleGroup", new[] { "Name" });
            CreateIndex(connectionString, "GarveDexAccess", "People", "Status", new[] { "Description", "Name" });
        }

        /// <summary>
        /// The create index.
        /// </summary>
        /// <param name="connectionString">
        /// The connection string.
        /// </param>
        /// <param name="catalogname">
        /// The catalogname.
        /// </param>
        /// <param name="schemaname">
        /// The schemaname.
        /// </param>
        /// <param name="tablename">
        /// The tablename.
        /// </param>
        /// <param name="columnnames">
        /// The columnnames.
        /// </param>
        private static void CreateIndex(string connectionString, string catalogname, string schemaname, string tablename, params string[] columnnames)
        {
            // Names are inserted into brackets without escaping, so they must not contain a
            // closing bracket.
            ExecuteSql(CreateIndexSql(catalogname, schemaname, tablename, columnnames), connectionString);
        }

        /// <summary>
        /// The check full text search components sql.
        /// </summary>
        /// <returns>
        /// The System.String.
        /// </returns>
        private static string CheckFullTextSearchComponentsSql()
        {
            // The result is a single integer, read by CheckFullTextSearchComponents.
            return "SELECT FULLTEXTSERVICEPROPERTY('ISFULLTEXTINSTALLED')";
        }

        /// <summary>
        /// The create full text catalog sql.
        /// </summary>
        /// <returns>
        /// The System.String.
        /// </returns>
        private static string CreateFullTextCatalogSql()
        {
            // Guarded by IF NOT EXISTS so that repeated calls leave an existing catalog untouched.
            return string.Format(
                " IF NOT EXISTS (SELECT * FROM sysfulltextcatalogs ftc WHERE ftc.name = N'{0}') CREATE FULLTEXT CATALOG [{0}]; ", "GarveDexAccess");
        }

        /// <summary>
        /// The create full text stop list sql.
        /// </summary>
        /// <returns>
        /// The System.String.
        /// </returns>
        private static string CreateFullTextStopListSql()
        {
            var sqlQuery = new StringBuilder();
            // Created empty, so the index words in use depend only on what is added to this list
            // elsewhere.
            sqlQuery.AppendLine(" IF NOT EXISTS (SELECT * FROM sys.fulltext_stoplists ftsl WHERE ftsl.name = N'SEAStoplist') ");
            sqlQuery.AppendLine(" CREATE FULLTEXT STOPLIST SEAStoplist;");
            return sqlQuery.ToString();
        }

        /// <summary>
        /// The drop full text index query.
        /// </summary>
        /// <param name="catalogname">
        /// The catalogname.
        /// </param>
        /// <returns>
        /// The System.String.
        /// </returns>
        private static string DropFullTextIndexQuery(string catalogname)
        {
            // All drops go into one batch, so one connection removes every index.
            var sqlQueries = new StringBuilder();

            // AccessProfile
            sqlQueries.Append(DropIndex("AccessProfiles", "AccessProfile"));
            // The table list must stay in step with CreateIndexes, or a table keeps its index and
            // the next create fails on it.
            sqlQueries.Append(DropIndex("AccessProfiles", "ComponentTimeProfile"));

            // Calendar
            sqlQueries.Append(DropIndex("Calendars", "Calendar"));

            // Component
            sqlQueries.Append(DropIndex("Components", "DoorGroup"));
            sqlQueries.Append(DropIndex("Components", "EntryPoint"));
            sqlQueries.Append(DropIndex("Components", "Hierarchy"));
            sqlQueries.Append(DropIndex("Components", "Component"));
            sqlQueries.Append(DropIndex("Components", "Status"));
            sqlQueries.Append(DropIndex("Components", "MechanicalComponent"));
            sqlQueries.Append(DropIndex("Components", "ConceptPosition"));
            sqlQueries.Append(DropIndex("Components", "CylinderType"));
            sqlQueries.Append(DropIndex("Components", "CylinderModel"));
            sqlQueries.Append(DropIndex("Components", "CylinderMountingType"));
            sqlQueries.Append(DropIndex("Components", "FreepassMode"));
            sqlQueries.Append(DropIndex("Components", "SoftwareConfiguration"));

            // Media
            sqlQueries.Append(DropIndex("Media", "Designation"));
            sqlQueries.Append(DropIndex("Media", "Medium"));
            sqlQueries.Append(DropIndex("Media", "ManagementStatusCodeList"));

            // People
            sqlQueries.Append(DropIndex("People", "Person"));
            sqlQueries.Append(DropIndex("People", "PeopleGroup"));
            sqlQueries.Append(DropIndex("People", "Status"));

            return sqlQueries.ToString();
        }

        /// <summary>
        /// The create index sql.
        /// </summary>
        /// <param name="catalogname">
        /// The catalogname.
        /// </param>
        /// <param name="schemaname">
        /// The schemaname.
        /// </param>
        /// <param name="tablename">
        /// The tablename.
        /// </param>
        /// <param name="columnnames">
        /// The columnnames.
        /// </param>
        /// <returns>
        /// The System.String.
        /// </returns>
        private static string CreateIndexSql(string catalogname, string schemaname, string tablename, params string[] columnnames)
        {
            var sqlQuery = new StringBuilder();
            // For example ("People", "PeopleGroup", ["Name"]) gives CREATE FULLTEXT INDEX ON
            // [People].[PeopleGroup] ( [Name] Language 1031 ) KEY INDEX [PK_People.PeopleGroup] ON
            // [GarveDexAccess] WITH STOPLIST SEAStoplist.
            sqlQuery.AppendFormat(" CREATE FULLTEXT INDEX ON [{0}].[{1}] (", schemaname, tablename);

            for (var i = 0; i < columnnames.Length; i++)
            {
                // A comma is written only between columns; an empty column list yields invalid
                // SQL.
                if (i > 0)
                {
                    sqlQuery.Append(", ");
                }

                sqlQuery.AppendFormat(" [{0}] Language 1031 ", columnnames[i]);
            }

            // The key index name follows the PK_schema.table pattern, so a table whose primary key
            // is named otherwise cannot be indexed.
            sqlQuery.AppendFormat(" ) KEY INDEX [PK_{0}.{1}] ON [{2}] WITH STOPLIST SEAStoplist; ", schemaname, tablename, catalogname);

            return sqlQuery.ToString();
        }

        /// <summary>
        /// The drop index.
        /// </summary>
        /// <param name="schemaname">
        /// The schemaname.
        /// </param>
        /// <param name="tablename">
        /// The tablename.
        /// </param>
        /// <returns>
        /// The System.String.
        /// </returns>
        private static string DropIndex(string schemaname, string tablename)
        {
            var sqlQuery = new StringBuilder();
            // The empty CATCH swallows any error, so dropping an index that does not exist is not
            // an error and the rest of the batch still runs.
            sqlQuery.AppendLine(" BEGIN TRY");
            sqlQuery.AppendLine(string.Format(" DROP FULLTEXT INDEX ON [{0}].[{1}]", schemaname, tablename));
            sqlQuery.AppendLine(" END TRY");
            sqlQuery.AppendLine(" BEGIN CATCH");
            sqlQuery.AppendLine(" END CATCH");
            return sqlQuery.ToString();
        }

        /// <summary>
        /// The execute sql.
        /// </summary>
        /// <param name="sql">
        /// The sql.
        /// </param>
        /// <param name="connectionString">
        /// Connection String
        /// </param>
        private static void ExecuteSql(string sql, string connectionString)
        {
            using (var sqlConnection = new SqlConnection(connectionString))
            {
                sqlConnection.Open();
                var sqlCommand = new SqlCommand(sql, sqlConnection) { CommandType = CommandType.Text };
                sqlCommand.ExecuteNonQuery();
            }
        }
    }
}
