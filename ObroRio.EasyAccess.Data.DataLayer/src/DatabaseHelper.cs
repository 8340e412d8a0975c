namespace ObroRio.EasyAccess.Data.DataLayer
{
    using System.Data.Entity;

    using ObroRio.EasyAccess.Data.DataLayer.Contexts;
    using ObroRio.EasyAccess.Data.DataLayer.Initializers;

    using Utility.Logging;

    /// <summary>
    ///   Wrapper class for static database methods
    /// </summary>
    public static class DatabaseHelper
    {
        /// <summary>
        /// Shared connection name passed to the context.
        /// </summary>
        public const string SharedConnectionStringName = "GarveDexAccess";

        
        public static void Initialize(ILogger logger)
        {
            // Set look ups tables initializer (database initializer)
            Database.SetInitializer(new SoltaTraDbInitializer());

            //Initializing SoltaTra Database (it contains all IxdaNix Data Base Tables)            
            using (var context = new SoltaTra(SharedConnectionStringName))
            {
                // Forces the initializer registered above to run now, so the database is prepared
                // at startup instead of on first query; false skips re-running it if already done
                // for this context.
                context.Database.Initialize(false);
            }
        }
    }
}
