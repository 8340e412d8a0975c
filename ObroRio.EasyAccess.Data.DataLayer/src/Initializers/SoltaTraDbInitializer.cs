/*
 * Checks the SoltaTra context's database when Entity Framework initializes it, throwing instead of
 * creating or migrating anything. A missing database and a schema that differs from the model each
 * fail with their own localized message.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Initializers
{
    using System;
    using System.Data.Entity;

    using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow;
    using ObroRio.EasyAccess.Data.DataLayer.Contexts;

    public class SoltaTraDbInitializer : IDatabaseInitializer<SoltaTra>
    {
        /// <exception cref="InvalidOperationException">If the database does not exists.</exception>
        public void InitializeDatabase(SoltaTra context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // Existence is tested first so that a missing database reports its own message rather
            // than a model mismatch.
            if (!context.Database.Exists())
            {
                throw new InvalidOperationException(MainWindowStrings.DatabaseDoesNotExistErrorMessage);
            }

            // Passing true makes Entity Framework throw when the database holds no model metadata,
            // instead of treating it as compatible.
            if (!context.Database.CompatibleWithModel(true))
            {
                throw new InvalidOperationException(MainWindowStrings.ModelOfDatabaseIsNotCorrectErrorMessage);
            }
        }
    }
}
