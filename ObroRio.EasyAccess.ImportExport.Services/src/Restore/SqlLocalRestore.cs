/*
 * Replaces the GarveDexAccess database with a local backup file and brings it up to the current
 * schema. The backup is copied into the program's restore folder, checked with RESTORE VERIFYONLY
 * while the database is in single-user mode, and its logical data and log file names are read
 * back. An embedded restore script is then filled in with the database name, path, backup path and
 * those file names and run. Full-text indexes are dropped before the Entity Framework migrations
 * and created again after them. The lockingplan ids found in the restored database are returned,
 * and on any failure the database is set back to multi-user before the exception is rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Migrations;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Data.DataLayer.Contexts;
using ObroRio.EasyAccess.Data.DataLayer.Migrations;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;

namespace ObroRio.EasyAccess.ImportExport.Services.Restore
{
    /// <summary>
    /// Restores the configured GarveDexAccess database from a local backup file, then migrates it
    /// and rebuilds full-text indexes.
    /// </summary>
    public class SqlLocalRestore : SqlBackupRestoreBase
    {
        #region Properties

        /// <summary>
        /// Folder for the restored database files; a backslash is added before it replaces
        /// %DatabasePath%, so "C:\Data" becomes "C:\Data\".
        /// </summary>
        public string DataBasePath { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the restored lockingplan ids, or null when the restore script resource cannot be
        /// found. Error lines for the user go into messageBuilder, which is cleared first, so it
        /// holds only this run's messages.
        /// </summary>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Inserted SQL contains database and table name from connection string.")]
        public List<int> DoLocalRestore(string localPath, IMessageBuilder messageBuilder,
            IRestoreLogger restoreLogger)
        {
            try
            {
                messageBuilder.Clear();

                string database;
                string connectionString;

                // Path.GetFileName yields null only when localPath itself is null.
                var fileName = Path.GetFileName(localPath);
                if (fileName == null)
                {
                    throw new DirectoryNotFoundException("No directory in local path");
                }

                // Copy backup file into SEA program directory
                var seaRestoreBackupFilePath = Path.Combine(GetSeaRestoreBackupPath(), RemoveSpecialCharacters(fileName, false));

                // The folder is created on demand so that the copy below has a target.
                if (!Directory.Exists(GetSeaRestoreBackupPath()))
                {
                    Directory.CreateDirectory(GetSeaRestoreBackupPath());
                }

                // An existing copy with the same cleaned name is overwritten, unless the chosen
                // backup is that copy itself.
                if (!string.Equals(Path.GetFullPath(localPath), Path.GetFullPath(seaRestoreBackupFilePath), StringComparison.OrdinalIgnoreCase))
                {
                    File.Copy(localPath, seaRestoreBackupFilePath, true);
                }

                try
                {
                    // The database name and connection string are read once here and reused for
                    // every later raw SQL call.
                    using (var context = new SoltaTra("GarveDexAccess"))
                    {
                        database = context.Database.Connection.Database;
                        connectionString = context.Database.Connection.ConnectionString;

                        //Prepare database for single user restore                       
                        context.Database.ExecuteSqlCommand(TransactionalBehavior.DoNotEnsureTransaction, string.Format(@"USE [master]
                            ALTER DATABASE {0} SET SINGLE_USER WITH ROLLBACK IMMEDIATE
                            RESTORE VERIFYONLY FROM DISK = N'{1}'", database, seaRestoreBackupFilePath));

                        // Multi-user is set again right after the check, because GetFileRestored
                        // and ExecuteSqlCommand open their own connections.
                        context.Database.ExecuteSqlCommand(
                            TransactionalBehavior.DoNotEnsureTransaction,
                            string.Format("USE [master] ALTER DATABASE {0} SET MULTI_USER", database));
                    }
                }
                catch (Exception e)
                {
                    // The user sees the invalid-backup message; the rethrow reaches the outer
                    // catch, which resets multi-user access.
                    messageBuilder.AppendLine(CommonStrings.InvalidBackupFile);
                    restoreLogger.Error(e,
                        string.Format("RESTORE VERIFYONLY FROM DISK = N'{0}' failed", seaRestoreBackupFilePath));

                    throw;
                }

                // These stay empty if the backup lists no file of that kind.
                var dataFileName = string.Empty;
                var logFileName = string.Empty;

                // GetFileRestored returns true or throws, so this block runs whenever the file
                // names were read without an error.
                if (GetFileRestored(connectionString, database, seaRestoreBackupFilePath, ref dataFileName,
                        ref logFileName, messageBuilder, restoreLogger))
                {
                    var restoreFilesCommand = this.PrepareCommand("RestoreBackupFiles.sql", database,
                        seaRestoreBackupFilePath, messageBuilder, restoreLogger);

                    if (restoreFilesCommand == null)
                    {
                        // A missing script ends the restore without error and leaves the database
                        // unchanged; the resource message is already in messageBuilder.
                        return null;
                    }

                    // The logical names read from the backup fill the script's %OldData% and
                    // %OldLog% placeholders.
                    restoreFilesCommand = restoreFilesCommand.Replace("%OldData%", dataFileName);
                    restoreFilesCommand = restoreFilesCommand.Replace("%OldLog%", logFileName);

                    ExecuteSqlCommand(connectionString, restoreFilesCommand, messageBuilder, restoreLogger);

                    // Database is still in single user mode, restore multiuser access
                    ExecuteSqlCommand(connectionString, string.Format("USE [master] ALTER DATABASE {0} SET MULTI_USER",
                        database), messageBuilder, restoreLogger);
                }

                List<int> lockingplanIds;
                using (var context = new SoltaTra("GarveDexAccess"))
                {
                    // Ids are taken from the freshly restored data before migrations run.
                    lockingplanIds = context.Lockingplans.Select(x => x.Id).ToList();
                }

                var fullTextSearchActivated = FullTextIndexGenerator.CheckFullTextSearchComponents(connectionString);

                if (fullTextSearchActivated)
                {
                    //Disconnect current indexes
                    FullTextIndexGenerator.DropIndexes(connectionString);

                    //Recreate empty catalogs
                    FullTextIndexGenerator.CreateCatalog(connectionString);
                }

                //Update database to current version
                UpgradeDatabaseToLatestVersion();

                // The same flag is reused so indexes are rebuilt only where they were dropped
                // above.
                if (fullTextSearchActivated)
                {
                    //Reactivate indexes
                    FullTextIndexGenerator.CreateIndexes(connectionString);
                }

                return lockingplanIds;
            }
            catch
            {
                // A new context supplies the database name, because the local variable may not be
                // assigned yet; if this command fails, its exception replaces the original one.
                using (var context = new SoltaTra("GarveDexAccess"))
                {
                    context.Database.ExecuteSqlCommand(TransactionalBehavior.DoNotEnsureTransaction, string.Format("USE [master] ALTER DATABASE {0} SET MULTI_USER", context.Database.Connection.Database));
                }

                throw;
            }
        }

        /// <summary>
        /// Applies all pending Entity Framework migrations to the GarveDexAccess connection.
        /// </summary>
        private void UpgradeDatabaseToLatestVersion()
        {
            // TargetDatabase points the migrations at the GarveDexAccess connection by name.
            var configuration = new Configuration();
            configuration.TargetDatabase = new DbConnectionInfo("GarveDexAccess");
            var migrator = new DbMigrator(configuration);
            // Update with no target migration applies every pending migration.
            migrator.Update();
        }

        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Inserted SQL contains database and table name from connection string.")]
        private bool GetFileRestored(string connectionString, string database, string seaRestoreBackupFilePath, ref string dataFile, ref string logFile, IMessageBuilder messageBuilder, IRestoreLogger restoreLogger)
        {
            // Reads the backup's file list through GetFileNamesFromBackupFile.sql: column 0 is the
            // logical name and column 2 is the file type.
            using (var connection = new SqlConnection(connectionString))
            {
                using (
                    var command =
                        connection.CreateCommand())
                {
                    command.CommandText = this.PrepareCommand("GetFileNamesFromBackupFile.sql", database,
                        seaRestoreBackupFilePath, messageBuilder, restoreLogger);
                    try
                    {
                        connection.Open();

                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // A row typed "D" sets dataFile and any other type sets logFile;
                                // if several rows share a type, the last one wins.
                                if (reader.GetString(2) == "D")
                                {
                                    dataFile = reader.GetString(0);
                                }
                                else
                                {
                                    logFile = reader.GetString(0);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // The error is reported and rethrown, so the method never returns false.
                        messageBuilder.AppendLine(CommonStrings.InvalidBackupFile);
                        restoreLogger.Error(e,
                            string.Format("RESTORE.SQL FROM DISK = N'{0}' TO DB {1} failed", seaRestoreBackupFilePath,
                                database));

                        throw;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns null when the script is missing; otherwise string.Replace fills every occurrence
        /// of each placeholder.
        /// </summary>
        private string PrepareCommand(string name, string databaseName, string seaRestoreBackupFilePath, IMessageBuilder messageBuilder, IRestoreLogger restoreLogger)
        {
            string command = LoadSqlFromAssembly(name, messageBuilder, restoreLogger);
            if (command == null)
            {
                return null;
            }

            command = command.Replace("%Database%", databaseName);
            command = command.Replace("%DatabasePath%", DataBasePath + "\\");
            command = command.Replace("%BackUpPath%", seaRestoreBackupFilePath);
            return command;
        }

        private string LoadSqlFromAssembly(string name, IMessageBuilder messageBuilder, IRestoreLogger restoreLogger)
        {
            // The resource name is the SQLScripts namespace prefix plus the script file name, for
            // example "...SQLScripts.RestoreBackupFiles.sql".
            Stream stream = GetType().Assembly
                .GetManifestResourceStream("ObroRio.EasyAccess.ImportExport.Services.SQLScripts." + name);
            if (stream == null)
            {
                messageBuilder.AppendLine(CommonStrings.ResourceNotFound);
                restoreLogger.Error(string.Format("Embedded Resource {0} not found!",name ));
                return null;
            }

            var reader = new StreamReader(stream);
            string content = reader.ReadToEnd();
            // Closing the reader also closes the resource stream.
            reader.Close();

            return content;
        }

        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Inserted SQL contains database and table name from connection string.")]
        private void ExecuteSqlCommand(string connectionString, string command, IMessageBuilder messageBuilder, IRestoreLogger restoreLogger)
        {
            // A separate connection is opened for each command, so no session state is carried
            // from one call to the next.
            using (var connection = new SqlConnection(connectionString))
            {
                using (
                    var cmdDb =
                        connection.CreateCommand())
                {
                    cmdDb.CommandText = command;
                    try
                    {
                        connection.Open();
                        cmdDb.ExecuteNonQuery();
                    }
                    catch (Exception e)
                    {
                        // The command text and exception go to the log and the message goes to
                        // messageBuilder before the rethrow.
                        messageBuilder.AppendLine(CommonStrings.ResourceNotFound);
                        restoreLogger.Error(string.Format("Exception while restore command! {0} ... Exception: {1}", command, e));
                        throw;
                    }
                }
            }
        }

        #endregion
    }
}
