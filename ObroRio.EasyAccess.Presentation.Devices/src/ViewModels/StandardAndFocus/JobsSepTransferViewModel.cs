using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Transactions;

using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Communication.Job.JobErrors;
using ObroRio.EasyAccess.Communication.Job.MediumCommands;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Helpers;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets;
using ObroRio.EasyAccess.Data.Formatters;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.ReadStore.Jobs;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.SeaNet;
using ObroRio.EasyAccess.Common.Core.Services;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Devices.ViewModels.StandardAndFocus
{
    [PhilosophySpecific(Philosophy.Focus, Philosophy.Standard)]
    public sealed class JobsSepTransferViewModel : Devices.ViewModels.JobsSepTransferViewModel
    {
        #region Private fields

        private readonly IJobManager jobManager;
        private readonly IFormattersManager formattersManager;
        private readonly ICurrentUserManager userManager;
        private readonly IJobTransactionScope scope;
        private readonly IVntManager vntManager;
        private Device deviceEntity;

        #endregion

        public JobsSepTransferViewModel(IDeviceManager deviceManager,
            ILogger logger,
            IJobManager jobManager,
            IPelriRel pelriRel,
            IElmManager elmManager,
            IFormattersManager formattersManager,
            ICurrentUserManager userManager,
            IPeopleManager peopleManager,
            IVntManager vntManager,
            IJobTransactionScope scope,
            IUiServicesFacade uiServicesFacade,
            IJobErrorReport jobErrorReport)
            : base(deviceManager, logger, jobManager, pelriRel, elmManager, formattersManager, userManager, peopleManager, scope, uiServicesFacade,
                jobErrorReport)
        {
            this.jobManager = jobManager;
            this.userManager = userManager;
            this.vntManager = vntManager;
            this.formattersManager = formattersManager;
            this.scope = scope;
        }

        #region Overrides

        public override void SetDevice(Device device)
        {
            // Kept before the base call because DoLoadData and RegisterComponentJobTransfers pass
            // this entity to the restriction checks.
            deviceEntity = device;

            base.SetDevice(device);
        }

        protected override void DoLoadData()
        {
            // Newest transfers come first, so First() in each group below picks the highest Id.
            var ongoingJobTransfersWithEntrypoint =
                jobManager.GetJobTransfersWithEntrypointInCurrentLockingPlan()
                    .OrderByDescending(j => j.Key.Id)
                    .ToList();
            var sortedJobTransfers = new List<JobTransferViewModelItem>();

            var philosophy = userManager.GetCurrentLockingPlanPhilosophy();

            // Medium jobs are listed only when the plan has no VNT devices in use: Standard checks
            // for active ones, Focus for any at all. Otherwise only component jobs are shown.
            if ((philosophy == Philosophy.Standard && !vntManager.HasActiveVntDevices()) ||
                (philosophy == Philosophy.Focus && !vntManager.ExistsAnyVntDevice()))
            {
                // we have to take one med job transfer for each medium because otherwise medium could be updated on device multiple times 
                foreach (var mediumJtSet in ongoingJobTransfersWithEntrypoint.GroupBy(j => j.Key.MediumId))
                {
                    // Transfers without a medium still share a group keyed on null; that group is
                    // skipped.
                    if (!mediumJtSet.Key.HasValue) continue;

                    var mediumTransfers = mediumJtSet.Select(g => g.Key).ToList();

                    if (RestrictJobTransfer(mediumTransfers, deviceEntity, false)) continue;

                    // first take transfers with same job number
                    var jt = mediumTransfers.First();
                    // With more than two distinct job numbers among status-3 transfers, the first
                    // status-3 transfer replaces the newest one; with two or fewer the newest is
                    // kept.
                    if (mediumTransfers.Where(j => j.JobTransferStatusId == JobTransferStatus.Transferred).GroupBy(j => j.JobNumber).Count() > 2)
                    {
                        // if job measurements for same job number from device, then take only job medium from that job as a transfer
                        jt = mediumTransfers.First(j => j.JobTransferStatusId == JobTransferStatus.Transferred);
                    }

                    sortedJobTransfers.Add(new JobTransferViewModelItem(jt, false));
                }
            }

            // we have to take one comp job transfer for each entrypoint because otherwise entrypoint could be updated on device multiple times 
            foreach (var entrypointJtSet in ongoingJobTransfersWithEntrypoint.GroupBy(j => j.Key.ElectronicComponentId)
            )
            {
                // Transfers without a component form a null-keyed group here and are skipped.
                if (!entrypointJtSet.Key.HasValue) continue;

                var entrypointTransfers = entrypointJtSet.Select(g => g.Key).ToList();
                var jt = entrypointTransfers.First();

                // Components with SwConfigId 2 or 3 are never offered for transfer from this
                // screen.
                if (jt.ElectronicComponent.SwConfigId == SoftwareConfiguration.Online || jt.ElectronicComponent.SwConfigId == SoftwareConfiguration.Remote) continue;

                if (RestrictJobTransfer(entrypointTransfers, deviceEntity, true)) continue;

                // EntryPoint is read from the first pair of the group, which is the pair of the
                // chosen transfer because both come from the same ordered group.
                sortedJobTransfers.Add(new JobTransferViewModelItem(jt, true) { EntryPoint = entrypointJtSet.First().Value });
            }

            // A listed item counts as already assigned to this device when a transfer with the
            // same component and medium ids exists for it.
            var transferred = jobManager.GetTransfersForDevice(Device.Id).CastToList<Transfer>();
            if (transferred.Count > 0)
            {
                AssignedJobs = new BindingList<JobTransferViewModelItem>(sortedJobTransfers.FindAll(j =>
                    transferred.Any(t =>
                        t.ElectronicComponentId == j.JobTransfer.ElectronicComponentId &&
                        t.MediumId == j.JobTransfer.MediumId)));

                // remove assigned jtvms from available jtvms
                sortedJobTransfers.RemoveAll(j => AssignedJobs.Contains(j));
            }

            UnassignedJobs = new BindingList<JobTransferViewModelItem>(sortedJobTransfers);
        }

        protected override Dictionary<JobTransfer, List<JobTransfer>> RegisterComponentJobTransfers()
        {
            var ongoingTransfers = new Dictionary<JobTransfer, List<JobTransfer>>();

            // Only component transfers are registered here; assigned medium items are skipped by
            // the null check.
            foreach (var sortedJt in AssignedJobs.Where(j => j.JobTransfer.ElectronicComponent != null))
            {
                // Each component gets its own lifetime and transaction, so a skip or error on one
                // leaves those already saved committed.
                using (var childContext = scope.BeginLifetime(TransactionScopeKind.Components))
                using (var ts = new TransactionScope())
                {
                    // Statuses 3, 2 and 1 are fetched, newest first, so the new transfer below is
                    // based on the latest one.
                    var jobTransfers = childContext.JobManager
                        .GetJobTransfersForComponent(new[] {JobTransferStatus.Transferred, JobTransferStatus.Edited, JobTransferStatus.Available},
                            sortedJt.JobTransfer.ElectronicComponent.Id).OrderByDescending(jt => jt.Id).ToList();

                    // Leaving the using block without Complete() rolls the transaction back, so a
                    // restricted component writes nothing.
                    if (RestrictJobTransfer(jobTransfers, deviceEntity, true)) 
                        continue;

                    // A component already in transfer elsewhere is reported and skipped rather
                    // than sent twice; the transaction is not completed.
                    if (CheckOngoingTransfer(jobTransfers))
                    {
                        // ongoing transfer detected

                        var errorDescription = ConcurrentTransferOperation(sortedJt.TargetIdentification);

                        // other transfer currently going on, operator must try again later
                        JobErrorReport.AddErrorString(errorDescription);
                        continue;
                    }

                    var jt = jobTransfers.First();
                    var newJt = childContext.JobManager.CreateNewJobTransfer(jt, Device as Data.Model.Devices.Device);
                    // Save and Complete must both run before the new transfer is recorded; a throw
                    // here disposes the scope without committing.
                    childContext.UnitOfWork.SaveChanges();
                    ts.Complete();

                    // Key is the newly created transfer; value is every fetched transfer whose
                    // changes are merged when commands are built.
                    ongoingTransfers.Add(newJt, jobTransfers);

                    GenerateCmdProgressLog(sortedJt);
                }
            }

            return ongoingTransfers;
        }

        protected override LoadMediaJobs PrepareMediaMessage(Dictionary<JobTransfer, List<JobTransfer>> ongoingTransfers,
            IJobTransactionScope transactionScope)
        {
            var mediaPacket = new LoadMediaJobs(userManager.GetCurrentLockingPlanCompanyCode(),
                userManager.GetCurrentLockingPlanNumber(), userManager.GetCurrentLockingPlanName());

            foreach (var ot in ongoingTransfers)
            {
                var jobTransfer = ot.Key;
                var jobTransfers = ot.Value;

                var ownerName = string.Empty;
                var groupName = string.Empty;

                // Owner and group stay empty strings when the medium has no person or the lookup
                // returns null.
                if (jobTransfer.Medium.PersonId.HasValue)
                {
                    var personInfo = PeopleManager.GetMediumOwnerAndGroupName(jobTransfer.Medium.PersonId.Value);

                    if (personInfo != null)
                    {
                        ownerName = personInfo.Item1;
                        groupName = personInfo.Item2;
                    }
                }

                // do not add storedCommands for it, because if done, and the job number cannot change, and client deletes the jobs, then I have to regenerate them

                // if job number changes, then SEPHost will generate new cmd-file and will also execute those commands
                // otherwise job number changes, but the job number is not found from the cmd-file, and therefore IJD cannot be read with new job number, but old job number instead
                if (jobTransfers.Where(jt => jt.JobTransferStatusId == JobTransferStatus.Transferred).GroupBy(j => j.JobNumber).Count() > 2)
                {
                    // if job measurements for same job number from device, then take only transfers with same job
                    mediaPacket.AddMediumJob(jobTransfer.Id, jobTransfer.JobNumber, jobTransfer.Medium.MediumCode, ownerName, groupName, jobTransfer.StoredCommands, jobTransfer.IgnoreJobNumber);
                }
                else
                {
                    // Changes from every transfer of the group are merged, so a single command set
                    // carries all pending changes; Distinct drops changes shared by several
                    // transfers.
                    var changes = jobTransfers.SelectMany(j => j.Changes).Distinct();

                    var generatedCommands =
                        transactionScope.FormattersManager.GetFormatter().GenerateMediumCommands(jobTransfer.Medium, changes);

                    var cmdFilePath = mediaPacket.AddMediumJob(jobTransfer.Id, jobTransfer.JobNumber, jobTransfer.Medium.MediumCode,
                        ownerName, groupName, generatedCommands, jobTransfer.IgnoreJobNumber);

                    // Only the regenerated branch overwrites StoredCommands with the new
                    // command-file path; the caller is expected to persist the entity.
                    jobTransfer.StoredCommands = cmdFilePath;
                }
            }

            return mediaPacket;
        }

        protected override LoadComponentsJobs PrepareComponentMessage(
            Dictionary<JobTransfer, List<JobTransfer>> ongoingTransfers,
            IJobTransactionScope transactionScope)
        {
            var compPacket = new LoadComponentsJobs(userManager.GetCurrentLockingPlanCompanyCode(),
                userManager.GetCurrentLockingPlanNumber(), userManager.GetCurrentLockingPlanName());

            foreach (var ot in ongoingTransfers)
            {
                var jobTransfer = ot.Key;
                var jobTransfers = ot.Value;

                // Missing entry point leaves door number and room name empty instead of failing.
                var entryPoint = transactionScope.ComponentsManager.GetElectronicComponentWithEntryPoint(jobTransfer.ElectronicComponent.Id).Item2;
                string doorNumber = entryPoint?.DoorNumber ?? string.Empty,
                    roomName = entryPoint?.RoomName ?? string.Empty;

                var changes = jobTransfers.SelectMany(j => j.Changes).Distinct();

                var generatedCommands =
                    transactionScope.FormattersManager.GetFormatter().GenerateComponentCommands(jobTransfer.ElectronicComponent, changes);

                // The stored path always comes from the freshly generated commands, unlike media
                // jobs, which may reuse earlier ones.
                var cmdFilePath = compPacket.AddComponentJob(jobTransfer.Id, jobTransfer.JobNumber, jobTransfer.ElectronicComponent.CylinderCode, 
                    doorNumber, roomName, generatedCommands, jobTransfer.IgnoreJobNumber);

                // do not add storedCommands for it, because if done, and the job number cannot change, and client deletes the jobs, then I have to regenerate them
                jobTransfer.StoredCommands = cmdFilePath;
            }

            return compPacket;
        }

        protected override void TransferJobs()
        {
            // Non-error messages are cleared before a new transfer; error messages stay visible.
            if (InfoBar.IsInfoBarVisible && !InfoBar.IsInfoBarIndicatingError)
            {
                InfoBar.ClearInfoBar();
            }

            base.TransferJobs();
        }

        #endregion
    }
}
