/*
 * Loads, previews and performs the revert of one job transfer. InitializeViewModel starts
 * LoadDataAsync, whose work step builds the list of changes to revert and resolves the localized
 * status and type names. Its continuation then shows warnings, checks revert constraints and
 * notifies the bindings. The jobRevertManager field holds the shared state: the preview list and
 * four blocking flags, read by CheckRevertConstrains, CanRevert and Reverting. RevertCommand runs
 * Reverting inside an exit block, a TransactionScope and a per-operation lifetime scope. On
 * success it closes this view and opens JobTransfersGrid; on failure it shows an error and
 * rechecks the constraints.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Transactions;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Model.Job;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Localization.Presentation.Jobs;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Helpers;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.ReadStore.Jobs;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Jobs.ViewModels
{
    /// <summary>
    /// View model for the jobs revert view.
    /// </summary>
    public class JobsRevertDetailViewModel : DetailViewModel<JobTransferViewModel, Data.ReadStore.Jobs.Transfer>, IRefreshableGrid
    {
        /// <summary>
        /// Also used to build a ChangeTranslationManager each time the revert list is rebuilt.
        /// </summary>
        private readonly IChangeHandlerManager changeHandlerManager;
        private readonly IUiServicesFacade uiServicesFacade;
        private readonly IJobManager jobManager;
        private readonly ICurrentUserManager userManager;
        private readonly IComponentsManager componentsManager;
        private readonly IMediaManager mediaManager;
        private readonly IAccessProfileManager accessProfileManager;
        private readonly IPreventExitService preventExitService;
        /// <summary>
        /// Receives the same uiServices argument as uiServicesFacade; it is used here only for
        /// message boxes.
        /// </summary>
        private readonly IUiServicesFacade uiServices;
        /// <summary>
        /// Per-job scope; Reverting opens a RevertOperation lifetime from it to get its own
        /// JobRevertManager and unit of work.
        /// </summary>
        private readonly IJobTransactionScope scope;

        /// <summary>
        /// Starts as a manager built from the injected services. Reverting replaces it with the
        /// temporary scope's manager, and the field keeps that instance after the scope is
        /// disposed.
        /// </summary>
        private JobRevertManager jobRevertManager;
        /// <summary>
        /// Both commands are created lazily on first access of their properties and then reused.
        /// </summary>
        private SafeRelayCommand cancelCommand;
        private SafeRelayCommand revertCommand;

        private BindingList<EntityChangeItem> data;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="changeHandlerManager">Change handler manager</param>
        /// <param name="uiServices">UI services.</param>
        /// <param name="infoBarService">InfoBar service</param>
        /// <param name="logger">Logger</param>
        /// <param name="jobManager">Job manager.</param>
        /// <param name="userManager">User manager.</param>
        /// <param name="componentsManager">Components manager</param>
        /// <param name="mediaManager">Media manager</param>
        /// <param name="accessProfileManager">Access profile manager.</param>
        /// <param name="preventExitService">Service for blocking exiting the app in critical operations.</param>
        /// <param name="scope">Per job scope</param>
        public JobsRevertDetailViewModel(
            IChangeHandlerManager changeHandlerManager,
            IUiServicesFacade uiServices,
            IInfoBarService infoBarService,
            ILogger logger,
            IJobManager jobManager,
            ICurrentUserManager userManager,
            IComponentsManager componentsManager,
            IMediaManager mediaManager,
            IAccessProfileManager accessProfileManager,
            IPreventExitService preventExitService,
            IJobTransactionScope scope)
            : base(logger, infoBarService, uiServices)
        {
            if (changeHandlerManager == null)
            {
                throw new ArgumentNullException("changeHandlerManager");
            }

            if (uiServices == null)
            {
                throw new ArgumentNullException("uiServices");
            }

            if (jobManager == null)
            {
                throw new ArgumentNullException("jobManager");
            }

            if (userManager == null)
            {
                throw new ArgumentNullException("userManager");
            }

            this.changeHandlerManager = changeHandlerManager;
            this.uiServicesFacade = uiServices;
            this.jobManager = jobManager;
            this.userManager = userManager;
            this.componentsManager = componentsManager;
            this.mediaManager = mediaManager;
            this.accessProfileManager = accessProfileManager;
            this.preventExitService = preventExitService;
            this.uiServices = uiServices;
            this.scope = scope;

            // This instance serves loading, preview and CanRevert until a revert is attempted.
            this.jobRevertManager = new JobRevertManager(
                this.jobManager,
                this.userManager,
                this.mediaManager,
                this.accessProfileManager,
                this.componentsManager);
        }

        /// <summary>
        /// Gets job transfer id.
        /// </summary>
        public int Id { get { return this.EntityViewModel.Entity.Id; } }

        /// <summary>
        /// Gets job transfer job number.
        /// </summary>
        public int? JobNumber { get { return this.EntityViewModel.Entity.JobNumber; } }

        /// <summary>
        /// Gets job transfer status.
        /// </summary>
        public string JobStatus { get; private set; }

        /// <summary>
        /// Gets job transfer type.
        /// </summary>
        public string JobType { get; private set; }

        /// <summary>
        /// Gets medium job id.
        /// </summary>
        public object MediumJobId { get { return this.EntityViewModel.Entity.MediumId; }}

        /// <summary>
        /// Gets collection of entity changes to preview.
        /// </summary>
        public BindingList<EntityChangeItem> Data
        {
            get { return this.data; }

            // The list is always replaced as a whole, so raising Data here is what makes the grid
            // rebind.
            private set
            {
                this.data = value;
                this.RaisePropertyChanged(() => this.Data);
            }
        }

        /// <summary>
        /// Initializes view model.
        /// </summary>
        public void InitializeViewModel()
        {
            // Returns at once; results arrive through the continuation in LoadDataAsync.
            this.LoadDataAsync();
        }

        /// <summary>
        /// Revert jobs does not use refresh on JobTransferGrid.
        /// </summary>
        /// <param name="idToFocus">Id of job transfer to focus</param>
        public void RefreshAsync(int? idToFocus = null)
        {
        }

        /// <summary>
        /// Load data on a separate thread.
        /// </summary>
        private void LoadDataAsync()
        {
            this.BusyService.SetCustomHeader(CommonStrings.LoadingChangesBusyServiceHeader);
            this.BusyService.IsBusyOn();

            // The first delegate does the loading work, the second runs after it succeeds, and the
            // third receives the exception when it fails.
            this.uiServicesFacade.DispatcherService.RunAsyncAndContinue(
                () =>
                {
                    // This must run before the continuation, because CheckRevertConstrains and
                    // CanRevert read the flags that InitializeData sets.
                    this.InitializeJobsRevertList();

                    // The status id is used to look up a resource key, which LocalizeKeyCode turns
                    // into display text from the job status resources.
                    string key = this.jobManager.GetJobTransferStatusIdsAndNames()[this.EntityViewModel.Entity.JobTransferStatusId];
                    this.JobStatus = this.LocalizeKeyCode(key, ObroRio.EasyAccess.Common.Localization.Model.Job.JobTransferStatus.EnumNames.ResourceManager);

                    // Works the same way as the status lookup, using the job type id and the job
                    // type resources.
                    var jobTypeName = this.jobManager.GetJobTypeIdsAndNames()[this.EntityViewModel.Entity.JobTypeId];
                    this.JobType = this.LocalizeKeyCode(jobTypeName, ObroRio.EasyAccess.Common.Localization.Model.Job.JobType.EnumNames.ResourceManager);
                },
                () =>
                {
                    this.BusyService.IsBusyOff();
                    // The warning is shown only for a non-default locking plan philosophy, and
                    // only if no error is showing, so a load error is not overwritten.
                    if (this.userManager.GetCurrentLockingPlanPhilosophy() != default(ObroRio.EasyAccess.Common.Core.Philosophy.Philosophy) &&
                        !this.InfoBar.IsInfoBarIndicatingError)
                    {
                        this.InfoBar.SetWarning(JobsStrings.VisionJobRevertWarning);
                    }

                    this.CheckRevertConstrains();

                    // JobStatus and JobType have private auto-setters that raise nothing, so their
                    // bindings are notified here after the work step has set them.
                    this.RaisePropertyChanged(() => this.JobStatus);
                    this.RaisePropertyChanged(() => this.JobType);
                },
                (ex) =>
                {
                    this.BusyService.IsBusyOff();
                    // The busy indicator is turned off first so the error is visible.
                    this.OnDataLoadFailed();
                });
        }

        /// <summary>
        /// Called when there is data load error.
        /// </summary>
        private void OnDataLoadFailed()
        {
            this.InfoBar.SetError(JobsStrings.JobsLoadForRevertFailedInfoBarMessage);
        }

        /// <summary>
        /// Display warning messageboxes in case some operations or actions are not supported by revert or are blocking.
        /// </summary>
        private void CheckRevertConstrains()
        {
            // The message stays null until some flag is true, so no box appears when nothing
            // blocks. For example, with HasRevertedChanges and TransferInProgress set, the box
            // shows two lines.
            StringBuilder message = null;

            if (this.jobRevertManager.HasRevertedChanges)
            {
                message = new StringBuilder();
                message.AppendLine(JobsStrings.JobsRevertUnsupportedActionRevertJob);
            }

            if (this.jobRevertManager.HasJobNumberResetJobs)
            {
                message = message ?? new StringBuilder();
                message.AppendLine(JobsStrings.JobsRevertUnsupportedActionResetJob);
            }

            if (this.jobRevertManager.HasBlockingOperation)
            {
                message = message ?? new StringBuilder();
                message.AppendLine(JobsStrings.JobsRevertUnsupportedActionBlockingChange);
            }

            if (this.jobRevertManager.TransferInProgress)
            {
                message = message ?? new StringBuilder();
                message.AppendLine(JobsStrings.JobsRevertConcurrentJobTransferOperation);
            }

            // These four flags are the same ones that CanRevert checks, so every case reported
            // here also disables the revert command.
            if (message != null)
            {
                this.uiServices.MessageBoxService.ShowMessage(
                    message.ToString(),
                    JobsStrings.JobsRevertUnsupportedActionHeader,
                    MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Loads or updates revert list to a collection of <see cref="EntityChangeItem"/>.
        /// </summary>
        /// <param name="detectActive">If true also update ManualStatus (ForceReload third party)</param>
        private void InitializeJobsRevertList(bool detectActive = false)
        {
            IEnumerable<EntityChange> elChanges;

            // Changes that the entity view model already holds are reused; otherwise they are
            // queried by transfer id together with the medium, component, UIU and VNT ids.
            if (this.EntityViewModel.Changes != null)
            {
                elChanges = this.EntityViewModel.Changes.Select(ch => ch.Entity);
            }
            else
            {
                elChanges = this.jobManager.GetEntityChangeItemsForJobTransfer(
                    this.Id,
                    this.EntityViewModel.MediumId,
                    this.EntityViewModel.ElectronicComponentId,
                    this.EntityViewModel.UiuId,
                    this.EntityViewModel.VntId);
            }

            // Ascending order by Id, so this is the change with the smallest Id, or null when
            // there are no changes.
            var latestJobChange = elChanges.OrderBy(ch => ch.Id)
                .FirstOrDefault();

            // With detectActive true the manager also updates the manual status, as the parameter
            // doc says; Reverting uses it that way.
            this.jobRevertManager.InitializeData(latestJobChange, detectActive);

            var changeTranslationManager = new ChangeTranslationManager(this.changeHandlerManager);
            var changes = this.jobRevertManager.ChangesToRevertPreview
                              .Select(ch => new EntityChangeItem(ch, changeTranslationManager))
                              .ToList();

            // Goes through the Data setter so the grid is notified.
            this.Data = new BindingList<EntityChangeItem>(changes);
        }

        /// <summary>
        /// Reverts job transfer.
        /// </summary>
        private void Reverting()
        {
            // Exit stays blocked until the whole revert, including the commit, has finished or
            // thrown.
            using (preventExitService.StartBlocking())
            {
                // If anything throws before Complete, disposing the scope rolls the transaction
                // back.
                using (var transaction = new TransactionScope())
                {
                    using (var temporaryScope = this.scope.BeginLifetime(TransactionScopeKind.RevertOperation))
                    {
                        // Swapped in so that the list rebuild and the revert use this scope's
                        // services. Because InitializeJobsRevertList reads the field, this
                        // assignment must come before it.
                        jobRevertManager = temporaryScope.JobRevertManager;
                        // Rebuilding the list here re-initializes the new manager, so the revert
                        // acts on freshly loaded data rather than on the earlier preview.
                        InitializeJobsRevertList(detectActive: true);
                        jobRevertManager.RevertChanges();
                        // Order matters: revert, then save through the scope's unit of work, then
                        // Complete; skipping Complete would discard the save.
                        temporaryScope.UnitOfWork.SaveChanges();
                        transaction.Complete();
                    }
                }
            }
        }

        /// <summary>
        /// Nothing to do besides updating JobTransfer not opened with write intention.
        /// </summary>
        protected override void BeginEditOnSetEntityViewModel()
        {
        }

        /// <summary>
        /// Gets command for canceling revert.
        /// </summary>
        public ICommand CancelCommand
        {
            get { return this.cancelCommand ?? (this.cancelCommand = new SafeRelayCommand(this.OnCancel, this.Logger)); }
        }

        /// <summary>
        /// Handles processing of cancel.
        /// </summary>
        private void OnCancel()
        {
            this.CancelChanges();
        }

        /// <summary>
        /// Gets command for revert operation.
        /// </summary>
        public ICommand RevertCommand
        {
            // CanRevert is the CanExecute predicate, so the button state follows the manager's
            // current flags.
            get { return this.revertCommand ?? (this.revertCommand = new SafeRelayCommand(this.OnRevertAsync, this.CanRevert)); }
        }

        /// <summary>
        /// Determines if revert command can be executed
        /// </summary>
        /// <returns>executeable status</returns>
        private bool CanRevert()
        {
            // The null-conditional check lets this run safely before any manager state exists.
            // Revert is allowed only with a non-empty preview and none of the four blocking flags
            // set.
            return this.jobRevertManager?.ChangesToRevertPreview != null
                && this.jobRevertManager.ChangesToRevertPreview.Any()
                && !this.jobRevertManager.HasJobNumberResetJobs
                && !this.jobRevertManager.HasBlockingOperation
                && !this.jobRevertManager.TransferInProgress
                && !this.jobRevertManager.HasRevertedChanges;
        }

        /// <summary>
        /// Handles processing of revert.
        /// </summary>
        private void OnRevertAsync()
        {
            // Clears an informational message such as the locking plan warning, but leaves an
            // error message in place.
            if (this.InfoBar.IsInfoBarVisible && !this.InfoBar.IsInfoBarIndicatingError)
            {
                this.InfoBar.ClearInfoBar();
            }

            this.BusyService.IsBusyOn();

            this.uiServicesFacade.DispatcherService.RunAsyncAndContinue(
                this.Reverting,
                () =>
                {
                    this.BusyService.IsBusyOff();
                    // Closes this detail view and reopens the transfers grid with no id to focus.
                    this.SendCloseMessageOnCancel();
                    this.MessengerInstance.Send(new OpenViewWithFocusMessage("JobTransfersGrid", null));
                },
                (ex) =>
                {
                    this.BusyService.IsBusyOff();
                    this.InfoBar.SetError(JobsStrings.JobsRevertFailedInfoBarMessage);
                    // Runs again because the manager may now be the one from the failed revert
                    // scope, with flags recomputed by the detectActive reload.
                    this.CheckRevertConstrains();
                });
        }
    }
}
