/*
 * Combines the base unit of work with bulk insertion for each imported entity type, covering
 * access profiles and their assignment links, components, media, matrices, time profiles, people
 * and transactions. Callers choose the target overload by the element type of the sequence they
 * pass. Besides inserts, the interface offers direct entity state control, deletion of a locking
 * plan's matrix, media upgrade per locking plan, bulk deletion and a bulk save.
 */
using System.Data.Entity;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Import;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Matrix;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.People;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Data.Model.Transactions;

namespace ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports
{
    public interface IImportUnitOfWork : IUnitOfWork, 
        IBulkInsert<AccessProfileAssignedMedium>,
        IBulkInsert<AccessProfileAllowedComponent>,
        IBulkInsert<AccessProfileDeniedComponent>,
        IBulkInsert<AccessProfileAllowedDoorGroup>,
        IBulkInsert<ElectronicComponentDeniedMedium>,
        IBulkInsert<DoorGroupElectronicComponent>,
        IBulkInsert<AccessProfile>,
        IBulkInsert<ElectronicComponent>,
        IBulkInsert<EntityChange>,
        IBulkInsert<JobTransferEntityChange>,
        IBulkInsert<Matrix>,
        IBulkInsert<MechanicalMedium>,
        IBulkInsert<StandardUseElectronicMedium>,
        IBulkInsert<MechanicalComponent>,
        IBulkInsert<Designation>,
        IBulkInsert<VntDevice>,
        IBulkInsert<ComponentStatus>,
        IBulkInsert<Calendar>,
        IBulkInsert<ConceptPosition>,
        IBulkInsert<MediumTimeProfile>,
        IBulkInsert<ComponentTimeProfile>,
        IBulkInsert<EntryPoint>,
        IBulkInsert<Person>,
        IBulkInsert<ElectronicMediumBase>,
        IBulkInsert<Transaction>
    {
        /// <summary>
        /// This parameterless SaveChanges sits beside the inherited one that takes a locking plan
        /// id.
        /// </summary>
        int SaveChanges();
        /// <summary>
        /// Takes Entity Framework's EntityState, so a caller can mark an entity as added, modified,
        /// deleted or unchanged.
        /// </summary>
        void SetEntityState(object entity, EntityState state);
        void DeleteMatrix(int lockingPlanId);
        void UpgradeMediaToFocusPlus(int lockingPlanId);
        /// <summary>
        /// Limited to reference types that implement IEntity with an int key.
        /// </summary>
        void BulkDelete<T>(System.Collections.Generic.IEnumerable<T> entities) where T : class, Model.IEntity<int>;
        void BulkSaveChanges();

    }
}
