/*
 * Helpers for moving SQL Server backup data through global temporary tables. One method picks a ##
 * table name not yet present in tempdb, another reads the bck column of such a table as a byte
 * array, and a filter strips text down to letters, digits and a few separators before it goes into
 * SQL. The class also supplies a query for the latest backup of each database and type from the
 * past 24 hours, and a fixed local directory path. Each database method opens and disposes its own
 * context with the same connection name.
 */
using ObroRio.EasyAccess.Data.DataLayer.Contexts;
using System.Data.Entity;
using System.Linq;
using System.Text;
using System.Data.Sql;

namespace ObroRio.EasyAccess.ImportExport.Services
{
    public abstract class SqlBackupRestoreBase
    {
        /// <summary>
        /// Returned unchanged by GetSeaRestoreBackupPath; this class itself neither creates nor
        /// reads the directory.
        /// </summary>
        private const string TempSeaRestoreBackupDirectory = @"C:\__TempSeaRestoreBackup";

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Inserted SQL contains database name and table name from connection string.")]
        protected string FindUniqueTemporaryTableName()
        {
            using (SoltaTra context = new SoltaTra("GarveDexAccess"))
            {
                // Build a unique temporary table name.
                string random;
                // The name comes from a new GUID, so two calls get different names.
                string temporaryTableName;

                // Check table existence.
                do
                {
                    // The N format gives 32 hex digits without hyphens, so the name holds only
                    // letters and digits and needs no quoting after the ## prefix.
                    random = System.Guid.NewGuid().ToString("N");
                    temporaryTableName = string.Format("afpTempBackup{0}", random);
                }
                // OBJECT_ID returns NULL when no tempdb object of that name exists, which ends the
                // loop; a non-null id means the name is taken and another GUID is tried.
                while (context.Database.SqlQuery<int?>(
                    string.Format(@"SELECT OBJECT_ID('tempdb..##{0}') as xyz", temporaryTableName)).FirstOrDefault() != null);

                // The returned name is checked against tempdb and is not taken there.
                return temporaryTableName;
            }
        }

        protected string GetSqlStringForServerBackupFullFilePath()
        {
            // The inner query numbers each database's backups per type, newest first, so keeping
            // row number 1 yields at most one Data row and one Log row per database; other type
            // codes are labelled with their raw letter.
            string sqlString =
                @"SELECT
                        database_name AS DatabaseName,
                        Backuptype,
                        physical_device_name AS PhysicalDeviceName
                    FROM
                    (
                        SELECT
                            row_number() over(partition by database_name, type order by backup_start_date desc) AS rownum,
                            database_name,
                            case type
                                when 'L' then 'Log'
                                when 'D' then 'Data'
                                else '??? ' + type
                            end AS Backuptype,
                            physical_device_name
                        FROM msdb.dbo.backupset a
                        JOIN msdb..backupmediaset b ON a.media_set_id = b.media_set_id
                        JOIN msdb.dbo.backupmediafamily c ON a.media_set_id = c.media_set_id
                        WHERE backup_start_date > dateadd(hour, -24, getdate())-- backup within the last 24 hours
                    )dt
                    WHERE rownum = 1
                    ORDER BY database_name ASC, Backuptype";

            return sqlString;
        }
        public string GetSeaRestoreBackupPath()
        {
            return TempSeaRestoreBackupDirectory;
        }
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Inserted SQL contains database name and table name from connection string.")]
        protected byte[] GetByteArrayFromTempTable(string temporaryTableName)
        {
            using (SoltaTra context = new SoltaTra("GarveDexAccess"))
            {
                // The table name is filtered before it is formatted into the query, since an
                // identifier in a FROM clause cannot be a SQL parameter; FirstOrDefault returns
                // null when the table has no rows.
                string query = string.Format(@"SELECT bck FROM ##{0}", RemoveSpecialCharacters(temporaryTableName ?? string.Empty, false));

                var result = context.Database.SqlQuery<byte[]>(query).FirstOrDefault();

                return result;
            }
        }
        /// <summary>
        /// Keeps only ASCII digits, ASCII letters, dot and underscore, plus backslash and colon
        /// when isPathString is true; every other character is dropped rather than replaced.
        /// Example: afp-Temp 1 becomes afpTemp1. A null str throws when Length is read.
        /// </summary>
        internal string RemoveSpecialCharacters(string str, bool isPathString)
        {
            StringBuilder builder = new StringBuilder();

            for (int i = 0; i < str.Length; i++)
            {
                // Make sure the name will have not unwanted characters !!!

                if ((str[i] >= '0' && str[i] <= '9') ||
                    ((str[i] >= 'A' && str[i] <= 'Z') || (str[i] >= 'a' && str[i] <= 'z') ||
                    (str[i] == '.' || str[i] == '_' || (isPathString == true && (str[i] == '\\' || str[i] == ':')))))
                {
                    builder.Append(str[i]);
                }
            }

            return builder.ToString();
        }
    }
}
