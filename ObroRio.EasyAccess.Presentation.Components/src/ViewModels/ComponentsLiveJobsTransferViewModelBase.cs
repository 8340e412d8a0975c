/*
 * Runs a live mutation of one electronic component through a programming device. SetData supplies
 * the device and the component id, and DoLoadData then loads the component and its newest open job
 * transfer into Component and JobTransfer. DoMutation and LogResult read both of those. DoMutation
 * first has the device confirm the component through SearchForComponent. Inside a database
 * transaction it then creates a new transfer from the newest one, sends one packet built from the
 * changes of all open transfers, and saves Finished or StoredInJob. SearchForComponent leaves an
 * error code that LogResult turns into the message for a NotFound result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Communication.Job.CommandResponses;
using ObroRio.EasyAccess.Communication.Job.CommandResponses.Component;
using ObroRio.EasyAccess.Communication.Job.CommandResponses.Sep;
using ObroRio.EasyAccess.Communication.Job.JobErrors;
using ObroRio.EasyAccess.Communication.Job.SepCommands;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Helpers;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.ViewModels;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Components;
using ObroRio.EasyAccess.Common.Localization.Presentation.Jobs.Commands;
using ObroRio.EasyAccess.Data.Formatters;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Components.Messages;
using Utility.Logging;
using ErrorCodes = ObroRio.EasyAccess.Communication.Job.CommandResponses.ErrorCodes;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    public abstract class ComponentsLiveJobsTransferViewModelBase : LiveJobsTransferViewModelBase
    {
        private readonly IJobManager jobManager;
        private readonly IPelriRel pelriRel;
        private readonly IComponentsManager componentsManager;
        private readonly ICurrentUserManager userManager;
        private readonly IJobTransactionScope scope;

        /// <summary>
        /// Passed to the JobTransferViewModelItem that DoLoadData creates.
        /// </summary>
        protected abstract bool HideJobNumber { get; }

        /// <summary>
        /// Holds the error code of the last SearchForComponent call. It is reset at the start of
        /// each search and read only by the NotFound branch of LogResult.
        /// </summary>
        private ErrorCodes errorCode = ErrorCodes.ScmdNoError;

        protected ComponentsLiveJobsTransferViewModelBase(IDeviceManager deviceManager, ILogger logger, IJobManager jobManager,
            IPelriRel pelriRel, IComponentsManager componentsManager,
            IFormattersManager formattersManager, ICurrentUserManager userManager, IUiServicesFacade uiServicesFacade,
            IJobTransactionScope scope, IJobErrorReport jobErrorReport, IChangeHandlerManager changeHandlerManager) :
                base(deviceManager, logger, jobManager, pelriRel, formattersManager, userManager, uiServicesFacade, jobErrorReport, changeHandlerManager)
        {
            this.jobManager = jobManager;
            this.pelriRel = pelriRel;
            this.componentsManager = componentsManager;
            this.userManager = userManager;
            this.scope = scope;
        }

        ElectronicComponentItem component;

        public ElectronicComponentItem Component
        {
            get { return component; }
            private set { Set(ref component, value); }
        }

        /// <summary>
        /// Must run before DoLoadData, which looks the component up by the EntityId set here.
        /// </summary>
        public void SetData(ComponentLiveJobsTransferOpenMessage data)
        {
            SetDevice(data.Device);
            EntityId = data.ComponentId;
        }

        protected override void DoLoadData()
        {
            // Item1 is the component and Item2 its entry point, and both go into the item wrapper.
            var ecWithEp = componentsManager.GetElectronicComponentWithEntryPoint(EntityId);
            Component = new ElectronicComponentItem(ecWithEp.Item1, componentsManager, ecWithEp.Item2, true, false);
            // The three statuses count as open transfers. Sorting by Id descending puts the newest
            // first, and that one is shown.
            List<JobTransfer> transfers = jobManager.GetJobTransfersForComponent(new[]
                {
                    JobTransferStatus.Edited,
                    JobTransferStatus.Transferred,
                    JobTransferStatus.Pending
                }, EntityId)
                .OrderByDescending(j => j.Id).ToList();

            // With no open transfer, or when RestrictJobTransfer rejects them for this device, the
            // user is told and the view is closed. The close is queued through the dispatcher, and
            // JobTransfer stays unset.
            if (transfers.Count == 0 || RestrictJobTransfer(transfers, Device as Device, false))
            {
                UiServicesFacade.MessageBoxService.ShowMessage(ComponentsStrings.ComponentLiveMutationNoJob);
                UiServicesFacade.DispatcherService.BeginInvoke(Close);
                return;
            }
            var jtvm = new JobTransferViewModelItem(transfers.First(), HideJobNumber);
            JobTransfer = jtvm;
        }

        protected override DeviceResult DoMutation()
        {
            // Opens the report for the component of the transfer chosen in DoLoadData, and later
            // AddErrorString calls add to it.
            JobErrorReport.StartJobReport(0, JobTransfer.JobTransfer.ElectronicComponent);

            // A missing or wrong component stops the mutation before any database write. NotFound
            // makes LogResult choose its text from errorCode.
            if (!SearchForComponent())
            {
                JobErrorReport.AddErrorString(string.Format(ComponentsStrings.ComponentMutationLogIncorrectComponentFound, CurrentItemInfo));
                return DeviceResult.NotFound;
            }

            // All reads and writes below use the transaction's own unit of work, job manager and
            // formatters manager, not the injected ones.
            using (var transaction = scope.BeginLifetime(TransactionScopeKind.Components))
            {
                var unitOfWork = transaction.UnitOfWork;
                var manager = transaction.JobManager;
                var transactionFormattersManager = transaction.FormattersManager;

                List<JobTransfer> transfers;

                JobTransfer jobTransfer;
                // Inside this block the local named scope hides the scope field.
                using (var scope = new System.Transactions.TransactionScope())
                {
                    // The open transfers are read again inside the system transaction, so the
                    // ongoing-transfer check uses current rows rather than the list loaded when
                    // the view opened.
                    transfers = manager.GetJobTransfersForComponent(new[]
                    {
                        JobTransferStatus.Transferred,
                        JobTransferStatus.Edited,
                        JobTransferStatus.Pending
                    }, EntityId)
                    .OrderByDescending(jt => jt.Id)
                    .ToList();

                    // Returning here skips SaveChanges and Complete, so the system transaction is
                    // disposed without committing and no new transfer exists.
                    if (CheckOngoingTransfer(transfers))
                    {
                        string errorMessage = ConcurrentTransferOperation(JobTransfer.TargetIdentification);
                        JobErrorReport.AddErrorString(errorMessage);
                        return DeviceResult.Error;
                    }

                    // The newest open transfer is the base of the new transfer created for this
                    // device.
                    JobTransfer last = transfers.First();
                    jobTransfer = manager.CreateNewJobTransfer(last, Device as Device);

                    // SaveChanges followed by Complete commits the new transfer before the device
                    // is contacted, so the record exists whatever the send does.
                    unitOfWork.SaveChanges();
                    scope.Complete();
                }

                AllowBlockUntilResponse();
                var packet = PrepareComponentMessage(jobTransfer, transfers, transactionFormattersManager);
                // Result blocks until the device answers. A response of any other type becomes
                // null and counts as a failure.
                var response = pelriRel.SendToDeviceAsync(Device, packet).Result as DoComponentJobResponse;

                var responseOk = response != null && response.JobResult.Result;

                // The status is written in both cases. The SaveChanges after the if block persists
                // StoredInJob as well as Finished.
                manager.UpdateJobTransferStatus(jobTransfer, responseOk ? JobTransferStatus.Finished : JobTransferStatus.StoredInJob);
                if (responseOk)
                {
                    DateTime finishedTime = DateTime.Now;
                    jobTransfer.FinishedTime = finishedTime;

                    jobTransfer.ElectronicComponent.IgnoreMutationNumber = false;

                    // The packet carries the changes of every queried transfer. So the earlier
                    // Transferred ones were delivered too and are closed with the same timestamp.
                    foreach (JobTransfer t in transfers.Where(jt => jt.JobTransferStatusId == JobTransferStatus.Transferred))
                    {
                        manager.UpdateJobTransferStatus(t, JobTransferStatus.Finished);
                        t.FinishedTime = finishedTime;
                    }

                    // Only a component that is still InConstruction moves to Programmed, and other
                    // statuses are kept.
                    if (jobTransfer.ElectronicComponent.FunctionalStatusId == ComponentFunctionalStatus.InConstruction)
                    {
                        jobTransfer.ElectronicComponent.FunctionalStatusId = ComponentFunctionalStatus.Programmed;
                    }

                    // Firmware from a ReadIdentificationResponse updates the stored SwVersion. If
                    // no such response comes back, or it has no firmware, SwVersion stays as it
                    // was.
                    var riResponse = response.JobResult.CommandResults.OfType<ReadIdentificationResponse>().FirstOrDefault();
                    if (riResponse != null && riResponse.Firmware != null)
                    {
                        jobTransfer.ElectronicComponent.SwVersion = riResponse.Firmware;
                    }
                }
                unitOfWork.SaveChanges();
                if (responseOk)
                {
                    return DeviceResult.Ok;
                }

                JobErrorReport.AddErrorString(string.Format(ComponentsStrings.ComponentMutationLogError, CurrentItemInfo, Component.EntryPointRoomName, Component.EntryPointDoorNumber));
                // Thrown only after the StoredInJob status is saved, so the record survives the
                // exception.
                throw new Exception("Transfer failed.");
            }
        }

        /// <summary>
        /// Sends a DoComponentJob holding one SearchComponent command for the component's cylinder
        /// code. It sets TargetFound only when the answer's company code matches the current
        /// locking plan and its cylinder code matches TargetCode. An ErrorResponse stores its code
        /// and adds its job result to the report. A null response leaves errorCode at ScmdNoError
        /// and returns false.
        /// </summary>
        protected virtual bool SearchForComponent()
        {
            // Resetting first stops an earlier search from leaving TargetFound true or a stale
            // errorCode.
            TargetFound = false;
            errorCode = ErrorCodes.ScmdNoError;
            TargetCode = component.CylinderCode;

            var doJobPacket = new DoComponentJob(userManager.GetCurrentLockingPlanCompanyCode(), component.CylinderCode);

            SearchComponent searchComponentCommand = new SearchComponent(component.ElectronicComponent.SwVersion, userManager.GetCurrentLockingPlanCompanyCode(), 0, 1, false, true);
            doJobPacket.AddSepCommand(searchComponentCommand);
            var response = pelriRel.SendToDeviceAsync(Device, doJobPacket).Result as DoComponentJobResponse;
            if (response != null)
            {
                JobResult jobResult = response.JobResult;
                SearchComponentResponse searchCompResponse = jobResult.CommandResults.FirstOrDefault(cr => cr is SearchComponentResponse) as SearchComponentResponse;
                ErrorResponse errorResponse = jobResult.CommandResults.FirstOrDefault(cr => cr is ErrorResponse) as ErrorResponse;
                if (searchCompResponse != null)
                {
                    searchCompResponse.Parse();
                    if (searchCompResponse.CompanyCode == userManager.GetCurrentLockingPlanCompanyCode() && searchCompResponse.CylinderCode == TargetCode)
                    {
                        TargetFound = true;
                    }
                    // A search answer counts as no error even when its codes do not match. That
                    // case returns false with ScmdNoError, so LogResult falls to its default
                    // incorrect-component text.
                    errorCode = ErrorCodes.ScmdNoError;
                }
                else if (errorResponse != null)
                {
                    errorCode = errorResponse.ErrorCode;
                    JobErrorReport.AddJobResult(jobResult);
                }
            }
            return TargetFound;
        }

        /// <summary>
        /// Builds one message for the result and shows error cases in the info bar. It then appends
        /// the message to TransferLog. A DeviceResult with no case here gives an empty message.
        /// </summary>
        protected override void LogResult(DeviceResult deviceResult)
        {
            string resultString = string.Empty;
            string targetInfo = JobTransfer.TargetIdentification;
            string roomName = Component.EntryPointRoomName;
            string doorNumber = Component.EntryPointDoorNumber;

            switch (deviceResult)
            {
                case DeviceResult.Ok:
                    resultString = string.Format(ComponentsStrings.ComponentMutationLogFinished, targetInfo, roomName, doorNumber);
                    break;
                case DeviceResult.Error:
                    // Error results get the report's collected log on the next line.
                    resultString = string.Format(ComponentsStrings.ComponentMutationLogError, targetInfo, roomName, doorNumber) + Environment.NewLine;

                    resultString += JobErrorReport.GetLogMessage();
                    InfoBar.SetError(resultString);
                    break;
                case DeviceResult.NotFound:
                    // Known device codes map to specific texts. Any other code, including
                    // ScmdNoError from a mismatching answer, gives the generic incorrect-component
                    // text, which is also added to the report.
                    switch (errorCode)
                    {
                        case ErrorCodes.CmdLengthNok:
                            resultString = ErrorCodesSpecial.ComponentCmdLengthNok;
                            break;
                        case ErrorCodes.MultipleComponentsError:
                            resultString = ErrorCodesSpecial.ComponentMultipleComponents;
                            break;
                        case ErrorCodes.NoComponentError:
                            resultString = ErrorCodesSpecial.ComponentNoComponent;
                            break;
                        case ErrorCodes.DifferentFacilityCodeError:
                            resultString = ErrorCodesSpecial.ComponentIncorrectCompanyCode;
                            break;
                        default:
                            resultString = ComponentsStrings.ComponentMutationLogIncorrectComponentFound;
                            JobErrorReport.AddErrorString(ComponentsStrings.ComponentMutationLogIncorrectComponentFound);
                            break;
                    }
                    InfoBar.SetError(resultString);
                    break;
            }
            // A newline separates the message from earlier log text. A blank log gets "B" alone,
            // while a log "A" becomes "A", a newline, then "B".
            resultString = (string.IsNullOrWhiteSpace(TransferLog) ? string.Empty : Environment.NewLine) + resultString;
            TransferLog += resultString;
        }

        /// <summary>
        /// Addresses the packet by the new transfer's cylinder code. Distinct removes repeated
        /// change entries across all the given transfers before the formatter turns them into
        /// component commands.
        /// </summary>
        private DoComponentJob PrepareComponentMessage(JobTransfer jobTransfer, IEnumerable<JobTransfer> transfers, IFormattersManager transactionFormattersManager)
        {
            IFormatter formatter = transactionFormattersManager.GetFormatter();

            var doJobPacket = new DoComponentJob(userManager.GetCurrentLockingPlanCompanyCode(), jobTransfer.ElectronicComponent.CylinderCode);
            IEnumerable<EntityChange> changes = transfers.SelectMany(jt => jt.Changes).Distinct();
            var list = formatter.GenerateComponentCommandsLive(jobTransfer.ElectronicComponent,
                                                                changes, userManager.GetCurrentLockingPlanCompanyCode());
            doJobPacket.AddComponentCommands(list);
            return doJobPacket;
        }
    }
}
