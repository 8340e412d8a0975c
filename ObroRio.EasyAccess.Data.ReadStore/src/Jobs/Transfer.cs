/*
 * Builds one row of a job transfer grid that stands either for stored job transfers or for pending
 * entity changes. Each Add overload throws when the other collection already has entries.
 * References to the medium, electronic component, UiuDevice and VntDevice are copied into fields.
 * Job data such as Id, job number, device and status are read through from the held transfer with
 * the highest Id. The internal constructors fill a row from the database by JobTransferType, while
 * the public constructor plus Add builds one step by step. RepresentsJobTransfer matches an
 * incoming transfer against the row, and SetEntryPoint supplies the location names shown at the
 * end.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using System.Runtime.CompilerServices;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.People;
using ObroRio.EasyAccess.Data.Model.GarbeRia;

namespace ObroRio.EasyAccess.Data.ReadStore.Jobs
{
    public class Transfer : IEntity<int>
    {
        /// <summary>
        /// Pending changes for a row with no stored transfers; Changes and CompareChanges fall back
        /// to this list only while lastJobTransfer is null.
        /// </summary>
        private readonly List<EntityChange> changes = new List<EntityChange>();
        /// <summary>
        /// Every stored transfer added to the row; FailedExecution looks at all of them, while most
        /// job properties read only lastJobTransfer.
        /// </summary>
        private readonly ICollection<JobTransfer> jobTransfers = new Collection<JobTransfer>();

        private StandardUseElectronicMedium? medium;
        private ElectronicComponent? electronicComponent;
        private EntryPoint? entryPoint;

        private UiuDevice? uiuDevice;
        private VntDevice? vntDevice;

        /// <summary>
        /// The held transfer with the highest Id, recomputed after each addition; while it is null,
        /// Id is 0, JobTransferStatusId is 1 and TransferTime is DateTime.MinValue.
        /// </summary>
        private JobTransfer? lastJobTransfer;

        public int Id
        {
            get => lastJobTransfer?.Id ?? 0;
            // Assignments are discarded, so Id always follows the latest held transfer.
            set { }
        }

        public int? MediumId => medium?.Id;

        public int? MediumCode => medium?.MediumCode;

        public int? ElectronicComponentId => electronicComponent?.Id;

        public int? CylinderCode => electronicComponent?.CylinderCode;

        public int JobTypeId
        {
            // References are checked in a fixed order and the first one set wins: a row with both
            // a medium and a UiuDevice reports JobType.Medium, and a row with no reference at all
            // falls through to JobType.VntDevice.
            get
            {
                if (medium is not null) return JobType.Medium;
                if (electronicComponent is not null) return JobType.ElectronicComponent;
                if (uiuDevice is not null) return JobType.UiuDevice;
                return JobType.VntDevice;
            }
        }

        public Transfer()
        {
        }

        /// <param name="entityChanges">
        ///     The given entity change provides the medium, electronicComponent, device and jobnumber
        ///     information. This way we can find the created job transfer based on the indicator properties
        /// </param>
        internal Transfer(IUnitOfWork uow, IEnumerable<EntityChange> entityChanges, int lockingPlanId, JobTransferType jobTransferType)
        {
            // Only the first change supplies the lookup key; an empty sequence leaves every
            // reference null, so the row reports Id 0 and JobType.VntDevice.
            EntityChange? entityChange = entityChanges.FirstOrDefault();

            if (entityChange is null)
                return;

            // Throws if the change lacks the id for jobTransferType or no pending change matches
            // it.
            SetPendingJobTransferPropertiesForJobTransferGrid(uow, entityChange, lockingPlanId, jobTransferType);
        }

        internal Transfer(IUnitOfWork uow, JobTransfer jobTransfer, JobTransferType jobTransferType)
        {
            // The passed transfer becomes the row's only held transfer, with its navigations
            // reloaded from the database.
            SetJobTransferPropertiesForJobTransferGrid(uow, jobTransfer, jobTransferType);
        }

        public void Add(JobTransfer jobTransfer)
        {
            // Adding a transfer after any pending change throws.
            if (changes.Count > 0)
                throw new ArgumentException("no job transfers allowed if changes are filled");

            jobTransfers.Add(jobTransfer);
            // Picks the highest Id among all held transfers, not necessarily the one just added:
            // adding Id 7 and then Id 5 keeps 7 as latest, and its references replace the current
            // ones.
            lastJobTransfer = jobTransfers.First(jt => jt.Id == jobTransfers.Max(jts => jts.Id));

            medium = lastJobTransfer.Medium;
            electronicComponent = lastJobTransfer.ElectronicComponent;
            uiuDevice = lastJobTransfer.UiuDevice;
            vntDevice = lastJobTransfer.VntDevice;
            User = lastJobTransfer.User;
        }

        public void Add(EntityChange pendingChange)
        {
            // Rejects a pending change once any stored transfer is held.
            if (jobTransfers.Count > 0)
                throw new ArgumentException("no job transfers allowed if changes are filled");

            changes.Add(pendingChange);

            // Every change copies its references, each overwriting the previous one.
            SetPropertiesFromEntityChange(pendingChange);
        }

        public bool RepresentsJobTransfer(JobTransfer jobTransfer)
        {
            // Matches by Id against the held transfers first; otherwise both the reference pattern
            // and the set of change Ids must agree.
            return jobTransfers.Any(jt => jt.Id == jobTransfer.Id) // in case of a change was made in EAC
                || (CompareReferences(jobTransfer)
                    && CompareChanges(jobTransfer)); // in case of a pending change / latest change we need to combare references
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private bool CompareReferences(JobTransfer jobTransfer)
        {
            // The four patterns pair a component-only row having the same component and job number
            // with a matching device or mutation medium, or a medium-only row having the same
            // medium and job number with a matching device or VntDevice. Job number, device and
            // mutation medium come from lastJobTransfer, so for a pending-only row the other job
            // number must be null and only the medium plus VntDevice pattern can succeed.
            if (MediumId is null && ElectronicComponentId is not null && ElectronicComponentId == jobTransfer.ElectronicComponentId && JobNumber == jobTransfer.JobNumber && DeviceId is not null && DeviceId == jobTransfer.DeviceId) return true;
            if (MediumId is null && ElectronicComponentId is not null && ElectronicComponentId == jobTransfer.ElectronicComponentId && JobNumber == jobTransfer.JobNumber && MutationMediumId is not null && MutationMediumId == jobTransfer.MutationMediumId) return true;
            if (ElectronicComponentId is null && MediumId is not null && MediumId == jobTransfer.MediumId && JobNumber == jobTransfer.JobNumber && DeviceId is not null && DeviceId == jobTransfer.DeviceId) return true;
            if (ElectronicComponentId is null && MediumId is not null && MediumId == jobTransfer.MediumId && JobNumber == jobTransfer.JobNumber && VntId is not null && VntId == jobTransfer.VntDeviceId) return true;
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private bool CompareChanges(JobTransfer jobTransfer)
        {
            // Compares against the latest transfer's changes when one is held, otherwise the
            // pending list. The test is equal count plus every Id found on the other side, so Ids
            // {1,1} against {1,2} give counts 2 and 2 with every 1 found, and it returns true.
            var jChanges = lastJobTransfer?.Changes ?? changes;
            return jChanges.Count == jobTransfer.Changes.Count && jChanges.All(ch => jobTransfer.Changes.Any(jch => jch.Id == ch.Id));
        }

        public void SetEntryPoint(EntryPoint entryPoint)
        {
            // Only Property, BuildingName, FloorName, TenantCompany and RoomName use the entry
            // point; until this is called they return null.
            this.entryPoint = entryPoint;
        }

        private void SetPropertiesFromEntityChange(EntityChange entityChange)
        {
            // All four references are overwritten, including with null, so a change without a
            // medium clears one set by an earlier change.
            medium = entityChange.Medium;
            electronicComponent = entityChange.ElectronicComponent;
            uiuDevice = entityChange.UiuDevice;
            vntDevice = entityChange.VntDevice;
        }

        private void SetPendingJobTransferPropertiesForJobTransferGrid(IUnitOfWork uow, EntityChange entityChange, int lockingPlanId, JobTransferType jobTransferType)
        {
            // Receives the first pending EntityChange found for the key.
            EntityChange? jobTransfer = null;

            switch (jobTransferType)
            {
                // Each case requires the id matching jobTransferType on the given change and
                // throws ArgumentNullException without it. It then queries untracked changes of
                // the same locking plan with that id, narrowed by Filters.IsPendingChange, and
                // takes the first.
                case JobTransferType.Medium:
                {
                    if (entityChange.MediumId is null)
                        throw new ArgumentNullException();

                    // Person is loaded with the medium because PersonFirstName and PersonLastName
                    // read it.
                    jobTransfer = Filters.IsPendingChange(uow.Context.EntityChanges.AsNoTracking()
                                     .Include(ec => ec.Medium)
                                     .Include(ec => ec.Medium.Person)
                                     .Include(ec => ec.Medium.Article)
                                     .Where(ec => ec.LockingplanId == lockingPlanId
                                                  && ec.MediumId != null
                                                  && ec.MediumId == entityChange.MediumId)).FirstOrDefault();

                    break;
                }

                case JobTransferType.Component:
                {
                    if (entityChange.ElectronicComponentId is null)
                        throw new ArgumentNullException();

                    jobTransfer = Filters.IsPendingChange(uow.Context.EntityChanges.AsNoTracking()
                                     .Include(ec => ec.ElectronicComponent)
                                     .Where(ec => ec.LockingplanId == lockingPlanId
                                                  && ec.ElectronicComponentId != null
                                                  && ec.ElectronicComponentId == entityChange.ElectronicComponentId)).FirstOrDefault();

                    break;
                }

                case JobTransferType.Vnt:
                {
                    if (entityChange.VntDeviceId is null)
                        throw new ArgumentNullException();

                    jobTransfer = Filters.IsPendingChange(uow.Context.EntityChanges.AsNoTracking()
                                     .Include(j => j.VntDevice)
                                     .Where(ec => ec.LockingplanId == lockingPlanId
                                                  && ec.VntDeviceId != null
                                                  && ec.VntDeviceId == entityChange.VntDeviceId)).FirstOrDefault();

                    break;
                }

                case JobTransferType.Uiu:
                {
                    if (entityChange.UiuDeviceId is null)
                        throw new ArgumentNullException();

                    jobTransfer = Filters.IsPendingChange(uow.Context.EntityChanges.AsNoTracking()
                                     .Include(j => j.UiuDevice)
                                     .Where(ec => ec.LockingplanId == lockingPlanId
                                                  && ec.UiuDeviceId != null
                                                  && ec.UiuDeviceId == entityChange.UiuDeviceId)).FirstOrDefault();

                    break;
                }

                default:
                    // An unknown transfer type throws before any query runs.
                    throw new ArgumentOutOfRangeException(nameof(jobTransferType), jobTransferType, null);
            }

            // Only the references are copied; the matched change is not added to changes, so
            // Changes stays empty and lastJobTransfer stays null.
            if (jobTransfer is not null)
            {
                medium = jobTransfer.Medium;
                electronicComponent = jobTransfer.ElectronicComponent;
                uiuDevice = jobTransfer.UiuDevice;
                vntDevice = jobTransfer.VntDevice;
            }

            else
                throw new InvalidOperationException();
        }

        private void SetJobTransferPropertiesForJobTransferGrid(IUnitOfWork uow, JobTransfer jobTransfer, JobTransferType jobTransferType)
        {
            JobTransfer? job;

            // Each case checks the id matching jobTransferType on the passed transfer, then
            // reloads that transfer by Id with the navigations the type needs; First throws if no
            // row has that Id.
            switch (jobTransferType)
            {
                case JobTransferType.Medium:
                {
                    if (jobTransfer.MediumId is null)
                        throw new ArgumentNullException();

                    // The medium case looks up the transfer passed in by its Id.
                    job = uow.Context.JobTransfers.AsNoTracking().Include(jt => jt.Medium)
                             .Include(jt => jt.Medium.Person)
                             .Include(jt => jt.Medium.Article).Include(jt => jt.VntDevice)
                             .First(j => j.Id == jobTransfer.Id);

                    // Only this case sets medium; in the VntDevice and UiuDevice cases medium and
                    // electronicComponent stay null.
                    medium = job.Medium;

                    break;
                }

                case JobTransferType.Component:
                {
                    if (jobTransfer.ElectronicComponentId is null)
                        throw new ArgumentNullException();

                    job = uow.Context.JobTransfers.AsNoTracking()
                             .Include(jt => jt.ElectronicComponent)
                             .Include(jt => jt.UiuDevice).Include(jt => jt.Device)
                             .First(j => j.Id == jobTransfer.Id);

                    electronicComponent = job.ElectronicComponent;
                    uiuDevice = job.UiuDevice;
                    break;
                }

                case JobTransferType.Vnt:
                {
                    if (jobTransfer.VntDeviceId is null)
                        throw new ArgumentNullException();

                    job = uow.Context.JobTransfers.AsNoTracking().Include(jt => jt.VntDevice)
                             .First(j => j.Id == jobTransfer.Id);
                    break;
                }

                case JobTransferType.Uiu:
                {
                    if (jobTransfer.UiuDeviceId is null)
                        throw new ArgumentNullException();

                    job = uow.Context.JobTransfers.AsNoTracking().Include(jt => jt.UiuDevice)
                             .First(j => j.Id == jobTransfer.Id);

                    uiuDevice = job.UiuDevice;
                    break;
                }

                default:
                    throw new ArgumentOutOfRangeException(nameof(jobTransferType), jobTransferType, null);
            }

            if (job is not null)
            {
                // The passed transfer, not the reloaded one, is stored, so Id, JobNumber, status
                // and User come from the caller's object.
                jobTransfers.Add(jobTransfer);
                lastJobTransfer = jobTransfers.First(j => j.Id == jobTransfers.Max(jt => jt.Id));
                User = lastJobTransfer.User;
                // These overwrite any device set inside the switch with the reloaded values;
                // Device and MutationMedium go through their setters, which write onto
                // lastJobTransfer.
                uiuDevice = job.UiuDevice;
                vntDevice = job.VntDevice;
                Device = job.Device;
                MutationMedium = job.MutationMedium;
            }

            else
                throw new InvalidOperationException();
        }

        #region JobTransfer Representations

        /// <summary>
        /// Reads and writes the latest held transfer; the setter dereferences lastJobTransfer
        /// without a check, so a transfer must be held first.
        /// </summary>
        public Device? Device
        {
            get => lastJobTransfer?.Device;
            set => lastJobTransfer!.Device = value;
        }

        public int? DeviceId => Device?.Id;

        public MutationMedium? MutationMedium
        {
            get => lastJobTransfer?.MutationMedium;
            set => lastJobTransfer!.MutationMedium = value;
        }

        public int? MutationMediumId => MutationMedium?.Id;

        public ElmDevice? ElmDevice => lastJobTransfer?.ElmDevice;
        public int? ElmDeviceId => ElmDevice?.Id;

        public int JobTransferStatusId
        {
            // Defaults to 1 while no transfer is held.
            get => lastJobTransfer?.JobTransferStatusId ?? 1;
        }

        public int? JobNumber => lastJobTransfer?.JobNumber;

        public DateTime? FinishedTime => lastJobTransfer?.FinishedTime;

        public DateTime TransferTime => lastJobTransfer?.TransferTime ?? DateTime.MinValue;

        /// <summary>
        /// Copied from the latest transfer in Add and in the reload path, so it stays null for a
        /// pending-only row unless a caller sets it.
        /// </summary>
        public string? User { get; set; }

        public string? StoredCommands => lastJobTransfer?.StoredCommands;

        /// <summary>
        /// True if any held transfer failed, even when the latest did not.
        /// </summary>
        public bool FailedExecution => jobTransfers.Any(jt => jt.FailedExecution);

        /// <summary>
        /// Shows the latest transfer's changes when one is held, otherwise the pending list.
        /// </summary>
        public IEnumerable<EntityChange> Changes => lastJobTransfer == null ? changes : lastJobTransfer.Changes;

        public UiuDevice? Uiu => uiuDevice;
        public int? UiuId => uiuDevice?.Id;

        public VntDevice? Vnt => vntDevice;
        public int? VntId => vntDevice?.Id;

        public string? PersonFirstName => medium?.Person?.FirstName;

        public string? PersonLastName => medium?.Person?.LastName;

        /// <summary>
        /// Levels 0 to 3 of the entry point's hierarchy feed Property, BuildingName, FloorName and
        /// TenantCompany, while RoomName reads the entry point directly.
        /// </summary>
        public string? Property => entryPoint == null ? null : HierarchyHelper.GetHierarchyNameAtLevel(entryPoint, 0);

        public string? BuildingName => entryPoint == null ? null : HierarchyHelper.GetHierarchyNameAtLevel(entryPoint, 1);

        public string? FloorName => entryPoint == null ? null : HierarchyHelper.GetHierarchyNameAtLevel(entryPoint, 2);

        public string? TenantCompany => entryPoint == null ? null : HierarchyHelper.GetHierarchyNameAtLevel(entryPoint, 3);

        public string? RoomName => entryPoint?.RoomName;

        #endregion
    }
}
