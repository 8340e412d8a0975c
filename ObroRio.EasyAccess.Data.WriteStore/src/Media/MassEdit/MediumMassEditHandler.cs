namespace ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity.Infrastructure;
    using System.Linq;

    using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
    using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Media;
    using ObroRio.EasyAccess.Data.Model.Media;
    using ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Media;
    using ObroRio.EasyAccess.Data.WriteStore.Media.Appliers;
    using ObroRio.EasyAccess.Data.WriteStore.Media.Common;
    using ObroRio.EasyAccess.Data.WriteStore.Media.Mappers;
    using ObroRio.EasyAccess.Data.WriteStore.Modifications;
    using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;

    /// <summary>
    /// Base class for standard and focus media mass edit command handlers.
    /// </summary>
    public abstract class MediumMassEditHandler : ICommandHandler
    {
        #region Fields
        /// <summary>
        /// The unit of work factory.
        /// </summary>
        private readonly IUnitOfWorkFactory unitOfWorkFactory;

        /// <summary>
        /// The medium entity change generator.
        /// </summary>
        private readonly IMediumEntityChangeGenerator entityChangeGenerator;

        /// <summary>
        /// The medium modification change mapper.
        /// </summary>
        private readonly IMediumModificationToChangeTypeMapper modificationMapper;

        /// <summary>
        /// The concrete single entity modification singleModificationAppliers.
        /// </summary>
        private readonly IDictionary<MediumModificationType, IMediumModificationApplier> singleModificationAppliers;

        /// <summary>
        /// The concrete group modification applier.
        /// </summary>
        private readonly IDictionary<MediumModificationType, IMediumGroupModificationApplier> groupModificationAppliers;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MediumMassEditHandler"/> class.
        /// </summary>
        /// <param name="unitOfWorkFactory">
        /// The unit of work factory.
        /// </param>
        /// <param name="entityChangeGenerator">
        /// The medium job change generator.
        /// </param>
        /// <param name="modificationMapper">
        /// The medium modification to change maper.
        /// </param>
        /// <param name="applierFactory">
        /// The concrete single entity modification appliers factory.
        /// </param>
        protected MediumMassEditHandler(
            IUnitOfWorkFactory unitOfWorkFactory, 
            IMediumEntityChangeGenerator entityChangeGenerator,
            IMediumModificationToChangeTypeMapper modificationMapper, 
            IModificationApplierFactory applierFactory)
        {
            // The dependencies are stored as given; none is checked for null here, so a missing
            // one surfaces later when Handle runs.
            this.unitOfWorkFactory = unitOfWorkFactory;
            this.entityChangeGenerator = entityChangeGenerator;
            this.modificationMapper = modificationMapper;
            // Both applier tables are built once per handler instance and reused for every
            // request, so an applier must not keep per-request state.
            this.singleModificationAppliers = applierFactory.CreateApplier();
            this.groupModificationAppliers = applierFactory.CreateGroupApplier();
        }

        #region Public methods
        /// <summary>
        /// Handles the specified mass edit request.
        /// </summary>
        /// <param name="request">
        /// The mass edit request.
        /// </param>
        /// <returns>
        /// The handle operation command result.
        /// </returns>
        public IResponse Handle(IRequest request)
        {
            // The cast throws InvalidCastException for any request that is not a
            // MediumMassEditRequest; that exception is thrown to the caller rather than returned
            // as a fail response.
            var r = (MediumMassEditRequest)request;
            // Failures during processing come back as a value instead of being thrown, so the
            // caller always receives a response object.
            var exception = this.ProcessChunk(r.ModifiedEntities.ToArray(), r.LockingplanId, r.Username);
            if (exception != null)
            {
                return new CommandFailResponse(r.RequestId, exception);
            }

            return new CommandSuccessResponse(request.RequestId);
        }
        #endregion

        #region Abstract methods
        /// <summary>
        /// Creates a media model with standard and focus concrete implementation. The parameters are known, decisions are made based on them.
        /// </summary>
        /// <param name="id">
        /// The identifier.
        /// </param>
        /// <param name="timestamp">
        /// The timestamp.
        /// </param>
        /// <returns>
        /// The concrete implementation of <see cref="Medium"/>.
        /// </returns>
        protected abstract Medium CreateMediumModel(int id, byte[] timestamp);
        #endregion

        #region Helpers
        /// <summary>
        /// Applies the group modifications.
        /// </summary>
        /// <param name="unitOfWork">
        /// The unit of work.
        /// </param>
        /// <param name="modificationsPackages">
        /// The modifications packages.
        /// </param>
        private void ApplyGroupModifications(IMassEditUnitOfWork unitOfWork, IEntityModificationsPackage[] modificationsPackages)
        {
            // Collects the modifications of every package so that one representative instance per
            // modification type can be passed to the group applier.
            MediumModification[] allModifications =
                modificationsPackages
                    .SelectMany(p => p.Changes.OfType<MediumModification>())
                    .ToArray();
            // Each group applier runs at most once per modification type, covering every medium
            // that carries that type in a single call.
            foreach (MediumModificationType modification in this.groupModificationAppliers.Keys)
            {
                var entities =
                    modificationsPackages
                        .Where(p => p.Changes.OfType<MediumModification>().Any(c => c.ModificationType == modification))
                        .Select(p => new { p.EntityId, p.Timestamp })
                        .ToArray();
                // Types that no package carries are skipped, so an empty request makes no group
                // applier calls.
                if (entities.Length > 0)
                {
                    IMediumGroupModificationApplier applier = this.groupModificationAppliers[modification];
                    // Only the first modification of this type is used, so every package is
                    // assumed to carry the same value for it; a differing value on a later package
                    // is ignored. For example, if three media carry EndDate, the EndDate of the
                    // first package is applied to all three ids.
                    applier.ApplyModification(unitOfWork, allModifications.First(m => m.ModificationType == modification), entities.Select(e => e.EntityId).ToArray());
                }
            }
        }

        /// <summary>
        /// Applies the changes to every medium
        /// </summary>
        /// <param name="unitOfWork">
        /// The unit of work.
        /// </param>
        /// <param name="modificationsPackages">
        /// The modifications packages.
        /// </param>
        private void ApplySingleEntityModifications(IMassEditUnitOfWork unitOfWork, IEntityModificationsPackage[] modificationsPackages)
        {
            // Snapshot of the single-entity keys, so the filters below only test membership in a
            // fixed array.
            var singleModifications = this.singleModificationAppliers.Keys.ToArray();
            // Packages without any single-entity modification are skipped, so no medium stub is
            // attached for them.
            foreach (IEntityModificationsPackage p in modificationsPackages.Where(p => p.Changes.OfType<MediumModification>().Any(c => singleModifications.Contains(c.ModificationType))).ToArray())
            {
                MediumModification[] modifications = p.Changes.OfType<MediumModification>().Where(c => singleModifications.Contains(c.ModificationType)).ToArray();
                // A stub with only id and timestamp is created instead of loading the medium; the
                // timestamp is kept on the stub so that the saved row version comes from the
                // package.
                Medium medium = this.CreateMediumModel(p.EntityId, p.Timestamp.ToByteArray());
                DbEntityEntry<Medium> mediumEntry = unitOfWork.Context.Entry(medium);
                // Marking the stub Unchanged attaches it without scheduling a full update, so only
                // properties the appliers touch are written.
                mediumEntry.State = System.Data.Entity.EntityState.Unchanged;
                foreach (MediumModification modification in modifications)
                {
                    // Every key here came from the single-applier table, so the lookup cannot
                    // miss.
                    this.singleModificationAppliers[modification.ModificationType].ApplyModification(unitOfWork, mediumEntry, modification);
                }
            }
        }

        /// <summary>
        /// Applies the changes for a set of media
        /// </summary>
        /// <param name="modifiedEntities">
        /// The modified entities.
        /// </param>
        /// <param name="lockingPlanId">
        /// The locking plan identifier.
        /// </param>
        /// <param name="userName">
        /// The user name.
        /// </param>
        /// <returns>
        /// The exception.
        /// </returns>
        private Exception ProcessChunk(IEntityModificationsPackage[] modifiedEntities, int lockingPlanId, string userName)
        {
            try
            {
                // A failure anywhere in this block, including SaveChanges, disposes the unit of
                // work before the exception is returned, so nothing from a partial run is saved by
                // this method.
                using (IMassEditUnitOfWork uow = this.unitOfWorkFactory.CreateMediumMassEditUnitOfWork())
                {
                    // With automatic change detection off, the appliers must mark their edits on
                    // the entries themselves; edits made only to plain properties would not be
                    // saved.
                    uow.Context.Configuration.AutoDetectChangesEnabled = false;
                    uow.Context.Configuration.ValidateOnSaveEnabled = false;
                    // One timestamp is taken so that all change records of this run share the same
                    // time.
                    DateTime now = DateTime.Now;
                    // Group modifications run before single-entity ones, and change records are
                    // generated only after both, so they reflect every applied edit.
                    this.ApplyGroupModifications(uow, modifiedEntities);
                    this.ApplySingleEntityModifications(uow, modifiedEntities);
                    this.entityChangeGenerator.GenerateChanges(uow, modifiedEntities, this.modificationMapper, lockingPlanId, userName, now);
                    uow.SaveChanges(lockingPlanId);
                }
            }
            catch (Exception ex)
            {
                // Any exception, not only database errors, becomes a fail response carrying it.
                return ex;
            }

            return null;
        }
        #endregion
    }
}
