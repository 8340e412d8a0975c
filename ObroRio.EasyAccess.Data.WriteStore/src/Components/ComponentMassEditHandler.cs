/*
 * Applies a batch of electronic-component modifications inside one mass-edit unit of work and
 * records a change entry for each affected entity. Handle disables change auto-detection and save
 * validation on the context. It then runs the group appliers, which make one call per modification
 * type across all entities that carry it, followed by the per-entity appliers, which work on stub
 * components attached by id and timestamp. After that it generates change records for every
 * modified entity, bulk-inserts them and saves with the locking plan id. Any exception from these
 * steps becomes a fail response carrying the request id.
 */
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Components;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.WriteStore.Appliers.Components;
using ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Components;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Components;
using System;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using System.Linq;

namespace ObroRio.EasyAccess.Data.WriteStore.Components
{
    using Common;

    /// <summary>
    /// Command handler for ComponentMassEditRequest; the cast in Handle makes any other request
    /// type end in a fail response.
    /// </summary>
    public class ComponentMassEditHandler : ICommandHandler
    {
        private readonly IUnitOfWorkFactory unitOfWorkFactory;
        private readonly IElectronicComponentEntityChangeGenerator entityChangeGenerator;

        /// <summary>
        /// Appliers keyed by modification type, filled once from the factory in the constructor and
        /// only read afterwards; a type that is a key in both maps is applied by both paths.
        /// </summary>
        private readonly IDictionary<ElectronicComponentModificationType, IElectronicComponentModificationApplier> singleModificationAppliers;
        private readonly IDictionary<ElectronicComponentModificationType, IElectronicComponentGroupModificationApplier> groupModificationAppliers;

        public ComponentMassEditHandler(
            IUnitOfWorkFactory unitOfWorkFactory,
            IElectronicComponentEntityChangeGenerator entityChangeGenerator,
            IModificationApplierFactory applierFactory)
        {
            this.unitOfWorkFactory = unitOfWorkFactory;
            this.entityChangeGenerator = entityChangeGenerator;
            this.singleModificationAppliers = applierFactory.CreateApplier();
            this.groupModificationAppliers = applierFactory.CreateGroupApplier();

        }


        public IResponse Handle(IRequest request)
        {
            try
            {
                var massEditRequest = (ComponentMassEditRequest)request;

                using (IElectronicComponentsMassEditUnitOfWork uow = this.unitOfWorkFactory.CreateElectronicComponentMassEditUnitOfWork())
                {
                    // With auto-detect off, the context sees only the changes the appliers mark
                    // explicitly; with validation off, the stub components attached with just Id
                    // and Timestamp are not validated on save.
                    uow.Context.Configuration.AutoDetectChangesEnabled = false;
                    uow.Context.Configuration.ValidateOnSaveEnabled = false;

                    // Captured once so every change record generated for this batch carries the
                    // same execution time.
                    DateTime executionTime = DateTime.Now;

                    // Group appliers run before single-entity appliers on the same unit of work;
                    // ModifiedEntities is enumerated separately here, on the next line and in the
                    // SelectMany below, so a lazy sequence is evaluated each time.
                    this.ApplyGroupModifications(uow, massEditRequest.ModifiedEntities.ToArray());
                    this.ApplySingleEntityModifications(uow, massEditRequest.ModifiedEntities.ToArray());

                    // Each modified entity gets its own new ElectronicComponentChangeGroupIdCache,
                    // so no cache is shared between entities; the inner ToArray forces generation
                    // per entity before flattening.
                    var changes = massEditRequest.ModifiedEntities.SelectMany(modifiedEntity => this.entityChangeGenerator.GenerateChanges(
                        uow,
                        modifiedEntity,
                        new ElectronicComponentChangeGroupIdCache(),
                        massEditRequest.LockingplanId,
                        massEditRequest.Username,
                        executionTime).ToArray()).ToArray();
                    // Change records are bulk-inserted before SaveChanges, which receives the
                    // locking plan id.
                    uow.BulkInsert(changes);

                    uow.SaveChanges(massEditRequest.LockingplanId);
                }
            }
            catch (Exception ex)
            {
                // The using block has already disposed the unit of work when this runs, so a
                // failure at any step leaves nothing saved through SaveChanges.
                return new CommandFailResponse(request.RequestId, ex);
            }

            return new CommandSuccessResponse(request.RequestId);
        }

        /// <summary>
        /// For each type with a group applier, collects the ids of all packages containing that
        /// type and makes one ApplyModification call with them.
        /// </summary>
        private void ApplyGroupModifications(IElectronicComponentsMassEditUnitOfWork unitOfWork, IEntityModificationsPackage[] modificationsPackages)
        {
            var modifications = modificationsPackages.SelectMany(p => p.Changes.OfType<ElectronicComponentModification>()).ToArray();

            //group modifications
            foreach (ElectronicComponentModificationType electronicComponentModificationType in this.groupModificationAppliers.Keys)
            {
                var entityUpdatePackages = modificationsPackages.Where(p => p.Changes.OfType<ElectronicComponentModification>().Any(c => c.ModificationType == electronicComponentModificationType))
                    .Select(p => new { p.EntityId, p.Timestamp })
                    .ToArray();

                // Types that no package carries are skipped, which also guarantees that First
                // below finds a match.
                if (!entityUpdatePackages.Any())
                {
                    continue;
                }

                var modificationApplier = this.groupModificationAppliers[electronicComponentModificationType];
                // Only the first modification of this type across all packages is passed; if
                // packages A and B both carry a Calendar change, the applier gets A's modification
                // with the ids [A, B].
                var modification = modifications.First(m => m.ModificationType == electronicComponentModificationType);

                modificationApplier.ApplyModification(unitOfWork, modification, entityUpdatePackages.Select(e => e.EntityId).ToArray());
            }
        }

        /// <summary>
        /// For each package holding at least one single-applier type, attaches a stub component and
        /// runs that package's matching modifications against it in the order the package lists
        /// them.
        /// </summary>
        private void ApplySingleEntityModifications(IElectronicComponentsMassEditUnitOfWork unitOfWork, IEntityModificationsPackage[] modificationsPackages)
        {
            // Keys copied once so the package filter and the per-package filter use the same type
            // set.
            var singleModifications = this.singleModificationAppliers.Keys.ToArray();

            foreach (IEntityModificationsPackage modificationsPackage in modificationsPackages.Where(p => p.Changes.OfType<ElectronicComponentModification>()
                .Any(c => singleModifications.Contains(c.ModificationType))).ToArray())
            {
                ElectronicComponentModification[] modifications = modificationsPackage
                    .Changes
                    .OfType<ElectronicComponentModification>()
                    .Where(c => singleModifications.Contains(c.ModificationType)).ToArray();

                var electronicComponent = new ElectronicComponent { Id = modificationsPackage.EntityId, Timestamp = modificationsPackage.Timestamp.ToByteArray() };
                DbEntityEntry<ElectronicComponent> entity = unitOfWork.Context.Entry(electronicComponent);
                // Marking the stub Unchanged attaches it without an insert, leaving each applier
                // to mark only the properties it changes.
                entity.State = System.Data.Entity.EntityState.Unchanged;

                foreach (var modification in modifications)
                {
                    this.singleModificationAppliers[modification.ModificationType].ApplyModification(unitOfWork, entity, modification);
                }
            }
        }

    }
}
