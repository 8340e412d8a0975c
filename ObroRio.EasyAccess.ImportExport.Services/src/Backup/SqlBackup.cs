/*
 * Copies a SQL Server database backup from the server to a file on the client machine.
 * DoLocalBackup first has the server write a copy-only full backup to its own disk. In a second
 * context it loads that backup file into a global temporary table through OPENROWSET, commits, and
 * hands off to WriteFileSequential. WriteFileSequential opens its own connection and streams the
 * blob into the local file in 1024-byte chunks. The global (##) table is what lets that separate
 * connection see the data, and progress is reported from 50 to 90 out of 100.
 */
namespace ObroRio.EasyAccess.ImportExport.Services.Backup
{
    using System;
    using System.Configuration;
    using System.Data;
    using System.Data.Entity;
    using System.Data.SqlClient;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using ObroRio.EasyAccess.Common.Core.Notifications;
    using ObroRio.EasyAccess.Data.DataLayer.Contexts;

    public class SqlBackup : SqlBackupRestoreBase
    {
        /// <summary>
        /// Backup database directly to local disk of client PC.
        /// Works only if username has access to SQL Backup and Restore.
        /// </summary>
        /// <param name="fullSqlBackupFilePath">File path on local disk.</param>
        /// <param name="partialProgress">Progress indicator.</param>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Inserted SQL contains database name and table name from connection string.")]
        public void DoLocalBackup(string fullSqlBackupFilePath, IProgressIndicator partialProgress)
        {
            string tempTableName = FindUniqueTemporaryTableName();
            using (var soltaTra = new SoltaTra("GarveDexAccess"))
            {
                var databaseName = soltaTra.Database.Connection.Database;
                // BACKUP DATABASE cannot run inside a user transaction, so the call must not wrap
                // one; the relative file name places the .bak in the server's default backup
                // location.
                soltaTra.Database.ExecuteSqlCommand(
                    TransactionalBehavior.DoNotEnsureTransaction,
                    @"BACKUP DATABASE @DbName TO DISK = @FileName WITH FORMAT, COPY_ONLY, INIT, NAME = @BackupName, SKIP ",
                    new SqlParameter(@"DbName", databaseName),
                    new SqlParameter(@"FileName", databaseName + ".bak"),
                    new SqlParameter(@"BackupName", databaseName + " - Full Database Backup"));
                partialProgress.SetProgress(50, 100);
            }

            using (var soltaTra = new SoltaTra("GarveDexAccess"))
            using (var transaction = soltaTra.Database.BeginTransaction())
            {
                // Drops any leftover table with the same name so the CREATE below cannot fail on a
                // duplicate.
                soltaTra.Database.ExecuteSqlCommand(
                    $@"IF OBJECT_ID('tempdb..##{ tempTableName }') IS NOT NULL DROP TABLE ##{ tempTableName } ");

                soltaTra.Database.ExecuteSqlCommand($@"CREATE TABLE ##{ tempTableName } (bck VARBINARY(MAX))");
                partialProgress.SetProgress(55, 100);

                string sqlString = this.GetSqlStringForServerBackupFullFilePath();
                partialProgress.SetProgress(60, 100);
                // Reads the server-side backup file path through the query built in the base
                // class; only the first row's PhysicalDeviceName is used.
                string fullTempPath = soltaTra.Database.SqlQuery<DatabaseResults>(sqlString)
                        .FirstOrDefault()
                        ?.PhysicalDeviceName;
                partialProgress.SetProgress(70, 100);
                // SINGLE_BLOB reads the whole file as one varbinary value, and doubling single
                // quotes keeps the path a valid SQL string literal.
                soltaTra.Database.ExecuteSqlCommand(
                    $@"INSERT INTO ##{ tempTableName } SELECT bck.* FROM OPENROWSET(BULK '{ fullTempPath?.Replace("'", "''") }', SINGLE_BLOB) bck");
                partialProgress.SetProgress(80, 100);
                // The commit must come before WriteFileSequential, which reads on a different
                // connection; until then the inserted rows stay locked by this transaction.
                transaction.Commit();
                WriteFileSequential($@"SELECT bck FROM ##{ tempTableName }", fullSqlBackupFilePath);
                partialProgress.SetProgress(90, 100);
                // The drop runs on the same context after the commit, once the file has been
                // written.
                soltaTra.Database.ExecuteSqlCommand($@"DROP TABLE ##{ tempTableName }");
            }
        }

        /// <summary>
        /// Read file from sql server and write to local machine.
        /// Works for large blob objects where <see cref="SqlCommand.ExecuteReader()"/> throws out-of-memory exception.
        /// </summary>
        /// <param name="sql">SQL for reading.</param>
        /// <param name="fullSqlBackupFilePath">File path on disk.</param>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Inserted SQL has no security issues.")]
        private static void WriteFileSequential(string sql, string fullSqlBackupFilePath)
        {
            using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["GarveDexAccess"].ConnectionString))
            {
                connection.Open();

                SqlTransaction readbackupTransaction = connection.BeginTransaction();
                SqlCommand fetchImageCommand = new SqlCommand(sql, connection);
                fetchImageCommand.Transaction = readbackupTransaction;
                // The timeout is in seconds and applies to this command only.
                fetchImageCommand.CommandTimeout = 30;

                // Chunked reads keep memory use bounded whatever the size of the backup.
                const int BufferSize = 1024;
                var buffer = new byte[BufferSize];

                // SequentialAccess streams the column instead of loading the whole row into
                // memory; an empty result throws DataException before any file is created.
                SqlDataReader reader = fetchImageCommand.ExecuteReader(CommandBehavior.SequentialAccess);
                if (!reader.Read())
                {
                    throw new DataException("Data not found in table");
                }

                using (var stream = new FileStream(fullSqlBackupFilePath, FileMode.Create, FileAccess.Write))
                {
                    long startIndex = 0;
                    long returnedBytesCount;
                    do
                    {
                        // The loop ends on the first short read: 2500 bytes give reads of 1024,
                        // 1024 and 452, while exactly 2048 bytes give a final read of 0, which
                        // writes nothing.
                        returnedBytesCount = reader.GetBytes(0, startIndex, buffer, 0, BufferSize);
                        stream.Write(buffer, 0, (int)returnedBytesCount);
                        startIndex += BufferSize;
                    }
                    while (returnedBytesCount == BufferSize);
                }
            }
        }

        /// <summary>
        /// Row shape for Entity Framework's SqlQuery, which maps result columns to these properties
        /// by name; only PhysicalDeviceName is read here.
        /// </summary>
        [SuppressMessage(
            "ReSharper",
            "UnusedAutoPropertyAccessor.Local",
            Justification = "Entity Framework return value stub")]
        [SuppressMessage(
            "ReSharper",
            "ClassNeverInstantiated.Local",
            Justification = "Entity Framework return value stub")]
        [SuppressMessage(
            "ReSharper",
            "UnusedMember.Local",
            Justification = "Entity Framework return value stub")]
        private class DatabaseResults
        {
            public string DatabaseName { get; set; }

            public string Backuptype { get; set; }

            public string PhysicalDeviceName { get; set; }
        }
    }
}
