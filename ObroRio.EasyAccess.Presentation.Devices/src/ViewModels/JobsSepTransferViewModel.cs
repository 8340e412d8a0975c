/*
 * Lists the current locking plan's job transfers for one device and then sends the chosen ones to
 * that device. DoLoadData splits the transfers into assigned and unassigned items, one per medium
 * or component. TransferJobs first cancels this device's transfers that are still Transferred. It
 * then runs two similar phases, media and then components: register a new transfer per assigned
 * item, build a packet, send it while blocking on the result, and mark each new transfer
 * Transferred or StoredInJob. Both methods read the device given to SetDevice and the shared
 * AssignedJobs list. Progress is appended to TransferLog as it goes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Transactions;
using System.Windows.Input;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Jobs;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Communication.Job.ComponentCommands;
using ObroRio.EasyAccess.Communication.Job.JobErrors;
using ObroRio.EasyAccess.Communication.Job.MediumCommands;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Helpers;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.ViewModels;
using ObroRio.EasyAccess.Data.Formatters;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.ReadStore.Jobs;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Devices.Helpers;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Devices.ViewModels
{
    /// <summary>
    /// The list properties, busy state, TransferLog and the response handshake used below are
    /// inherited. This class supplies the loading, the space check and the two-phase send.
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class JobsSepTransferViewModel : JobListTransferViewModelBase
    {
        /// <summary>
        /// Used only by DoLoadData. Work that must be saved goes through the JobManager of a
        /// lifetime opened from scope.
        /// </summary>
        private readonly IJobManager jobManager;
        private readonly IPelriRel pelriRel;
        private readonly IElmManager elmManager;
        private readonly ICurrentUserManager userManager;
        /// <summary>
        /// Opens the short-lived lifetimes used for writing. Each lifetime offers its own
        /// JobManager, UnitOfWork, FormattersManager and ComponentsManager, and its changes persist
        /// only through its UnitOfWork.SaveChanges.
        /// </summary>
        private readonly IJobTransactionScope scope;
        private readonly IPeopleManager peopleManager;

        /// <summary>
        /// Holds the same object as the inherited Device property, typed as Device. Elsewhere the
        /// code reaches the typed device through this.Device as Device.
        /// </summary>
        private Device deviceEntity;
        private bool isTransferFinished;
        private bool showTransferLog;

        /// <summary>
        /// Stays empty until SetDevice gives a device, then shows that device's serial number in
        /// the localized title.
        /// </summary>
        public string Title
        {
            get => deviceEntity != null ?
                string.Format(JobsStrings.JobsTransferTitle, deviceEntity.SerialNumber) :
                string.Empty;
        }

        /// <summary>
        /// Switched on through the dispatcher once a transfer starts, so the view can show
        /// TransferLog.
        /// </summary>
        public bool ShowTransferLog
        {
            get => showTransferLog;
            set => Set(() => ShowTransferLog, ref showTransferLog, value);
        }

        /// <summary>
        /// Set through the dispatcher only after both send phases and the error report are done.
        /// </summary>
        public bool IsTransferFinished
        {
            get => isTransferFinished;
            set => Set(() => IsTransferFinished, ref isTransferFinished, value);
        }

        /// <summary>
        /// Only scope is null-checked here. Every lifetime opened by TransferJobs and the register
        /// methods depends on it.
        /// </summary>
        public JobsSepTransferViewModel(IDeviceManager deviceManager,
            ILogger logger,
            IJobManager jobManager,
            IPelriRel pelriRel,
            IElmManager elmManager,
            IFormattersManager formattersManager,
            ICurrentUserManager userManager,
            IPeopleManager peopleManager,
            IJobTransactionScope scope,
            IUiServicesFacade uiServicesFacade,
            IJobErrorReport jobErrorReport)
            : base(deviceManager, logger, jobManager, pelriRel,
                  formattersManager, userManager, uiServicesFacade, jobErrorReport)
        {
            if (scope == null)
            {
                throw new ArgumentNullException(nameof(scope));
            }

            this.jobManager = jobManager;
            this.pelriRel = pelriRel;
            this.elmManager = elmManager;
            this.userManager = userManager;
            this.scope = scope;
            this.peopleManager = peopleManager;

            // The handler is wrapped in SafeRelayCommand together with Logger.
            CloseCommand = new SafeRelayCommand(CloseCommandExecute, Logger);
        }

        public ICommand CloseCommand { get; private set; }
        /// <summary>
        /// Lets derived classes reach the people manager that PrepareMediaMessage uses for owner
        /// names.
        /// </summary>
        protected IPeopleManager PeopleManager => peopleManager;

        /// <summary>
        /// Must run before loading or transferring: Title, DoLoadData and TransferJobs all read the
        /// device stored here.
        /// </summary>
        public virtual void SetDevice(Device device)
        {
            deviceEntity = device;
            Device = device;
        }

        /// <summary>
        /// Closing does no cleanup of its own; it only calls SignalResponse.
        /// </summary>
        private void CloseCommandExecute()
        {
            SignalResponse();
        }

        /// <summary>
        /// No capacity check is done for this kind of device, so every assigned job is always
        /// allowed.
        /// </summary>
        protected override bool IsSpaceAvailable() => true;

        /// <summary>
        /// Each entry pairs a JobTransfer (Key) with its entry point (Value). Sorting by descending
        /// Id makes First() in every group below return the newest transfer of that medium or
        /// component.
        /// </summary>
        protected override void DoLoadData()
        {
            var jobsForTransfer = jobManager.GetJobTransfersWithEntrypointInCurrentLockingPlan().OrderByDescending(j => j.Key.Id).ToList();
            var unassignedJobs = new List<JobTransferViewModelItem>();
            bool existsAnyELM = elmManager.ExistsAnyElm();

            // Component transfers have no MediumId and fall into the single null-key group, which
            // HasValue skips. The same holds for media in the component loop.
            foreach (var groupedForMedia in jobsForTransfer.GroupBy(j => j.Key.MediumId))
            {
                if (groupedForMedia.Key.HasValue)
                {
                    var mediaJobs = groupedForMedia.Select(g => g.Key).ToList();
                    // A group for which RestrictJobTransfer returns true produces no item at all.
                    if (!RestrictJobTransfer(mediaJobs, deviceEntity, false))
                    {
                        var first = mediaJobs.First();
                        // A medium that ignores mutation numbers is left out only while at least
                        // one ELM exists. Otherwise it is listed like any other medium.
                        if (!(first.Medium.IgnoreMutationNumber && existsAnyELM))
                        {
                            // More than two distinct job numbers among Transferred transfers of one
                            // medium means an update is pending, so the newest Transferred transfer
                            // is shown instead of the newest overall. Example: Transferred job
                            // numbers 5, 6 and 7 give three groups, so a Transferred item is used;
                            // 5 and 6 give two groups, so the newest transfer of any status stays.
                            if (mediaJobs.Where(jt => jt.JobTransferStatusId == JobTransferStatus.Transferred).GroupBy(j => j.JobNumber).Count() > 2)
                            {
                                first = mediaJobs.First(j => j.JobTransferStatusId == JobTransferStatus.Transferred);
                            }

                            unassignedJobs.Add(new JobTransferViewModelItem(first, false));
                        }
                    }
                }
            }

            // Same selection as for media, but without the mutation-number check. The group's
            // entry point is also carried onto the item.
            foreach (var groupedForComponents in jobsForTransfer.GroupBy(j => j.Key.ElectronicComponentId))
            {
                if (groupedForComponents.Key.HasValue)
                {
                    var componentJobs = groupedForComponents.Select(g => g.Key).ToList();
                    if (!RestrictJobTransfer(componentJobs, deviceEntity, false))
                    {
                        var cnt = componentJobs.Where(jt => jt.JobTransferStatusId == JobTransferStatus.Transferred)
                            .GroupBy(j => j.JobNumber).Count();

                        var job = componentJobs.First();
                        if (cnt > 2)
                        {
                            job = componentJobs.First(j => j.JobTransferStatusId == JobTransferStatus.Transferred);
                        }

                        // UseStoredJob follows the same more-than-two rule that selects the
                        // Transferred transfer, so the item and the packet agree on whether stored
                        // commands are resent.
                        unassignedJobs.Add(new JobTransferViewModelItem(job, false)
                        {
                            UseStoredJob = cnt > 2,
                            EntryPoint = groupedForComponents.First().Value
                        });
                    }
                }
            }

            // These are the transfers already tied to this device. They decide which items start
            // on the assigned side.
            var transferred = jobManager.GetTransfersForDevice(Device.Id).CastToList<Transfer>();
            if (transferred.Count > 0)
            {
                // An item is assigned when a device transfer has both the same component id and
                // the same medium id, with null matching null. Example: a medium item with
                // MediumId 9 and no component matches a transfer with MediumId 9 and
                // ElectronicComponentId null.
                AssignedJobs = new BindingList<JobTransferViewModelItem>(unassignedJobs.FindAll(j =>
                    transferred.Any(t =>
                        t.ElectronicComponentId == j.JobTransfer.ElectronicComponentId &&
                        t.MediumId == j.JobTransfer.MediumId
                    )));

                // Removes the items just copied, so each item ends up in only one of the two
                // lists.
                unassignedJobs.RemoveAll(j => AssignedJobs.Contains(j));
            }

            // When the device has no transfers, every item is unassigned and AssignedJobs is not
            // replaced here.
            UnassignedJobs = new BindingList<JobTransferViewModelItem>(unassignedJobs);
        }

        /// <summary>
        /// The connection check throws before any status is changed, so a disconnected device
        /// leaves the database untouched.
        /// </summary>
        protected override void TransferJobs()
        {
            if (!pelriRel.IsConnectedDevice(deviceEntity))
            {
                throw new Exception("SEP communication error.");
            }

            // UI-bound state is changed on the dispatcher because this method does not run on it.
            UiServicesFacade.DispatcherService.BeginInvoke(() =>
            {
                BusyService.ShowCustomContent = true;
                ShowTransferLog = true;
            });

            bool transmissionFailed = false;
            Dictionary<JobTransfer, List<JobTransfer>> mediumPendingTransfers;
            Dictionary<JobTransfer, List<JobTransfer>> componentPendingTransfers;

            // Runs before any new transfer is registered: every transfer still Transferred to this
            // device in the current locking plan is cancelled, so an earlier run that never
            // finished cannot stay open beside the new one.
            using (var localScope = this.scope.BeginLifetime(TransactionScopeKind.Components))
            {
                // Active transfers are queried only for the kinds, media or components, that
                // appear among the assigned items.
                IEnumerable<JobTransfer> inProgressTransfers = Enumerable.Empty<JobTransfer>();
                if (AssignedJobs.Any(j => j.JobTransfer.MediumId.HasValue))
                {
                    inProgressTransfers = localScope.JobManager.GetActiveMediumJobTransfersInCurrentLockingPlan();
                }
                if (AssignedJobs.Any(j => j.JobTransfer.ElectronicComponentId.HasValue))
                {
                    inProgressTransfers = inProgressTransfers.Concat(localScope.JobManager.GetActiveComponentJobTransfersInCurrentLockingPlan());
                }

                foreach (var job in inProgressTransfers.Where(job => job.DeviceId == deviceEntity.Id && job.JobTransferStatusId == JobTransferStatus.Transferred))
                {
                    localScope.JobManager.UpdateJobTransferStatus(job, JobTransferStatus.Cancelled);
                }

                localScope.UnitOfWork.SaveChanges();
            }

            // Registration happens after the cancel step is saved. Otherwise the new transfers
            // could be among those cancelled.
            mediumPendingTransfers = RegisterMediumJobTransfers();
            if (mediumPendingTransfers.Count > 0)
            {
                using (var localScope = this.scope.BeginLifetime(TransactionScopeKind.Media))
                {
                    AllowBlockUntilResponse();
                    var mediaMessage = this.PrepareMediaMessage(mediumPendingTransfers, localScope);
                    LogTransfer(JobTransferActions.MediumStarted);
                    // Blocking on .Result makes the send synchronous. A null result or one that is
                    // not a Response counts as a failed send, just like Success being false.
                    var response = this.pelriRel.SendToDeviceAsync(this.deviceEntity, mediaMessage).Result as Response;
                    bool mediaCommunicationOk = response != null && response.Success;

                    LogTransfer(mediaCommunicationOk ? JobTransferActions.MediumFinished : JobTransferActions.MediumFailed);

                    if (mediaCommunicationOk)
                    {
                        // Records the device as modified after a successful media send.
                        ModifiedEntityList.Add(deviceEntity.Id);
                    }
                    else
                    {
                        transmissionFailed = true;
                    }

                    // Each new transfer becomes Transferred after a successful send or
                    // StoredInJob otherwise; a failed send does not throw.
                    foreach (var transfer in mediumPendingTransfers)
                    {
                        localScope.JobManager.UpdateJobTransferStatusByRef(transfer.Key, mediaCommunicationOk ?
                            JobTransferStatus.Transferred : JobTransferStatus.StoredInJob);
                    }

                    localScope.UnitOfWork.SaveChanges();
                }
            }

            componentPendingTransfers = RegisterComponentJobTransfers();
            if (componentPendingTransfers.Count > 0)
            {
                using (var localScope = this.scope.BeginLifetime(TransactionScopeKind.Components))
                {
                    AllowBlockUntilResponse();
                    var componentsMessage = this.PrepareComponentMessage(componentPendingTransfers, localScope);
                    LogTransfer(JobTransferActions.ComponentStarted);
                    var response = this.pelriRel.SendToDeviceAsync(this.deviceEntity, componentsMessage).Result as Response;
                    bool componentCommunicationOk = response != null && response.Success;

                    LogTransfer(componentCommunicationOk ? JobTransferActions.ComponentFinished : JobTransferActions.ComponentFailed);

                    if (componentCommunicationOk)
                    {
                        // The device id is added at most once. If the media send already added it,
                        // a successful component send adds nothing. If media failed or was
                        // skipped, the component send adds it.
                        if (ModifiedEntityList.Count == 0)
                        {
                            ModifiedEntityList.Add(deviceEntity.Id);
                        }
                    }
                    else
                    {
                        transmissionFailed = true;
                    }

                    foreach (var transfer in componentPendingTransfers)
                    {
                        localScope.JobManager.UpdateJobTransferStatusByRef(transfer.Key, componentCommunicationOk ?
                            JobTransferStatus.Transferred : JobTransferStatus.StoredInJob);
                    }

                    localScope.UnitOfWork.SaveChanges();
                }
            }

            // One error file is written if either phase failed. Errors added during registration
            // are written only in that case.
            if (transmissionFailed)
            {
                JobErrorReport.WriteToFile();
            }

            UiServicesFacade.DispatcherService.BeginInvoke(() =>
            {
                IsTransferFinished = true;
            });
            // Exactly one of the two busy flags is true, and both are set directly rather than
            // through the dispatcher.
            this.BusyService.IsFinishedOk = !transmissionFailed;
            this.BusyService.IsFinishedFailure = transmissionFailed;
            this.AllowBlockUntilResponse();
            this.WaitForResponse();
        }

        /// <summary>
        /// Each medium item gets its own lifetime and TransactionScope, so one item's failure or
        /// skip does not undo the others. The result maps each new transfer to the medium's
        /// transfer history, which PrepareMediaMessage uses to repeat the update decision.
        /// </summary>
        protected virtual Dictionary<JobTransfer, List<JobTransfer>> RegisterMediumJobTransfers()
        {
            var mediumPendingTransfers = new Dictionary<JobTransfer, List<JobTransfer>>();
            foreach (var job in this.AssignedJobs.Where(j => j.JobTransfer.Medium != null))
            {
                using (var localScope = this.scope.BeginLifetime(TransactionScopeKind.Media))
                using (var ts = new TransactionScope())
                {
                    // All transfers of the medium, newest first. The list must not be empty, or
                    // First() below throws.
                    var ongoingTransfers = localScope.JobManager
                        .GetJobTransfersForMedium(job.JobTransfer.Medium.Id).OrderByDescending(jt => jt.Id).ToList();

                    // A medium with a transfer already in progress gets an error line and is
                    // skipped. Nothing was saved for it, and ts is disposed without Complete.
                    if (CheckOngoingTransfer(ongoingTransfers))
                    {
                        var transfersInProgressString = ConcurrentTransferOperation(job.TargetIdentification);
                        JobErrorReport.AddErrorString(transfersInProgressString);
                        continue;
                    }

                    var inProgressTransfers = ongoingTransfers.Where(jt => jt.JobTransferStatusId == JobTransferStatus.Transferred).ToList();
                    // Same choice as in DoLoadData: more than two Transferred job numbers bases the
                    // new transfer on the newest Transferred one, else on the newest transfer.
                    JobTransfer mediaJob = inProgressTransfers.GroupBy(jt => jt.JobNumber).Count() > 2 ?
                                               inProgressTransfers.First() : ongoingTransfers.First();

                    // The new transfer copies its base from the chosen transfer and is bound to
                    // this device. Its key in the result map is this new entity.
                    var newMediaJobTransfer =
                        localScope.JobManager.CreateNewJobTransfer(mediaJob, this.Device as Device);
                    localScope.UnitOfWork.SaveChanges();

                    // Completing after SaveChanges commits the new transfer before the item is
                    // recorded as pending.
                    ts.Complete();

                    mediumPendingTransfers.Add(newMediaJobTransfer, ongoingTransfers);
                    GenerateCmdProgressLog(job);
                }
            }

            return mediumPendingTransfers;
        }

        /// <summary>
        /// Mirrors RegisterMediumJobTransfers for electronic components, with the history limited
        /// by status.
        /// </summary>
        protected virtual Dictionary<JobTransfer, List<JobTransfer>> RegisterComponentJobTransfers()
        {
            var componentPendingTransfers = new Dictionary<JobTransfer, List<JobTransfer>>();
            foreach (var job in this.AssignedJobs.Where(j => j.JobTransfer.ElectronicComponent != null))
            {
                using (var localScope = this.scope.BeginLifetime(TransactionScopeKind.Components))
                using (var ts = new TransactionScope())
                {
                    // Only Transferred, Pending and Edited transfers of the component are
                    // loaded, so older statuses add nothing to the changes merged later.
                    var ongoingTransfers = localScope.JobManager.GetJobTransfersForComponent(
                        new[] {
                            JobTransferStatus.Transferred, JobTransferStatus.Pending, JobTransferStatus.Edited
                        },
                        job.JobTransfer.ElectronicComponent.Id).OrderByDescending(jt => jt.Id).ToList();

                    if (CheckOngoingTransfer(ongoingTransfers))
                    {
                        var transfersInProgressString = ConcurrentTransferOperation(job.TargetIdentification);
                        JobErrorReport.AddErrorString(transfersInProgressString);
                        continue;
                    }

                    var inProgressTransfers = ongoingTransfers.Where(jt => jt.JobTransferStatusId == JobTransferStatus.Transferred).ToList();
                    // Example: Transferred job numbers 3, 4 and 5 give three groups, so the new
                    // transfer is based on the newest Transferred one; with only 4 and 5 it is
                    // based on the newest listed transfer.
                    var componentTransfer = inProgressTransfers.GroupBy(jt => jt.JobNumber).Count() > 2 ?
                                                inProgressTransfers.First() : ongoingTransfers.First();

                    var newTransfer =
                        localScope.JobManager.CreateNewJobTransfer(componentTransfer, this.Device as Device);
                    localScope.UnitOfWork.SaveChanges();

                    ts.Complete();

                    componentPendingTransfers.Add(newTransfer, ongoingTransfers);
                    GenerateCmdProgressLog(job);
                }
            }

            return componentPendingTransfers;
        }

        /// <summary>
        /// The packet header carries the current locking plan's company code, number and name. Each
        /// pending transfer adds one medium job, with either stored commands or freshly generated
        /// ones.
        /// </summary>
        protected virtual LoadMediaJobs PrepareMediaMessage(Dictionary<JobTransfer, List<JobTransfer>> ongoingTransfers,
            IJobTransactionScope transactionScope)
        {
            var packet = new LoadMediaJobs(userManager.GetCurrentLockingPlanCompanyCode(),
                userManager.GetCurrentLockingPlanNumber(),
                userManager.GetCurrentLockingPlanName());

            foreach (var kvp in ongoingTransfers)
            {
                var mediumTransfer = kvp.Key;
                var mediumOnGoingTransfers = kvp.Value;
                string mediumOwnerFullname = string.Empty, mediumOwnerGroup = string.Empty;
                // Owner name and group stay empty when the medium has no person, or when the
                // people manager returns null.
                if (mediumTransfer.Medium.PersonId.HasValue)
                {
                    var mediumOwner = this.peopleManager.GetMediumOwnerAndGroupName(mediumTransfer.Medium.PersonId.Value);
                    if (mediumOwner != null)
                    {
                        mediumOwnerFullname = mediumOwner.Item1;
                        mediumOwnerGroup = mediumOwner.Item2;
                    }
                }

                // In the update case the commands already stored on the new transfer are resent
                // unchanged and nothing new is generated.
                if (mediumOnGoingTransfers.Where(jt => jt.JobTransferStatusId == JobTransferStatus.Transferred)
                    .GroupBy(j => j.JobNumber).Count() > 2)
                {
                    packet.AddMediumJob(mediumTransfer.Id, mediumTransfer.JobNumber,
                        mediumTransfer.Medium.MediumCode, mediumOwnerFullname, mediumOwnerGroup,
                        mediumTransfer.StoredCommands, mediumTransfer.IgnoreJobNumber);
                }
                else
                {
                    // Otherwise fresh commands are generated from the medium, passing null as the
                    // second argument.
                    var mediaCommands = transactionScope.FormattersManager
                        .GetFormatter().GenerateMediumCommands(mediumTransfer.Medium, null);
                    
                    var storedCommands = packet.AddMediumJob(mediumTransfer.Id, mediumTransfer.JobNumber,
                        mediumTransfer.Medium.MediumCode, mediumOwnerFullname, mediumOwnerGroup,
                        mediaCommands, mediumTransfer.IgnoreJobNumber);

                    // The commands returned by AddMediumJob are kept on the transfer, so a later
                    // update can resend them.
                    mediumTransfer.StoredCommands = storedCommands;
                }
            }

            return packet;
        }

        /// <summary>
        /// Builds the component packet the same way as PrepareMediaMessage, adding door number and
        /// room name from the component's entry point.
        /// </summary>
        protected virtual LoadComponentsJobs PrepareComponentMessage(Dictionary<JobTransfer, List<JobTransfer>> ongoingTransfers,
            IJobTransactionScope transactionScope)
        {
            var packet = new LoadComponentsJobs(userManager.GetCurrentLockingPlanCompanyCode(),
                userManager.GetCurrentLockingPlanNumber(), userManager.GetCurrentLockingPlanName());

            foreach (var kvp in ongoingTransfers)
            {
                var componentTransfer = kvp.Key;
                var componentOnGoingTransfers = kvp.Value;

                bool isComponentTransferUpdate =
                    componentOnGoingTransfers.Where(jt => jt.JobTransferStatusId == JobTransferStatus.Transferred)
                        .GroupBy(j => j.JobNumber).Count() > 2;

                // Item2 of the result is the entry point. When it is null, door and room are sent
                // as empty strings.
                var entryPoint = transactionScope.ComponentsManager.GetElectronicComponentWithEntryPoint(componentTransfer.ElectronicComponent.Id).Item2;
                string doorNumber = entryPoint?.DoorNumber ?? string.Empty;
                string roomName = entryPoint?.RoomName ?? string.Empty;

                if (isComponentTransferUpdate)
                {
                    packet.AddComponentJob(componentTransfer.Id, componentTransfer.JobNumber,
                        componentTransfer.ElectronicComponent.CylinderCode, doorNumber, roomName,
                        componentTransfer.StoredCommands, componentTransfer.IgnoreJobNumber);
                }
                else
                {
                    // Changes from every loaded transfer of the component are merged, and Distinct
                    // drops repeats. Example: a Pending transfer with changes A and B plus an
                    // Edited one with B and C gives A, B and C.
                    var changes = componentOnGoingTransfers.SelectMany(j => j.Changes).Distinct();
                    var componentCommands = transactionScope.FormattersManager
                        .GetFormatter().GenerateComponentCommands(componentTransfer.ElectronicComponent, changes);

                    var storedCommands = packet.AddComponentJob(componentTransfer.Id, componentTransfer.JobNumber,
                        componentTransfer.ElectronicComponent.CylinderCode, doorNumber, roomName,
                        componentCommands, componentTransfer.IgnoreJobNumber);

                    // As for media, the commands returned by AddComponentJob are kept on the
                    // transfer so an update can resend them.
                    componentTransfer.StoredCommands = storedCommands;
                }
            }

            return packet;
        }

        /// <summary>
        /// Adds one localized line per registered item, naming its target, each time a new transfer
        /// is created.
        /// </summary>
        protected void GenerateCmdProgressLog(JobTransferViewModelItem job)
        {
            this.TransferLog += string.Format(JobsStrings.JobsTransferGenerateCmd, job.TargetIdentification) + Environment.NewLine;
        }

        /// <summary>
        /// Turns a phase event into a TransferLog line. Both failure events also add the
        /// communication-failed text as an offline-job message to the error report.
        /// </summary>
        private void LogTransfer(JobTransferActions action)
        {
            string logMsg;
            switch (action)
            {
                case JobTransferActions.MediumStarted:
                    logMsg = JobsStrings.JobsTransferMediaMsgStarted;
                    break;
                case JobTransferActions.MediumFinished:
                    logMsg = JobsStrings.JobsTransferMediaMsgOk;
                    break;
                case JobTransferActions.MediumFailed:
                    logMsg = JobsStrings.JobsTransferCommunicationFailed;
                    JobErrorReport.AddOfflineJobMsg(logMsg);
                    break;
                case JobTransferActions.ComponentStarted:
                    logMsg = JobsStrings.JobsTransferComponentsMsgStarted;
                    break;
                case JobTransferActions.ComponentFinished:
                    logMsg = JobsStrings.JobsTransferComponentsMsgOk;
                    break;
                case JobTransferActions.ComponentFailed:
                    logMsg = JobsStrings.JobsTransferCommunicationFailed;
                    JobErrorReport.AddOfflineJobMsg(logMsg);
                    break;
                // An action without a mapping is logged as an error and writes a placeholder line
                // instead of throwing.
                default:
                    logMsg = "[undefined string]";
                    Logger.Error("Undefined string for action - {0}", action);
                    break;
            }

            this.TransferLog += logMsg + Environment.NewLine;
        }
    }
}
