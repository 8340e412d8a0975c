/*
 * Base view model for a modal job-transfer dialog that runs a derived class's data loading and job
 * transfer through the dispatcher service, switching the busy indicator and reporting failures in
 * an info bar. Derived classes supply DoLoadData and TransferJobs, and the base command check lets
 * a transfer start only once. A manual reset event lets transfer code block on a device response:
 * call AllowBlockUntilResponse before sending a request, WaitForResponse to block, and
 * SignalResponse (directly or through SearchFailed) from the callback. Helper predicates decide
 * whether job transfers are restricted, and ConcurrentTransferOperation appends messages to
 * TransferLog.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Windows.Input;
    using Common.Core.Services;
    using Common.Localization.Presentation.Jobs;
    using Data.Model.Devices;
    using Data.Model.Jobs;
    using Data.Formatters;
    using Job.CommandResponses;
    using Job.JobErrors;
    using Presentation.Common.Messages;
    using Presentation.Common.Commands;
    using Presentation.Common.ViewModels;
    using Utility.Logging;
    using Common.Services;
    using Common.Services.Security;

    public abstract class JobTransferViewModelBase : ViewModelBase, IInfoBarProvider, IDisposable
    {
        /// <summary>
        /// Gate that blocks a transfer thread until a response callback signals it; it is created
        /// unsignaled and disposed only by Dispose(true).
        /// </summary>
        private readonly ManualResetEvent resetEvent;

        /// <summary>
        /// Set true by the constructor and cleared on the first TransferCommandExecute, so the base
        /// TransferCommandCanExecute then returns false.
        /// </summary>
        private bool allowTransfer;

        private bool disposed;

        private string transferLog;

        protected readonly ILogger Logger;
        protected readonly IUiServicesFacade UiServicesFacade;

        protected JobTransferViewModelBase(
            IDeviceManager deviceManager,
            ILogger logger,
            IJobManager jobManager,
            IPelriRel pelriRel,
            IFormattersManager formattersManager,
            ICurrentUserManager userManager,
            IUiServicesFacade uiServicesFacade,
            IJobErrorReport jobErrorReport)
        {
            // Each dependency is checked before any member is assigned, so a null argument fails
            // with ArgumentNullException naming that parameter and leaves no half-built instance.
            if (deviceManager == null)
            {
                throw new ArgumentNullException("deviceManager");
            }

            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            if (jobManager == null)
            {
                throw new ArgumentNullException("jobManager");
            }

            if (pelriRel == null)
            {
                throw new ArgumentNullException("pelriRel");
            }

            if (formattersManager == null)
            {
                throw new ArgumentNullException("formattersManager");
            }

            if (userManager == null)
            {
                throw new ArgumentNullException("userManager");
            }

            if (uiServicesFacade == null)
            {
                throw new ArgumentNullException("uiServicesFacade");
            }

            if (jobErrorReport == null)
            {
                throw new ArgumentNullException("jobErrorReport");
            }

            this.Logger = logger;
            this.UiServicesFacade = uiServicesFacade;
            this.InfoBar = new InfoBarService(this.Logger);
            this.JobErrorReport = jobErrorReport;

            this.CancelCommand = new SafeRelayCommand(this.Close, this.Logger);
            this.TransferCommand = new SafeRelayCommand(
                this.TransferCommandExecute, this.TransferCommandCanExecute);

            this.resetEvent = new ManualResetEvent(false);
            this.allowTransfer = true;
        }

        protected bool TargetFound { get; set; }
        protected int TargetCode { get; set; }
        protected List<int> TargetCodes { get; set; }
        protected int TargetLockingPlan { get; set; }

        public IInfoBarService InfoBar { get; }
        protected IJobErrorReport JobErrorReport { get; }

        public IDeviceInfo Device { get; protected set; }

        public string TransferLog
        {
            get { return this.transferLog; }

            set
            {
                this.Set(() => this.TransferLog, ref this.transferLog, value);
            }
        }

        public ICommand CancelCommand { get; }
        public ICommand TransferCommand { get; }

        protected abstract void TransferJobs();
        protected abstract void DoLoadData();

        public void LoadDataAsync()
        {
            this.BusyService.IsBusyOn();

            this.UiServicesFacade.DispatcherService.RunAsyncAndContinue(
                this.DoLoadData,
                () =>
                {
                    this.BusyService.IsBusyOff();
                    this.OnDataLoadSucceeded();
                },
                exception =>
                {
                    this.BusyService.IsBusyOff();
                    this.OnDataLoadFailed(exception);
                });
        }

        /// <summary>
        /// Throws on an empty sequence because of First(). The check applies when singleDeviceCheck
        /// is set or the first transfer's medium (if MediumId has a value) or else its electronic
        /// component ignores mutation numbers. It then restricts when a Transferred entry exists
        /// and no entry pairs that entry's job number with the target device. Example: Id 3 (job 7,
        /// device 1, Transferred) and Id 5 (job 8, device 2); target device 2 gives last
        /// transferred job 7, no job 7 on device 2, so true.
        /// </summary>
        protected bool RestrictJobTransfer(IEnumerable<JobTransfer> jobTransfers, Device transferDevice, bool singleDeviceCheck = false)
        {
            var transfer = jobTransfers.First();

            if (singleDeviceCheck || (transfer.MediumId.HasValue ? transfer.Medium.IgnoreMutationNumber : transfer.ElectronicComponent.IgnoreMutationNumber))
            {
                var lastTransferred = jobTransfers
                    .OrderByDescending(j => j.Id)
                    .FirstOrDefault(j => j.JobTransferStatusId == JobTransferStatus.Transferred);
                
                if (lastTransferred != null
                    && jobTransfers.FirstOrDefault(j => j.JobNumber == lastTransferred.JobNumber && j.DeviceId == transferDevice.Id) == null)
                {
                    return true;
                }
            }
           
            return false;
        }

        protected bool RestrictJobTransfer(IEnumerable<JobTransfer> jobTransfers)
        {
            // Also throws on empty input; the flag comes from Medium when it is non-null,
            // otherwise from ElectronicComponent.
            var transfer = jobTransfers.First();

            if (transfer.Medium?.IgnoreMutationNumber ?? transfer.ElectronicComponent.IgnoreMutationNumber)
            {
                return true;
            }

            return false;
        }

        protected bool CheckOngoingTransfer(IEnumerable<JobTransfer> transfers)
        {
            // True as soon as any transfer has any change in the Edited status.
            return transfers.Any(transfer =>
                transfer.Changes.Any(ch => ch.JobTransferStatusId == JobTransferStatus.Edited));
        }

        protected virtual void OnDataLoadSucceeded()
        {
        }

        /// <summary>
        /// Logs the exception and shows the localized load error; the busy indicator has already
        /// been switched off by LoadDataAsync.
        /// </summary>
        private void OnDataLoadFailed(Exception exception)
        {
            this.Logger.Error(exception, "InitializeJobList load error.");
            this.InfoBar.SetError(JobsStrings.JobsLoadForTransferErrorMessage);
        }

        protected void Close()
        {
            // Closing is requested by sending a ModalDialogClosedMessage carrying this instance
            // through the messenger.
            this.MessengerInstance.Send(new ModalDialogClosedMessage<JobTransferViewModelBase>(this));
        }

        private void TransferCommandExecute()
        {
            // Cleared before the work is queued so the command cannot start a second transfer.
            this.allowTransfer = false;

            this.UiServicesFacade.DispatcherService.RunAsyncAndContinue(
                () =>
                {
                    this.BusyService.IsBusyOn();
                    this.TransferJobs();
                },
                () =>
                {
                    // The dialog closes only if no info bar is shown, so a message set by
                    // TransferJobs keeps it open for the user to read.
                    if (!this.InfoBar.IsInfoBarVisible)
                    {
                        this.Close();
                    }
                },
                e =>
                {
                    this.Logger.Error(e, "Transfer error.");
                    // Marks the busy state as a failed finish before showing the localized
                    // transfer error.
                    this.BusyService.IsFinishedFailure = true;
                    this.InfoBar.SetError(JobsStrings.JobsTransferErrorMessage);
                },
                () =>
                {
                    // The fourth callback switches the busy indicator off that the background
                    // action switched on.
                    this.BusyService.IsBusyOff();
                });
        }

        protected virtual bool TransferCommandCanExecute()
        {
            return allowTransfer;
        }

        protected virtual bool IsSpaceAvailable()
        {
            return true;
        }

        protected void AllowBlockUntilResponse()
        {
            // Must run before the request is sent, so a signal left by an earlier response cannot
            // let WaitForResponse return at once.
            this.resetEvent.Reset();
        }

        protected void WaitForResponse()
        {
            // Blocks the calling thread with no timeout until SignalResponse or SearchFailed sets
            // the event.
            this.resetEvent.WaitOne();
        }

        protected void SignalResponse()
        {
            this.resetEvent.Set();
        }

        /// <summary>
        /// Takes an object state so it can serve as a callback; a JobResult state is added to the
        /// error report, and any other state is ignored.
        /// </summary>
        protected void SearchFailed(object state)
        {
            if (state is JobResult jobResult)
            {
                this.JobErrorReport.AddJobResult(jobResult);
            }

            this.TargetFound = false;
            // Released last, after TargetFound is cleared, so the waiting thread reads the failed
            // result.
            this.SignalResponse();
        }

        protected string ConcurrentTransferOperation(string targetIdentification)
        {
            // A null log is treated as empty before appending.
            this.TransferLog = this.TransferLog ?? string.Empty;
            // The localized message is formatted with the target identification, appended to the
            // log with a newline, and returned to the caller.
            var response = string.Format(JobsStrings.ConcurrentJobTransferOperation, targetIdentification);
            this.TransferLog = this.TransferLog + response + Environment.NewLine;

            return response;
        }

        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag makes repeated calls no-ops; the reset event is released only when
            // called with disposing true.
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.resetEvent.Dispose();
                }

                this.disposed = true;
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
