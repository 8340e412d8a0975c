/*
 * Owns the single LiteDatabase instance used by the repositories and keeps it in step with the
 * application settings. The constructor reads the connection string, subscribes to settings
 * changes, registers reference mappings, opens the database and then creates indexes, which must
 * follow opening because Coll needs a live database. A changed connection string, from the
 * settings or the setter, disposes the current database and opens a new one, so collections
 * fetched earlier belong to the old instance.
 */
using LiteDB;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.Entities.Sites;
using ObroRio.OssAccess.Domain.Models;
using ObroRio.OssAccess.Localization.Strings;
using System.Data.Common;

namespace ObroRio.OssAccess.Infrastructure.LiteDb
{
    public sealed class LiteDbContext : ILiteDbContext, IDisposable
    {
        private readonly IStringLocalizer<CommonStrings> localizer;
        private readonly ILogger<LiteDbContext> logger;
        /// <summary>
        /// Subscription handle from OnChange; disposing it in Dispose stops further reopen calls.
        /// </summary>
        private readonly IDisposable configDisposable;

        private LiteDatabase db;
        private string connectionString;
        private MemoryStream dbStream;

        public LiteDbContext(IOptionsMonitor<AppSettings> settings, IStringLocalizer<CommonStrings> localizer,
            ILogger<LiteDbContext> logger)
        {
            this.localizer = localizer;
            this.logger = logger;

            connectionString = settings.CurrentValue.ConnectionString;
            configDisposable = settings.OnChange(OnConfigurationChanged);

            // OneToMany relation ship
            var mapper = BsonMapper.Global;
            // BsonMapper.Global is process-wide; Sites and Components are stored as references to
            // their own collections and are filled only when a query calls Include.
            mapper.Entity<Project>().DbRef(a => a.Sites);
            mapper.Entity<Site>().DbRef(a => a.Components);

            // Create
            InitializeDatabase();

            // Index
            Coll<Site>().EnsureIndex(a => a.ProjectId);
            Coll<Component>().EnsureIndex(a => a.SiteId);
            Coll<Component>().EnsureIndex(a => a.ProjectId);
        }

        public string ConnectionString
        {
            // Null is reported as empty, so callers never see null.
            get => connectionString ?? string.Empty;
            set
            {
                connectionString = value;
                InitializeDatabase();
            }
        }

        public ILiteCollection<T> Coll<T>()
        {
            return db.GetCollection<T>();
        }

        public ILiteStorage<T> Storage<T>()
        {
            // Every generic storage instance shares the same metadata and chunk collections,
            // whatever the id type.
            return db.GetStorage<T>("_files", "_chunks");
        }

        public void BeginTransaction()
        {
            // Transaction calls do nothing when no database is open.
            db?.BeginTrans();
        }

        public void CommitTransaction()
        {
            db?.Commit();
        }

        public void RollbackTransaction()
        {
            db?.Rollback();
        }

        public IBsonDataReader Execute(string command)
        {
            return db?.Execute(command);
        }

        #region Initialize

        public void Dispose()
        {
            db?.Dispose();
            dbStream?.Dispose();
            configDisposable?.Dispose();
        }

        private void InitializeDatabase()
        {
            try
            {
                db?.Dispose();
                dbStream?.Dispose();

                var builder = new DbConnectionStringBuilder() { ConnectionString = ConnectionString };
                // A connection string such as "inmemory=true" selects a database kept only in
                // memory and lost on dispose; any other string is handed to LiteDB unchanged.
                if (builder.ContainsKey("inmemory"))
                {
                    dbStream = new MemoryStream();
                    db = new LiteDatabase(new MemoryStream());
                    return;
                }

                db = new LiteDatabase(ConnectionString);
            }
            catch (Exception e)
            {
                // The failure is logged with a localized message and rethrown, so a bad connection
                // string at startup stops construction of the context.
                logger.LogError(e, localizer["LiteDbContextInitializationException"]);
                throw;
            }
        }

        private void OnConfigurationChanged(AppSettings appSettings)
        {
            // An unchanged string skips the reopen, keeping the current database and any open
            // transaction.
            if (appSettings.ConnectionString == ConnectionString)
            {
                return;
            }

            ConnectionString = appSettings.ConnectionString ?? string.Empty;
        }

        #endregion Initialize
    }
}
