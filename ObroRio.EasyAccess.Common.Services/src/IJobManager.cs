namespace ObroRio.EasyAccess.Common.Services
{
    using System;
    using System.Collections.Generic;
    using ObroRio.EasyAccess.Data.DataLayer.Facades;

    using Model = ObroRio.EasyAccess.Data.Model;
    using ReadStore = ObroRio.EasyAccess.Data.ReadStore;

    /// <summary>
    /// Registers access routines on JobTransfers, Changes and mediumModifications.
    /// </summary>
    public interface IJobManager
    {
        /// <summary>
        /// Gets the job transfer manipulator.
        /// </summary>
        IEntityManipulator<Model.Jobs.JobTransfer, int> JobTransferManipulator { get; }

        /// <summary>
        /// Gets the transfer manipulator.
        /// </summary>
        IEntityManipulator<ReadStore.Jobs.Transfer, int> TransferManipulator { get; }

        /// <summary>
        /// Gets the unfinished media jobs count.
        /// </summary>
        /// <param name="mediumId">The medium id.</param>
        Tuple<int, int> GetUnfinishedJobsCountForMedium(int mediumId);

        /// <summary>
        /// Gets the unfinished media jobs count for all media.
        /// </summary>
        IDictionary<int?, Tuple<int, int>> GetAllUnfinishedMediumJobsCounts();

        /// <summary>
        /// Gets the count of unfinished jobs for component.
        /// </summary>
        /// <param name="electronicComponentId">The electronic component id.</param>
        Tuple<int, int> GetUnfinishedJobsCountForElectronicComponent(int electronicComponentId);

        /// <summary>Gets all node changes for a Lockingplan.</summary>
        /// <param name="statusFilter">The status filter.</param>
        /// <param name="lockingPlanId">The Lockingplan id.</param>
        /// <returns>All <see cref="Model.Jobs.EntityChange"/>s that belong to the specified Lockingplan and are not yet aggregated.</returns>
        IEnumerable<Model.Jobs.EntityChange> GetEntityChanges(int[] statusFilter, int lockingPlanId);

        /// <summary>
        /// Gets all node changes for a Lockingplan.
        /// </summary>
        /// <param name="lockingPlanId">The Lockingplan id.</param>
        /// <returns>All <see cref="Model.Jobs.EntityChange"/>s that belong to the specified Lockingplan and are not yet aggregated.</returns>
        IEnumerable<Model.Jobs.EntityChange> GetEntityChangesForExport(int lockingPlanId);

        /// <summary>
        /// Gets all job transfers for the given component in an external context [for export to other systems].
        /// </summary>
        /// <param name="statusFilter">The status filter.</param>
        /// <param name="componentId">The component id.</param>
        IEnumerable<Model.Jobs.JobTransfer> GetJobTransfersForComponent(int[] statusFilter, int componentId);

        /// <summary>
        /// Gets all job transfers for a medium associated with any Lockingplan.
        /// </summary>
        /// <param name="mediumId">The medium id.</param>
        IEnumerable<Model.Jobs.JobTransfer> GetJobTransfersForMedium(int mediumId);

        /// <summary>
        /// Gets all job transfers for an UIU device associated with any Lockingplan.
        /// </summary>
        /// <param name="uiuId">The uiu id.</param>
        IEnumerable<Model.Jobs.JobTransfer> GetJobTransfersForUiu(int uiuId);

        /// <summary>
        /// Gets all job transfers.
        /// </summary>
        /// <param name="vntId">The vnt id.</param>
        IEnumerable<Model.Jobs.JobTransfer> GetJobTransfersForVnt(int vntId);

        /// <summary>
        /// Gets all job transfers for a Lockingplan.
        /// </summary>
        /// <param name="lockingPlanId">The Lockingplan id.</param>
        IEnumerable<Model.Jobs.JobTransfer> GetJobTransfersInCurrentLockingPlan(int lockingPlanId);

        /// <summary>
        /// Gets all job transfers for a Lockingplan.
        /// </summary>
        /// <param name="lockingPlanId">The Lockingplan id.</param>
        IEnumerable<Model.Jobs.JobTransfer> GetJobTransfersForExport(int lockingPlanId);

        /// <summary>
        /// Gets all job transfers with entities.
        /// </summary>
        IEnumerable<Model.Jobs.JobTransfer> GetJobTransfers(int[] statusFilter, int? lockingPlanId);

        /// <summary>
        /// Gets all job transfers for a Lockingplan.
        /// </summary>
        /// <param name="statusFilter">The status filter.</param>
        TransferWithEntryPoint GetTransfersEntrypointInCurrentLockingPlan(int[] statusFilter);

        /// <summary>
        /// Gets all transfers for a component associated with any Lockingplan.
        /// </summary>
        /// <param name="componentId">The Id of the component.</param>
        /// <remarks>The transfers belong to the known Lockingplan.</remarks>
        IEnumerable<ReadStore.Jobs.Transfer> GetTransfersForComponent(int componentId);

        /// <summary>
        /// Gets all transfers for a medium.
        /// </summary>
        /// <param name="mediumId">The Id of the medium.</param>
        /// <remarks>The transfers belong to the known Lockingplan.</remarks>
        IEnumerable<ReadStore.Jobs.Transfer> GetTransfersForMedium(int mediumId);

        /// <summary>
        /// Gets all transfers for an UIU device.
        /// </summary>
        /// <param name="uiuId">The Id of the UIU device.</param>
        /// <remarks>The transfers belong to the known Lockingplan.</remarks>
        IEnumerable<ReadStore.Jobs.Transfer> GetTransfersForUiu(int uiuId);

        /// <summary>
        /// Gets all transfers for an VNT device.
        /// </summary>
        /// <param name="vntId">The Vnt device Id.</param>
        /// <remarks>The transfers belong to the known Lockingplan.</remarks>
        IEnumerable<ReadStore.Jobs.Transfer> GetTransfersForVnt(int vntId);

        /// <summary>
        /// Gets all active media transfers.
        /// </summary>
        IEnumerable<Model.Jobs.JobTransfer> GetActiveMediumJobTransfersInCurrentLockingPlan();

        /// <summary>
        /// Gets all unfinished media transfers.
        /// </summary>
        IEnumerable<Model.Jobs.JobTransfer> GetUnfinishedMediumJobTransfersInCurrentLockingPlan();

        /// <summary>
        /// Gets the unfinished medium job transfers for a medium in current Lockingplan.
        /// </summary>
        /// <param name="mediumId">The medium id.</param>
        IEnumerable<Model.Jobs.JobTransfer> GetUnfinishedMediumJobTransfersInCurrentLockingPlan(int mediumId);

        /// <summary>
        /// Gets all
        /// all media transfers with a valid request date.
        /// </summary>
        /// <param name="mediumId">The medium id.</param>
        IEnumerable<Model.Jobs.JobTransfer> GetCompletedMediumJobTransfersInCurrentLockingPlan(int mediumId);

        /// <summary>
        /// Gets all active component transfers.
        /// </summary>
        IEnumerable<Model.Jobs.JobTransfer> GetActiveComponentJobTransfersInCurrentLockingPlan();

        /// <summary>
        /// Restores the configuration integrity of the current Lockingplan.
        /// </summary>
        /// <param name="integrityKind">Kind of integrity modification.</param>
        void RestoreConfigurationIntegrityOfLockingplan(ConfigurationIntegrityKind integrityKind);

        /// <summary>
        /// Gets the media that need a job number reset.
        /// </summary>
        IEnumerable<Model.Media.StandardUseElectronicMedium> GetJobNumberResetMedia();

        /// <summary>
        /// Determines whether confiquration integrity is valid.
        /// </summary>
        bool IsJobNumberResetAllowed();

        /// <summary>
        /// Resets job numbers for all media (that require a job number reset).
        /// </summary>
        int ResetJobNumbers();

        /// <summary>
        /// Resets job numbers for the given medium.
        /// </summary>
        /// <param name="medium">The medium to update.</param>
        void ResetJobNumber(Model.Media.StandardUseElectronicMedium medium);

        /// <summary>
        /// Deletes the <see cref="Model.Jobs.JobTransfer"/>s from the database.
        /// </summary>
        /// <param name="jobTransfers">The <see cref="Model.Jobs.JobTransfer"/>s to delete.</param>
        /// <remarks>This method also deletes all dependent object like node changes, medium changes and temporary key change data if necessary.</remarks>
        void DeleteJobTransfers(IEnumerable<Model.Jobs.JobTransfer> jobTransfers);

        /// <summary>
        /// Generates the changes.
        /// </summary>
        /// <param name="jobModifications">The job modifications.</param>
        /// <param name="setIsBusyHeaderCallback">Callback of headercontrol to update isBusy</param>
        void GenerateChanges(ICollection<IJobModification> jobModifications ,Action<int,int> setIsBusyHeaderCallback = null);

        /// <summary>
        /// Creates a new <see cref="Model.Jobs.JobTransfer"/>.
        /// </summary>
        /// <param name="referenceTransfer">The reference transfer.</param>
        /// <param name="vntDevice">The VNT device.</param>
        /// <param name="ignoreResetFlag">Allows or denies the resetting of ids.</param>
        Model.Jobs.JobTransfer CreateNewJobTransfer(Model.Jobs.JobTransfer referenceTransfer, Model.GarbeRia.VntDevice vntDevice, bool ignoreResetFlag = false);

        /// <summary>
        /// Creates a new <see cref="Model.Jobs.JobTransfer"/>.
        /// </summary>
        /// <param name="referenceTransfer">The reference transfer.</param>
        /// <param name="uiuDevice">The UIU device.</param>
        Model.Jobs.JobTransfer CreateNewJobTransfer(Model.Jobs.JobTransfer referenceTransfer, Model.GarbeRia.UiuDevice uiuDevice);

        /// <summary>
        /// Creates a new <see cref="Model.Jobs.JobTransfer"/>.
        /// </summary>
        /// <param name="referenceTransfer">The reference transfer.</param>
        /// <param name="medium">The medium.</param>
        Model.Jobs.JobTransfer CreateNewJobTransfer(Model.Jobs.JobTransfer referenceTransfer, Model.Media.MutationMedium medium);

        /// <summary>
        /// Creates a new <see cref="Model.Jobs.JobTransfer"/>.
        /// </summary>
        /// <param name="referenceTransfer">The reference transfer.</param>
        /// <param name="device">The cylinder.</param>
        Model.Jobs.JobTransfer CreateNewJobTransfer(Model.Jobs.JobTransfer referenceTransfer, Model.Devices.Device device);

        /// <summary>
        /// Creates a new <see cref="Model.Jobs.JobTransfer"/>.
        /// </summary>
        /// <param name="referenceTransfer">The reference transfer.</param>
        /// <param name="elmDevice">The ELM device.</param>
        Model.Jobs.JobTransfer CreateNewJobTransfer(Model.Jobs.JobTransfer referenceTransfer, Model.Devices.ElmDevice elmDevice);

        /// <summary>
        /// Update the JobTransfer's status property.
        /// </summary>
        /// <param name="jobTransfer">The JobTransfer to update.</param>
        /// <param name="newState">The new status value.</param>
        Model.Jobs.JobTransfer UpdateJobTransferStatus(Model.Jobs.JobTransfer jobTransfer, int newState);

        /// <summary>
        /// Update the JobTransfer's status property but does not save the updated job transfer to
        /// the database. This method should be called where we need the ORM to be updated.
        /// </summary>
        /// <param name="jobTransfer">The JobTransfer to update.</param>
        /// <param name="newState">The new status value.</param>
        Model.Jobs.JobTransfer UpdateJobTransferStatusByRef(Model.Jobs.JobTransfer jobTransfer, int newState);

        /// <summary>
        /// Removes all <see cref="Model.Jobs.EntityChange"/>s related to the specified <paramref name="changes" /> and saves the related complement sets.
        /// </summary>
        /// <param name="changes"><see cref="Model.Jobs.EntityChange"/>s which should be cancelled.</param>
        /// <param name="changesCache"><see cref="Model.Jobs.EntityChange"/>s Local cache of changes.</param>
        void CancelChanges(IList<Model.Jobs.EntityChange> changes, IList<Model.Jobs.EntityChange> changesCache);

        /// <summary>
        /// Gets all transfers for a <see cref="Model.Devices.Device"/>.
        /// </summary>
        /// <param name="deviceId">The Id of the <see cref="Model.Devices.Device"/>.</param>
        IEnumerable<ReadStore.Jobs.Transfer> GetTransfersForDevice(int deviceId);

        /// <summary>
        /// Gets all node changes for a Lockingplan which are part of specified job transfer.
        /// </summary>
        /// <param name="jobTransferId">Filters by job transfer.</param>
        /// <param name="mediumId">Filters by Media.</param>
        /// <param name="electronicComponentId"> Filters by ElectronicComponent</param>
        /// <param name="uiuId"> Filters by UIUDevice</param>
        /// <param name="vntId"> Filters by VNTDevice</param>
        /// <returns>All <see cref="Model.Jobs.EntityChange"/>s that belong to the specified job transfer.</returns>
        IEnumerable<Model.Jobs.EntityChange> GetEntityChangeItemsForJobTransfer(int jobTransferId, int? mediumId, int? electronicComponentId, int? uiuId, int? vntId);

        /// <summary>
        /// Gets all transfers for a <see cref="Model.Devices.ElmDevice"/>.
        /// </summary>
        /// <param name="elmDeviceId">The Id of the <see cref="Model.Devices.ElmDevice"/>.</param>
        IEnumerable<ReadStore.Jobs.Transfer> GetTransfersForElmDevice(int elmDeviceId);

        /// <summary>
        /// Gets all transfers for a <see cref="Model.Media.MutationMedium"/>.
        /// </summary>
        /// <param name="mediumId">The Id of the <see cref="Model.Media.MutationMedium"/>.</param>
        IEnumerable<ReadStore.Jobs.Transfer> GetTransfersForMutationMedium(int mediumId);

        /// <summary>
        /// Gets the active job transfers for a mutation medium.
        /// </summary>
        /// <param name="mediumId">The identifier.</param>
        IEnumerable<Model.Jobs.JobTransfer> GetActiveJobTransfersForMutationMedium(int mediumId);

        /// <summary>
        /// Gets the job transfer status ids and names dictionary.
        /// </summary>
        /// <param name="refresh">if true the value is always loaded from the database</param>
        IDictionary<int, string> GetJobTransferStatusIdsAndNames(bool refresh = false);

        /// <summary>
        /// Gets the job type ids and names dictionary.
        /// </summary>
        /// <param name="refresh">if true the value is always loaded from the database</param>
        IDictionary<int, string> GetJobTypeIdsAndNames(bool refresh = false);

        /// <summary>
        /// Deletes all jobs in Lockingplan.
        /// </summary>
        /// <param name="lockingplanId">The lockingplan identifier.</param>
        void DeleteAllJobsInLockingPlan(int lockingplanId);

        /// <summary>
        /// Deletes all pending JobTransfers For UIU device.
        /// </summary>
        /// <param name="deviceId">The device (device id , not the SimpleKey) Id to be deleted.</param>
        void DeleteAllPendingJobTransfersForUiuDevice(int deviceId);

        /// <summary>
        /// Deletes all pending JobTransfers For Vnt device.
        /// </summary>
        /// <param name="deviceId">The device (device id , not the SimpleKey) Id to be deleted.</param>
        void DeleteAllPendingJobTransfersForVntDevice(int deviceId);

        /// <summary>
        /// Cancel all jobs which are still active for <see cref="Model.Media.Medium"/>.
        /// </summary>
        /// <param name="mediumId">The <see cref="Model.Media.Medium"/> id.</param>
        void CancelAllExistingJobsForMedium(int mediumId);

        /// <summary>
        /// Delete all jobs which are still active for Media.
        /// </summary>
        /// <param name="mediumId">The medium id.</param>
        void DeleteAllExistingJobsOfMedium(int mediumId);

        /// <summary>
        /// Delete all jobs which are still active for electronic components.
        /// </summary>
        /// <param name="componentId">The <see cref="Model.Components.ElectronicComponent"/> id.</param>
        void DeleteAllExistingJobsOfComponent(int componentId);

        /// <summary>
        /// Gets all job transfers with entry point in current Lockingplan.
        /// </summary>
        IDictionary<Model.Jobs.JobTransfer, Model.Components.EntryPoint> GetJobTransfersWithEntrypointInCurrentLockingPlan();

        /// <summary>
        /// Bulk update device id to null
        /// </summary>
        /// <param name="statusFilter">transfer status filter.</param>
        /// <param name="deviceId">device id in the transfer.</param>
        void BulkUpdateJobTransfersDeviceIdNull(int[] statusFilter, int deviceId);
    }

    /// <summary>
    /// Describes one pending change to an entity, as passed to IJobManager.GenerateChanges. The
    /// entity is identified by ModificationEntityId and ModifiedEntityType, and the changed value
    /// by Path. IsModified tells whether NewValue differs from OriginalValue.
    /// </summary>
    public interface IJobModification
    {
        /// <summary>
        /// Path of the changed value within the modified entity. Together with ModificationEntityId
        /// and ModifiedEntityType it identifies what changed.
        /// </summary>
        string Path { get; }

        /// <summary>
        /// Id of the entity that was modified. Its meaning depends on ModifiedEntityType.
        /// </summary>
        int ModificationEntityId { get; }

        /// <summary>
        /// Gets the type of the modified entity.
        /// </summary>
        ModifiedEntityType ModifiedEntityType { get; }

        /// <summary>
        /// Value before the modification. It is read-only, so it can be compared with NewValue to
        /// work out IsModified.
        /// </summary>
        object OriginalValue { get; }

        /// <summary>
        /// Gets or sets the new value.
        /// </summary>
        object NewValue { get; set; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="IJobModification"/> is modified.
        /// </summary>
        bool IsModified { get; }
    }
}
