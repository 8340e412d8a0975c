/*
 * Gathers the rows of an import in memory, type by type, and writes them as bulk inserts once the
 * base save has finished. Each BulkInsert overload only appends to a BulkDataCache, in which every
 * entity type is registered by the constructor. SaveChangesAfterContext then flushes eight types
 * through a second context, seaImportContext, and seventeen through SoltaTra, in a fixed order,
 * clearing each type's rows once they are inserted. The matrix delete and the media upgrade are
 * built as parameterized SQL commands and passed to AddSqlCommand. Entity states, bulk deletes and
 * bulk saves go straight to SoltaTra and bypass the cache.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Entity;
    using System.Data.SqlClient;
    using System.Linq;

    using Contexts;
    using Contexts.Mappings.Components;

    using EasyAccess.Data.Model.AccessProfiles;
    using EasyAccess.Data.Model.Calendars;
    using EasyAccess.Data.Model.Components;
    using EasyAccess.Data.Model.Import;
    using EasyAccess.Data.Model.Jobs;
    using EasyAccess.Data.Model.Matrix;
    using EasyAccess.Data.Model.Media;
    using EasyAccess.Data.Model.People;
    using EasyAccess.Data.Model.GarbeRia;
    using EasyAccess.Data.Model.TimeProfiles;
    using EasyAccess.Data.Model.Transactions;

    public class ImportUnitOfWork : UnitOfWork, IImportUnitOfWork, IBulkInsert<AccessProfileAssignedMedium>
        , IBulkInsert<AccessProfileAllowedComponent>
        , IBulkInsert<AccessProfileDeniedComponent>
        , IBulkInsert<AccessProfileAllowedDoorGroup>
        , IBulkInsert<ElectronicComponentDeniedMedium>
        , IBulkInsert<DoorGroupElectronicComponent>
        , IBulkInsert<AccessProfile>        
        , IBulkInsert<ElectronicComponent>
        , IBulkInsert<EntityChange>
        , IBulkInsert<JobTransferEntityChange>
        , IBulkInsert<Matrix>
        , IBulkInsert<MechanicalMedium>
        , IBulkInsert<StandardUseElectronicMedium>
        , IBulkInsert<MechanicalComponent>                
        , IBulkInsert<Designation>
        , IBulkInsert<VntDevice>
        , IBulkInsert<ComponentStatus>
        , IBulkInsert<Calendar>
        , IBulkInsert<ConceptPosition>
        , IBulkInsert<MediumTimeProfile>
        , IBulkInsert<ComponentTimeProfile>
        , IBulkInsert<EntryPoint>
        , IBulkInsert<Person>
        , IBulkInsert<ElectronicMediumBase>
        , IBulkInsert<Transaction>
    {
        /// <summary>
        /// Built from the same connection string name as the base unit of work; only
        /// BulkInsertIfAnyOnImportContext uses it.
        /// </summary>
        private readonly SeaImportContext seaImportContext;        
        /// <summary>
        /// Holds one list per registered entity type from the BulkInsert calls until
        /// SaveChangesAfterContext writes and clears it.
        /// </summary>
        private readonly BulkDataCache bulkDataCache = new BulkDataCache();

        public ImportUnitOfWork(string connectionStringName)
            : base(connectionStringName)
        {
            // A second context for the tables written by BulkInsertIfAnyOnImportContext;
            // SoltaTra handles the rest.
            seaImportContext = new SeaImportContext(connectionStringName);

            // Every type passed to a BulkInsert overload must be registered here, because AddRange
            // and GetData throw for an unregistered type. Registering a type twice throws as well,
            // since Register uses Dictionary.Add.
            bulkDataCache.Register<AccessProfileAssignedMedium>();
            bulkDataCache.Register<AccessProfileAllowedComponent>();
            bulkDataCache.Register<AccessProfileDeniedComponent>();
            bulkDataCache.Register<AccessProfileAllowedDoorGroup>();
            bulkDataCache.Register<ElectronicComponentDeniedMedium>();
            bulkDataCache.Register<DoorGroupElectronicComponent>();

            bulkDataCache.Register<Matrix>();

            bulkDataCache.Register<AccessProfile>();            
            bulkDataCache.Register<ElectronicComponent>();
            
            bulkDataCache.Register<EntityChange>();
            bulkDataCache.Register<JobTransferEntityChange>();

            bulkDataCache.Register<MechanicalMedium>();
            bulkDataCache.Register<StandardUseElectronicMedium>();            

            bulkDataCache.Register<MechanicalComponent>();
            
            bulkDataCache.Register<Designation>();
            bulkDataCache.Register<VntDevice>();

            bulkDataCache.Register<ComponentStatus>();

            bulkDataCache.Register<Calendar>();
            bulkDataCache.Register<ConceptPosition>();
            
            bulkDataCache.Register<MediumTimeProfile>();
            bulkDataCache.Register<ComponentTimeProfile>();
            bulkDataCache.Register<EntryPoint>();

            bulkDataCache.Register<Person>();

            bulkDataCache.Register<ElectronicMediumBase>();
            bulkDataCache.Register<Transaction>();
        }

        /// <summary>
        /// Sets the state of the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="state">The state.</param>
        public void SetEntityState(object entity, EntityState state)
        {
            // Only SoltaTra's entry is changed; entities held in the cache or written through
            // seaImportContext are not affected.
            SoltaTra.Entry(entity).State = state;
        }

        public void DeleteMatrix(int lockingPlanId)
        {
            // The schema and table names are formatted into the text, while the locking plan id is
            // sent as a parameter; the trailing SELECT @@ROWCOUNT returns the number of deleted
            // rows.
            var commandText = string.Format("DELETE FROM [{0}].[{1}] WHERE LockingplanId = @LockingPlanId; SELECT @@ROWCOUNT", 
                ComponentCommon.Schema, 
                MatrixMapping.MatrixTable);

            var sqlCommand = new SqlCommand(commandText);            
            sqlCommand.Parameters.Add(new SqlParameter("LockingPlanId", SqlDbType.BigInt){ Value = lockingPlanId });

            AddSqlCommand(sqlCommand);
        }

        public void UpgradeMediaToFocusPlus(int lockingPlanId)
        {            
            // With the arguments filled in, the text reads UPDATE [Media].[Medium] SET [MediaKind]
            // = 'ElectronicFocusPlus', [IsKilled] = 0 WHERE [LockingplanId] = @LockingPlanId AND
            // [MediaKind] = 'ElectronicStandardFocus'. {2} is used twice, so only standard-focus
            // media of that plan are switched, and they are marked not killed at the same time.
            var commandText = string.Format("UPDATE [{0}].[{1}] SET [{2}] = '{3}', [{4}] = 0 WHERE [LockingplanId] = @LockingPlanId AND [{2}] = '{5}'",
                "Media",
                "Medium",
                "MediaKind",
                "ElectronicFocusPlus",
                "IsKilled",
                "ElectronicStandardFocus");

            var sqlCommand = new SqlCommand(commandText);
            sqlCommand.Parameters.Add(new SqlParameter("LockingPlanId", SqlDbType.BigInt) { Value = lockingPlanId });

            AddSqlCommand(sqlCommand);
        }

        public void BulkDelete<T>(IEnumerable<T> entities) where T : class, Model.IEntity<int>
        {
            // Goes straight to DbContextExtensions on SoltaTra rather than through bulkDataCache,
            // so it does not wait for SaveChangesAfterContext.
            DbContextExtensions.BulkDelete(SoltaTra, entities);
        }

        public void BulkSaveChanges()
        {
            DbContextExtensions.BulkSaveChanges(SoltaTra);
        }

        public int SaveChanges()
        {
            // Always requests Serializable isolation, so the base save and the bulk inserts that
            // follow it in SaveChangesAfterContext run under the same isolation setting.
            return SaveChangesInTransaction(IsolationLevel.Serializable, null);
        }

        protected override int SaveChangesAfterContext()
        {
            // The returned count comes from the base save alone; rows written by the bulk inserts
            // below are not added to it.
            var result = base.SaveChangesAfterContext();
            
            // Import
            BulkInsertIfAnyOnImportContext<AccessProfileAssignedMedium>();
            // The import-context types are inserted in this fixed order before the SoltaTra
            // types; changing the order can break inserts whose rows depend on earlier tables.
            BulkInsertIfAnyOnImportContext<AccessProfileAllowedComponent>();
            BulkInsertIfAnyOnImportContext<AccessProfileDeniedComponent>();
            BulkInsertIfAnyOnImportContext<AccessProfileAllowedDoorGroup>();
            BulkInsertIfAnyOnImportContext<Matrix>();
            BulkInsertIfAnyOnImportContext<ElectronicComponentDeniedMedium>();
            BulkInsertIfAnyOnImportContext<DoorGroupElectronicComponent>();
            // JobTransferEntityChange is overloaded next to the SoltaTra types but is flushed here
            // through seaImportContext, while EntityChange goes through SoltaTra.
            BulkInsertIfAnyOnImportContext<JobTransferEntityChange>();
            
            // Sea
            BulkInsertIfAnyOnSoltaTra<AccessProfile>();            
            // Each of the eight import-context types and the seventeen SoltaTra types is flushed
            // exactly once, which together covers all twenty-five registered types.
            BulkInsertIfAnyOnSoltaTra<ElectronicComponent>();
            BulkInsertIfAnyOnSoltaTra<EntityChange>();
            BulkInsertIfAnyOnSoltaTra<MechanicalMedium>();
            BulkInsertIfAnyOnSoltaTra<StandardUseElectronicMedium>();            
            BulkInsertIfAnyOnSoltaTra<MechanicalComponent>();
            BulkInsertIfAnyOnSoltaTra<Designation>();
            BulkInsertIfAnyOnSoltaTra<VntDevice>();
            BulkInsertIfAnyOnSoltaTra<ComponentStatus>();
            BulkInsertIfAnyOnSoltaTra<Calendar>();
            BulkInsertIfAnyOnSoltaTra<ConceptPosition>();
            BulkInsertIfAnyOnSoltaTra<MediumTimeProfile>();
            BulkInsertIfAnyOnSoltaTra<ComponentTimeProfile>();
            BulkInsertIfAnyOnSoltaTra<EntryPoint>();
            BulkInsertIfAnyOnSoltaTra<Person>();
            BulkInsertIfAnyOnSoltaTra<ElectronicMediumBase>();
            BulkInsertIfAnyOnSoltaTra<Transaction>();

            return result;
        }        

        /* IBulkInsert Implementation Start */
        public void BulkInsert(IEnumerable<AccessProfileAssignedMedium> entities)
        {
            // Every BulkInsert overload only appends to the cache for its type; no database call
            // happens until the unit of work is saved. Calling an overload twice before a save
            // accumulates both batches.
            bulkDataCache.AddRange(entities);
        }

        public void BulkInsert(IEnumerable<AccessProfileAllowedComponent> entities)
        {
            bulkDataCache.AddRange(entities);
        }

        public void BulkInsert(IEnumerable<AccessProfileDeniedComponent> entities)
        {
            bulkDataCache.AddRange(entities);
        }

        public void BulkInsert(IEnumerable<AccessProfileAllowedDoorGroup> entities)
        {
            bulkDataCache.AddRange(entities);
        }

        public void BulkInsert(IEnumerable<Matrix> entities)
        {
            bulkDataCache.AddRange(entities);                        
        }

        public void BulkInsert(IEnumerable<ElectronicComponentDeniedMedium> entities)
        {
            bulkDataCache.AddRange(entities);
        }

        public void BulkInsert(IEnumerable<DoorGroupElectronicComponent> entities)
        {
            bulkDataCache.AddRange(entities);
        }

        /* SoltaTra*/
        public void BulkInsert(IEnumerable<AccessProfile> entities)
        {
            bulkDataCache.AddRange(entities);                        
        }

        public void BulkInsert(IEnumerable<ElectronicComponent> entities)
        {
            bulkDataCache.AddRange(entities);
        }

        public void BulkInsert(IEnumerable<EntityChange> entities)
        {
            bulkDataCache.AddRange(entities);                        
        }

        public void BulkInsert(IEnumerable<JobTransferEntityChange> entities)
        {
            // Cached like the others, but written through seaImportContext, not SoltaTra, when the
            // unit of work is saved.
            bulkDataCache.AddRange(entities);
        }        

        public void BulkInsert(IEnumerable<MechanicalMedium> entities)
        {
            bulkDataCache.AddRange(entities);
        }

        public void BulkInsert(IEnumerable<StandardUseElectronicMedium> entities)
        {
            bulkDataCache.AddRange(entities);
        }        

        public void BulkInsert(IEnumerable<MechanicalComponent> entities)
        {
            bulkDataCache.AddRange(entities);                        
        }        

        public void BulkInsert(IEnumerable<Designation> entities)
        {
            bulkDataCache.AddRange(entities);
        }
    
        public void BulkInsert(IEnumerable<VntDevice> entities)
        {
            bulkDataCache.AddRange(entities);
        }        

        public void BulkInsert(IEnumerable<ComponentStatus> entities)
        {
            bulkDataCache.AddRange(entities);
        }

        public void BulkInsert(IEnumerable<Calendar> entities)
        {
            bulkDataCache.AddRange(entities);
        }

        public void BulkInsert(IEnumerable<ConceptPosition> entities)
        {
            bulkDataCache.AddRange(entities);
        }

        public void BulkInsert(IEnumerable<MediumTimeProfile> entities)
        {
            bulkDataCache.AddRange(entities);
        }

        public void BulkInsert(IEnumerable<ComponentTimeProfile> entities)
        {
            bulkDataCache.AddRange(entities);
        }

        public void BulkInsert(IEnumerable<EntryPoint> entities)
        {
            bulkDataCache.AddRange(entities);
        }

        public void BulkInsert(IEnumerable<Person> entities)
        {
            bulkDataCache.AddRange(entities);
        }

        public void BulkInsert(IEnumerable<ElectronicMediumBase> entities)
        {
            bulkDataCache.AddRange(entities);
        }

        public void BulkInsert(IEnumerable<Transaction> entities)
        {
            // Transaction is the last type flushed in SaveChangesAfterContext, after all the other
            // SoltaTra types.
            bulkDataCache.AddRange(entities);
        }

        /* IBulkInsert Implementation End */
        private void BulkInsertIfAnyOnImportContext<TEntity>() where TEntity : class
        {
            // GetData returns a copy of the cached list as an array, so the insert works on a
            // snapshot taken before Clear runs.
            var data = bulkDataCache.GetData<TEntity>();
            // Types with no rows are skipped without a call; an import that supplied only Person
            // rows makes twenty-four of the twenty-five flush calls return here.
            if (!data.Any())
            {
                return;
            }

            // The cache is cleared after inserting, so saving this unit of work again does not
            // insert the same rows again.
            seaImportContext.BulkInsert(data);
            // If the insert throws, Clear is not reached and the rows stay cached.
            bulkDataCache.Clear<TEntity>();
        }

        private void BulkInsertIfAnyOnSoltaTra<TEntity>() where TEntity : class
        {
            var data = bulkDataCache.GetData<TEntity>();
            if (!data.Any())
            {
                return;
            }

            // Same snapshot, skip-if-empty and clear-after-insert steps as the import-context
            // method, but written through SoltaTra.
            SoltaTra.BulkInsert(data);
            bulkDataCache.Clear<TEntity>();
        }
    }
}
