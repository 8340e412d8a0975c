/*
 * Reads a FocusProLostMediumRequest and attaches a stub of each component that carries an
 * AddDeniedMedia change, then hands it to the applier taken from the FocusPro factory. It bulk
 * inserts the change records that the change generator builds for every modified entity, then runs
 * the Standard handler's static steps on the lost medium before one SaveChanges. Change detection
 * and validation are off for the whole unit of work, so entity states are set by hand. Any
 * exception is returned as a fail response instead of being thrown.
 */
using System;
using System.Data.Entity;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.WriteStore.Appliers.Components;
using ObroRio.EasyAccess.Data.WriteStore.Components.Standard;
using ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Components;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Components;

namespace ObroRio.EasyAccess.Data.WriteStore.Components.FocusPro
{
    /// <summary>
    /// Adds a lost medium to the denied media of the components in the request and records those
    /// changes, then clears and marks the medium the way the Standard handler does, all in one unit
    /// of work saved at the end.
    /// </summary>
    public class FocusProLostMediumHandler : ICommandHandler
    {
        private readonly IUnitOfWorkFactory unitOfWorkFactory;
        private readonly IElectronicComponentEntityChangeGenerator entityChangeGenerator;
        /// <summary>
        /// Only the AddDeniedMedia applier is kept from the dictionary the factory creates; the
        /// other appliers are dropped.
        /// </summary>
        private readonly IElectronicComponentModificationApplier addDeniedMediaModificationApplier;

        public FocusProLostMediumHandler(
            IUnitOfWorkFactory unitOfWorkFactory,
            IElectronicComponentEntityChangeGenerator entityChangeGenerator,
            IFocusProModificationApplierFactory applierFactory)
        {
            this.unitOfWorkFactory = unitOfWorkFactory;
            this.entityChangeGenerator = entityChangeGenerator;
            // The dictionary indexer throws KeyNotFoundException when the factory has no
            // AddDeniedMedia entry, so such a factory makes the constructor fail.
            addDeniedMediaModificationApplier = applierFactory.CreateApplier()[ElectronicComponentModificationType.AddDeniedMedia];
        }

        public IResponse Handle(IRequest request)
        {
            try
            {
                // A request of another type throws InvalidCastException here, and the catch turns
                // it into a fail response.
                var massEditRequest = (FocusProLostMediumRequest)request;

                using (var uow = unitOfWorkFactory.CreateElectronicComponentMassEditUnitOfWork())
                {
                    // With detection off, edits made by the applier and the Standard steps reach
                    // the save only through the entry states set by hand below.
                    uow.Context.Configuration.AutoDetectChangesEnabled = false;
                    uow.Context.Configuration.ValidateOnSaveEnabled = false;

                    // Taken once, so every change record of this request carries the same
                    // execution time.
                    DateTime executionTime = DateTime.Now;

                    foreach (var modifiedEntity in massEditRequest.ModifiedEntities)
                    {
                        // Only the first AddDeniedMedia change of each entity is applied; other
                        // change types in the package are not applied in this loop.
                        var addChange = modifiedEntity.Changes.OfType<ElectronicComponentModification>()
                            .FirstOrDefault(m => m.ModificationType == ElectronicComponentModificationType.AddDeniedMedia);

                        if (addChange != null)
                        {
                            // A stub holding only Id and the request's Timestamp is attached as
                            // Unchanged instead of loading the component from the database.
                            var entry = uow.Context.Entry(new ElectronicComponent { Id = modifiedEntity.EntityId, Timestamp = modifiedEntity.Timestamp.ToByteArray() });
                            entry.State = EntityState.Unchanged;
                            addDeniedMediaModificationApplier.ApplyModification(uow, entry, addChange);
                        }
                    }

                    // Records are generated for every entity in the request, including those
                    // without an AddDeniedMedia change, and each entity gets a new
                    // ElectronicComponentChangeGroupIdCache; ToArray runs all generation before
                    // the single bulk insert.
                    uow.BulkInsert(massEditRequest.ModifiedEntities
                        .SelectMany(modifiedEntity => entityChangeGenerator.GenerateChanges(
                            uow,
                            modifiedEntity,
                            new ElectronicComponentChangeGroupIdCache(),
                            massEditRequest.LockingplanId,
                            massEditRequest.Username,
                            executionTime))
                        .ToArray());

                    var lostMedium = uow.Context.ElectronicMedia.FirstOrDefault(m => m.Id == massEditRequest.LostMediumId);
                    var lostMediumEntry = uow.Context.Entry(lostMedium);

                    // Same order as the Standard handler: the status is set last.
                    StandardLostMediumHandler.ClearMediumOptions(lostMedium);
                    StandardLostMediumHandler.ResetOccupiedBlocks(lostMedium, uow);
                    StandardLostMediumHandler.DeleteJobs(lostMedium, uow);
                    StandardLostMediumHandler.UpdateMediumStatus(lostMedium);

                    // Because change detection is off, marking the entry Modified is what makes
                    // the edits to the medium part of the save.
                    lostMediumEntry.State = EntityState.Modified;

                    // The applier edits and the medium edits are saved together in this one call.
                    uow.SaveChanges(massEditRequest.LockingplanId);
                }
            }
            catch (Exception e)
            {
                return new CommandFailResponse(request.RequestId, e);
            }

            return new CommandSuccessResponse(request.RequestId);
        }
    }
}
