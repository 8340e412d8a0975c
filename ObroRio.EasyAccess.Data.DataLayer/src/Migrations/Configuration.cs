namespace ObroRio.EasyAccess.Data.DataLayer.Migrations
{
    #region Usings

    using System;
    using System.Data.Common;
    using System.Data.Entity;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.History;

    using ObroRio.EasyAccess.Data.DataLayer.Contexts;

    #endregion

    /// <summary>
    /// The Configuration class.
    /// </summary>
    public sealed class Configuration : DbMigrationsConfiguration<SoltaTra>
    {
        #region Constants

        private const bool CreateNewVersionMigration = false;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Configuration" /> class.
        /// </summary>
        public Configuration()
        {
            // Schema changes must come from explicit migrations; model drift is not applied
            // automatically.
            this.AutomaticMigrationsEnabled = false;
            // The history table is keyed by this string, so changing it makes existing databases
            // look unmigrated.
            this.ContextKey = "Sea.Data.DataLayer.Migrations.Configuration";

            //// during debug: to allow adding of new template migration
            if (AppDomain.CurrentDomain.FriendlyName.StartsWith("MigrationsToolingFacade", StringComparison.OrdinalIgnoreCase))
            {
                // Only under the migrations tooling is the history read from the compiled
                // migrations, so a new migration can be scaffolded against the model before the
                // last one.
                this.SetHistoryContextFactory(
                    "System.Data.SqlClient",
                    (DbConnection connection, string schema) => new LocalHistoryContext(connection, schema, this.ContextKey, !CreateNewVersionMigration));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The seed.
        /// </summary>
        /// <param name="context">
        /// The context. SoltaTra
        /// </param>
        protected override void Seed(SoltaTra context)
        {
            // Static values are inserted before data migration so that migrated rows can refer to
            // them.
            StaticDataInitializer.InsertStaticValues(context);

            DataMigration.Migrate(context);
        }

        #endregion
    }
}
