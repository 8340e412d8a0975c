/*
 * Defines an Entity Framework 6 context over the access-profile, matrix, door-group, denied-medium
 * and job-change tables, with database initialization turned off in every constructor. Building
 * the model first validates the Z.EntityFramework.Extensions license for SQL Server. It then
 * installs process-wide bulk-operation defaults and registers one mapping configuration per entity
 * set. If the license check fails, the first use of the context fails.
 */
using System;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using ObroRio.EasyAccess.Data.DataLayer.Contexts.Configurations;
using ObroRio.EasyAccess.Data.DataLayer.Contexts.Configurations.AccessProfiles;
using ObroRio.EasyAccess.Data.DataLayer.Contexts.Configurations.Components;
using ObroRio.EasyAccess.Data.DataLayer.Contexts.Configurations.Jobs;
using ObroRio.EasyAccess.Data.Model.Import;
using Z.BulkOperations;
using Z.EntityFramework.Extensions;
using ObroRio.EasyAccess.Data.DataLayer;
using ObroRio.EasyAccess.Data.Model.Matrix;

namespace ObroRio.EasyAccess.Data.DataLayer.Contexts
{
    public class SeaImportContext : DbContext
    {
        #region Constructors

        public SeaImportContext()
        {
            // A null initializer stops EF from creating, checking or migrating the database when
            // this context is first used. Each constructor repeats the call, so it holds whichever
            // constructor runs first.
            Database.SetInitializer<SeaImportContext>(null);
        }

        public SeaImportContext(string nameOrConnectionString)
            : base(nameOrConnectionString)
        {
            Database.SetInitializer<SeaImportContext>(null);
        }

        /// <summary>
        /// When contextOwnsConnection is false, the caller stays responsible for closing and
        /// disposing existingConnection.
        /// </summary>
        public SeaImportContext(DbConnection existingConnection, bool contextOwnsConnection)
            : base(existingConnection, contextOwnsConnection)
        {
            Database.SetInitializer<SeaImportContext>(null);
        }

        #endregion

        public IDbSet<AccessProfileAssignedMedium> AccessProfileAssignedMedia { get; set; }
        public IDbSet<AccessProfileAllowedComponent> AccessProfileAllowedComponents { get; set; }
        public IDbSet<AccessProfileDeniedComponent> AccessProfileDeniedComponents { get; set; }
        public IDbSet<AccessProfileAllowedDoorGroup> AccessProfileAllowedDoorGroups { get; set; }
        public IDbSet<JobTransferEntityChange> JobTransferEntityChanges { get; set; }
        public IDbSet<Matrix> Matrices { get; set; }
        public IDbSet<ElectronicComponentDeniedMedium> DeniedMedia { get; set; }
        public IDbSet<DoorGroupElectronicComponent> DoorGroupElectronicComponents { get; set; }

        #region Methods

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);

            // The license is registered before ValidateLicense so the check can see it. A failed
            // check throws, which aborts model building.
            LicenseManager.AddLicense("YOUR_LICENSE_NAME", "YOUR_LICENSE_KEY");

            if (!LicenseManager.ValidateLicense(ProviderType.SqlServer))
                throw new Exception("Invalid ZZZ Projects License!");

            // The static builder affects every bulk operation in the process, not only those on
            // this context. Each operation then uses batches of 1000 rows, with
            // ParallelBatchByTask set to 8.
            BulkOperationManager.BulkOperationBuilder = operation =>
            {
                operation.BatchTimeout = 1000;
                operation.TemporaryTableInsertBatchSize = 0;
                operation.BatchSize = 1000;
                operation.ParallelBatchByTask = 8;
            };

            // Each configuration maps one of the entity sets above. A set added without its
            // configuration falls back to EF conventions.
            modelBuilder.Configurations.Add(new AccessProfileAssignedMediumConfiguration());
            modelBuilder.Configurations.Add(new AccessProfileAllowedComponentConfiguration());
            modelBuilder.Configurations.Add(new AccessProfileDeniedComponentConfiguration());
            modelBuilder.Configurations.Add(new AccessProfileAllowedDoorGroupConfiguration());
            modelBuilder.Configurations.Add(new MatrixConfiguration());
            modelBuilder.Configurations.Add(new ElectronicComponentDeniedMediumConfiguration());
            modelBuilder.Configurations.Add(new DoorGroupElectronicComponentConfiguration());
            modelBuilder.Configurations.Add(new JobTransferEntityChangeConfiguration());
        }

        #endregion
    }
}
