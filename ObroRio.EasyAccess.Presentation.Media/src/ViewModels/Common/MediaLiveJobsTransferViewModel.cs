/*
 * Runs a live transfer of pending job changes to one electronic medium through a connected
 * programming device. SetData supplies the device and medium id; DoLoadData loads the medium and
 * its newest job transfer, or closes the dialog when there is nothing to send. DoMutation first
 * asks the device which medium it holds, then creates and commits a new job transfer, sends the
 * generated medium commands and has EvaluateResponse and FailedTransfer turn the answer into a
 * JobExecutionResult. That result decides the stored transfer status, the error report entries and
 * whether an exception is thrown. LogResult turns the final DeviceResult into a line of
 * TransferLog.
 */
using GalaSoft.MvvmLight;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Jobs.Commands;
using ObroRio.EasyAccess.Common.Localization.Presentation.Media;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Communication.Job;
using ObroRio.EasyAccess.Communication.Job.CommandResponses;
using ObroRio.EasyAccess.Communication.Job.CommandResponses.Sep;
using ObroRio.EasyAccess.Communication.Job.JobErrors;
using ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro;
using ObroRio.EasyAccess.Communication.Job.SepCommands;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Devices;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Helpers;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.ViewModels;
using ObroRio.EasyAccess.Data.Formatters;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Common;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Media.Messages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using ObroRio.EasyAccess.Data.Model.Devices;
using Utility.Logging;
using ErrorCodes = ObroRio.EasyAccess.Communication.Job.CommandResponses.ErrorCodes;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Common
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class MediaLiveJobsTransferViewModel : LiveJobsTransferViewModelBase
    {
        /// <summary>
        /// jobManager is used here only while loading; DoMutation reads and writes transfers
        /// through the manager of its own transaction lifetime instead.
        /// </summary>
        private readonly IJobManager jobManager;
        private readonly IPelriRel pelriRel;
        private readonly IMediaManager mediaManager;
        private readonly ICurrentUserManager userManager;
        private readonly IJobTransactionScope scope;

        /// <summary>
        /// Commands sent in the last medium job, set by PrepareMediumMessage and read by
        /// FailedTransfer to find the position of the last segment status write; null until a job
        /// has been prepared.
        /// </summary>
        private List<IJobCommand> jobCommands;

        public MediaLiveJobsTransferViewModel(IDeviceManager deviceManager, ILogger logger,
            IJobManager jobManager, IPelriRel pelriRel, IMediaManager mediaManager, IFormattersManager formattersManager,
            ICurrentUserManager userManager, IUiServicesFacade uiServicesFacade, IJobTransactionScope scope,
            IJobErrorReport jobErrorReport, IChangeHandlerManager changeHandlerManager)
            : base(deviceManager, logger, jobManager, pelriRel, formattersManager, userManager, uiServicesFacade, jobErrorReport, changeHandlerManager)
        {
            this.jobManager = jobManager;
            this.pelriRel = pelriRel;
            this.mediaManager = mediaManager;
            this.userManager = userManager;
            this.scope = scope;
        }

        #region Properties

        private MediumItemViewModel medium;
        public MediumItemViewModel Medium
        {
            get { return medium; }
            private set { Set(ref medium, value); }
        }

        /// <summary>
        /// Outcome of the last medium job: preset to CommunicationFailure when the packet is built
        /// and overwritten by EvaluateResponse or FailedTransfer.
        /// </summary>
        protected JobExecutionResult JobExecutionResult { get; set; }
        /// <summary>
        /// Search answer kept so failure messages can name the medium code the device actually
        /// reported.
        /// </summary>
        protected SearchMediumResponse SearchResult { get; set; }
        /// <summary>
        /// Error code from the pre-transfer search; it stays ScmdNoError unless the device answered
        /// the search with an ErrorResponse.
        /// </summary>
        protected ErrorCodes ErrorCode { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Supplies the device and the medium id that DoLoadData and DoMutation read through Device
        /// and EntityId.
        /// </summary>
        public void SetData(MediaLiveJobsTransferOpenMessage data)
        {
            SetDevice(data.Device);
            EntityId = data.MediumId;
        }

        protected override void DoLoadData()
        {
            // load medium and prepare job transfer
            Medium = new MediumItemViewModel(mediaManager.GetElectronicMediumFullDetails(EntityId), mediaManager);

            // Sorted by descending Id, so First() below picks the most recently created transfer.
            var jobTransfers = jobManager.GetJobTransfersForMedium(EntityId).OrderByDescending(j => j.Id).ToList();

            // Nothing to send when the medium has no transfers or the base check restricts them;
            // the message is shown and Close is queued on the dispatcher instead of being called
            // while the load is still running.
            if (jobTransfers.Count == 0 || RestrictJobTransfer(jobTransfers, Device as Device, false))
            {
                UiServicesFacade.MessageBoxService.ShowMessage(MediaStrings.MediaLiveMutationNoJob);
                UiServicesFacade.DispatcherService.BeginInvoke(Close);
                return;
            }

            // sync table selected jobTransfer with new jt
            JobTransfer = new JobTransferViewModelItem(jobTransfers.First());
        }

        protected override DeviceResult DoMutation()
        {
            // The report is started before the search so an error answer to the search can be
            // added to it.
            JobErrorReport.StartJobReport(0, Medium.ElectronicMedium);

            // When the device holds no matching medium, nothing is written to the database and
            // LogResult reports the cause from ErrorCode.
            if (!SearchForMedium())
            {
                return DeviceResult.NotFound;
            }

            // ----------------------------
            // create new JobTransfers

            using (var transaction = scope.BeginLifetime(TransactionScopeKind.Media))
            {
                var uow = transaction.UnitOfWork;
                var localJobManager = transaction.JobManager;
                var transactionFormattersManager = transaction.FormattersManager;

                List<JobTransfer> transfers;
                JobTransfer jobTransfer;

                // launches new transaction for transfer
                using (TransactionScope tran = new TransactionScope())
                {
                    // Transfers are read again inside the transaction lifetime, newest first, so
                    // the check and the new transfer use current data.
                    transfers = localJobManager.GetJobTransfersForMedium(EntityId).OrderByDescending(jt => jt.Id).ToList();
                    // Returning before Complete leaves the TransactionScope uncompleted, so its
                    // work is rolled back when it is disposed.
                    if (CheckOngoingTransfer(transfers))
                    {
                        string message = ConcurrentTransferOperation(JobTransfer.TargetIdentification);
                        JobErrorReport.AddErrorString(message);

                        return DeviceResult.Error;
                    }

                    JobTransfer firstTransferFound = transfers.First();

                    // The new transfer is derived from the newest existing one and committed
                    // before the device is contacted.
                    jobTransfer = localJobManager.CreateNewJobTransfer(firstTransferFound, Device as Device);
                    uow.SaveChanges();
                    
                    tran.Complete(); 
                }

                AllowBlockUntilResponse();

                // The list was read before the new transfer was created, so it holds only the
                // older transfers whose changes are sent.
                var packet = PrepareMediumMessage(jobTransfer, transfers, transactionFormattersManager);
                // Blocks on the asynchronous send until the device answers.
                var response = pelriRel.SendToDeviceAsync(Device, packet).Result;

                // A response of another type becomes null through the cast and is treated as a
                // communication failure.
                EvaluateResponse(response as DoMediumJobResponse);

                // Success finishes the new transfer; any other result keeps its changes as
                // StoredInJob.
                var status = JobExecutionResult == JobExecutionResult.Success ? JobTransferStatus.Finished : JobTransferStatus.StoredInJob;
                localJobManager.UpdateJobTransferStatus(jobTransfer, status);

                if (JobExecutionResult == JobExecutionResult.Success)
                {
                    var now = DateTime.Now;
                    jobTransfer.FinishedTime = now;
                    // A successful write clears the medium's flags, including a corrupt flag set
                    // by an earlier failed transfer.
                    jobTransfer.Medium.IgnoreMutationNumber = false;
                    jobTransfer.Medium.CorruptedData = false;

                    // Earlier transfers still in Transferred status are finished with the same
                    // timestamp, since their changes were part of this job.
                    foreach (var jt in transfers.Where(jt => jt.JobTransferStatusId == JobTransferStatus.Transferred))
                    {
                        localJobManager.UpdateJobTransferStatus(jt, JobTransferStatus.Finished);
                        jt.FinishedTime = now;
                    }
                }

                // Status changes are saved before the switch, so a failed transfer is persisted
                // even though an exception follows.
                uow.SaveChanges();

                // Each failure result adds its own report entry and then throws; Success and any
                // other value return Ok.
                switch (JobExecutionResult)
                {
                    case JobExecutionResult.CommunicationFailure:
                        JobErrorReport.AddErrorString(string.Format(MediaStrings.MediumMutationLogCommunicationError, CurrentItemInfo));
                        throw new Exception("Transfer failed.");
                    case JobExecutionResult.IncorrectMedium:
                        JobErrorReport.AddErrorString(string.Format(MediaStrings.MediumMutationLogIncorrectMedium, SearchResult.MediumCode));
                        throw new Exception("Transfer failed.");
                    case JobExecutionResult.CorruptedData:
                        JobErrorReport.AddErrorString(string.Format(MediaStrings.MediumMutationLogCorruptedMedium, SearchResult.MediumCode));
                        throw new Exception("Transfer failed.");
                    case JobExecutionResult.ExecutionFailure:
                        JobErrorReport.AddErrorString(string.Format(MediaStrings.MediumMutationLogError, CurrentItemInfo, $"{Medium.PersonFirstName} {Medium.PersonLastName}", Medium.PersonGroup));
                        throw new Exception("Transfer failed.");
                    default:
                        return DeviceResult.Ok;
                }
            }
        }

        /// <summary>
        /// Asks the device for the medium it holds, as the components' live transfer searches for
        /// its component: true when the medium of this plan with the target's medium code answers;
        /// an error answer keeps its code for LogResult.
        /// </summary>
        protected virtual bool SearchForMedium()
        {
            // State from a previous run is reset first: if the device answer has another type,
            // TargetFound stays false and ErrorCode stays ScmdNoError, so LogResult falls to its
            // default message.
            TargetFound = false;
            ErrorCode = ErrorCodes.ScmdNoError;
            TargetCode = Medium.ElectronicMedium.MediumCode;
            TargetLockingPlan = userManager.GetCurrentLockingPlanCompanyCode();

            var doJobPacket = new DoMediumJob(TargetLockingPlan, TargetCode);
            doJobPacket.AddSepCommand(new SearchMedium(true, true));
            // The search job carries only the SearchMedium command, addressed by the current
            // locking plan company code and the target medium code.
            if (pelriRel.SendToDeviceAsync(Device, doJobPacket).Result is DoMediumJobResponse response)
            {
                var jobResult = response.JobResult;
                if (jobResult.CommandResults.FirstOrDefault(cr => cr is SearchMediumResponse) is SearchMediumResponse searchResult)
                {
                    SearchResult = searchResult;
                    TargetFound = CompareMedium(searchResult);
                }
                else if (jobResult.CommandResults.FirstOrDefault(cr => cr is ErrorResponse) is ErrorResponse errorResponse)
                {
                    ErrorCode = errorResponse.ErrorCode;
                    JobErrorReport.AddJobResult(jobResult);
                }
            }

            return TargetFound;
        }

        /// <summary>
        /// Throws on null; otherwise the answer matches only when both its company code and its
        /// medium code equal the target values set by SearchForMedium.
        /// </summary>
        protected bool CompareMedium(SearchMediumResponse searchResult)
        {
            if (searchResult == null)
            {
                throw new ArgumentNullException(nameof(searchResult));
            }

            // The codes are read only after Parse, so comparing without it would use unparsed
            // values.
            searchResult.Parse();

            if (searchResult.CompanyCode == TargetLockingPlan && searchResult.MediumCode == TargetCode)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds one log entry per run and appends it to TransferLog.
        /// </summary>
        protected override void LogResult(DeviceResult deviceResult)
        {
            var message = string.Empty;

            var fullName = $"{Medium.PersonFirstName} {Medium.PersonLastName}";
            var group = Medium.PersonGroup;
            var identification = JobTransfer.TargetIdentification;
            
            switch (deviceResult)
            {
                case DeviceResult.Ok:
                    message = string.Format(MediaStrings.MediumMutationLogFinished, identification, fullName, group);
                    break;
                case DeviceResult.Error:
                    message = string.Format(MediaStrings.MediumMutationLogError, identification, fullName, group) + Environment.NewLine;
                    message += JobErrorReport.GetLogMessage();
                    break;
                case DeviceResult.NotFound:
                    // Known search error codes get their own message; any other code, including
                    // ScmdNoError after a mismatched answer, gets the incorrect medium message.
                    switch (ErrorCode)
                    {
                        case ErrorCodes.CmdLengthNok:
                            message = ErrorCodesSpecial.MediumCmdLengthNok;
                            break;
                        case ErrorCodes.DataOutOfRange:
                            message = ErrorCodesSpecial.MediumDataOutOfRange;
                            break;
                        case ErrorCodes.NoMediumError:
                            message = ErrorCodesSpecial.MediumNoMedium;
                            break;
                        case ErrorCodes.SegmentNotFound:
                            message = ErrorCodesSpecial.MediumSegmentNotFound;
                            break;
                        case ErrorCodes.MultipleMediaError:
                            message = ErrorCodesSpecial.MediumMultipleMedia;
                            break;
                        default:
                            // CompareMedium failed
                            message = MediaStrings.MediumMutationLogIncorrectMediumFound;
                            JobErrorReport.AddErrorString(MediaStrings.MediumMutationLogIncorrectMediumFound);
                            break;
                    }
                    break;
            }

            // A line break is put in front only when the log already has text, so entries are
            // separated without a leading blank line.
            message = (string.IsNullOrWhiteSpace(TransferLog) ? string.Empty : Environment.NewLine) + message;
            TransferLog += message;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Builds the live medium job for the new transfer and presets JobExecutionResult to
        /// CommunicationFailure, the value kept if no usable answer arrives.
        /// </summary>
        private DoMediumJob PrepareMediumMessage(JobTransfer jobTransfer, IEnumerable<JobTransfer> transfers, IFormattersManager transactionFormattersManager)
        {
            var formatter = transactionFormattersManager.GetFormatter();

            var doJob = new DoMediumJob(userManager.GetCurrentLockingPlanCompanyCode(),
                jobTransfer.Medium.MediumCode);

            // Changes from all earlier transfers are merged and duplicates removed, so a change
            // shared by two transfers is sent once.
            var changes = transfers.SelectMany(jt => jt.Changes).Distinct();
            var commands = formatter.GenerateMediumCommandsLive(jobTransfer.Medium, changes);
            doJob.AddMediumCommands(commands);

            // The command list is kept so FailedTransfer can relate command results to commands by
            // position.
            jobCommands = commands.CastToList<IJobCommand>();
            JobExecutionResult = JobExecutionResult.CommunicationFailure;

            return doJob;
        }

        /// <summary>
        /// A missing response, or a successful job without a search answer, counts as a
        /// communication failure; a search answer naming another medium gives IncorrectMedium and
        /// marks that medium as corrupt.
        /// </summary>
        private void EvaluateResponse(DoMediumJobResponse response)
        {
            if (response == null)
            {
                JobExecutionResult = JobExecutionResult.CommunicationFailure;
                return;
            }

            var jobResult = response.JobResult;

            if (jobResult.Result)
            {
                var searchResult = jobResult.CommandResults.FirstOrDefault(cr => cr is SearchMediumResponse) as SearchMediumResponse;

                if (searchResult == null)
                {
                    JobExecutionResult = JobExecutionResult.CommunicationFailure;
                    return;
                }

                if (CompareMedium(searchResult))
                {
                    JobExecutionResult = JobExecutionResult.Success;
                }
                else
                {
                    SearchResult = searchResult;
                    JobExecutionResult = JobExecutionResult.IncorrectMedium;
                    SaveCorruptFlag(searchResult.MediumCode, searchResult.CompanyCode);
                }
            }
            else
            {
                FailedTransfer(jobResult);
            }
        }

        /// <summary>
        /// Starts from ExecutionFailure and refines it from the search answer in the failed job.
        /// </summary>
        protected virtual void FailedTransfer(JobResult jobResult)
        {
            // Example: commands [search, write, WriteSegmentStatus, write] give lastIndex 2; if
            // CommandResults has at least 3 entries and the one at index 2 is an ErrorResponse,
            // the medium is marked as CorruptedData.
            var lastIndex = jobCommands.FindLastIndex(cmd => cmd is WriteSegmentStatus);
            var searchResult = jobResult.CommandResults.FirstOrDefault(cr => cr is SearchMediumResponse) as SearchMediumResponse;

            JobExecutionResult = JobExecutionResult.ExecutionFailure;

            if (searchResult != null)
            {
                SearchResult = searchResult;

                // A matching medium without an error at that position stays ExecutionFailure;
                // without any search answer the result also stays ExecutionFailure.
                if (CompareMedium(searchResult))
                {
                    if (lastIndex >= 0 && jobResult.CommandResults.Count > lastIndex && jobResult.CommandResults[lastIndex] is ErrorResponse)
                    {
                        JobExecutionResult = JobExecutionResult.CorruptedData;
                        SearchResult = searchResult;
                        SaveCorruptFlag(searchResult.MediumCode, searchResult.CompanyCode);
                    }
                }
                else
                {
                    JobExecutionResult = JobExecutionResult.IncorrectMedium;
                    SaveCorruptFlag(searchResult.MediumCode, searchResult.CompanyCode);
                }
            }
        }

        /// <summary>
        /// Uses its own transaction lifetime, separate from the one in DoMutation, and flags only a
        /// StandardUseElectronicMedium; another medium type or no match saves nothing.
        /// </summary>
        protected void SaveCorruptFlag(int mediumCode, int companyCode)
        {
            using (var transaction = scope.BeginLifetime(TransactionScopeKind.Media))
            {
                var medium = transaction.MediaManager.FindMedium(mediumCode, companyCode);
                if (medium is StandardUseElectronicMedium standardMedium)
                {
                    standardMedium.CorruptedData = true;
                    transaction.UnitOfWork.SaveChanges();
                }
            }
        }
        #endregion
    }
}
