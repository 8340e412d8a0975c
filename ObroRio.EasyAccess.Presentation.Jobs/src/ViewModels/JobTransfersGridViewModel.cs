/*
 * Loads the job transfers of the current user's locking plan, filtered by status, and wraps each
 * one in a JobTransferViewModel whose job number visibility is decided per row. The constructor
 * registers the revert, export and print preview commands on the shared shell commands, and
 * Cleanup unregisters them. The grid reloads when a RefreshViewMessage names this ViewName. When
 * no explicit ids are given, rows are selected using the focus ids stored by SetFocusProperties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.ReadStore.Jobs;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Jobs.ViewModels
{
    public class JobTransfersGridViewModel : GridViewModelBase<JobTransferViewModel, Transfer>
    {
        private readonly IJobTransfersGridQuery jobTransfersGridQuery;
        private readonly IJobManager jobManager;
        private readonly IUnitOfWorkService unitOfWork;
        private readonly IShellCommands shellCommands;
        private readonly ICurrentUserManager userManager;
        private readonly ILogger logger;
        private readonly ICurrentUserManager currentUserManager;
        private readonly ChangeTranslationManager changeTranslationManager;

        private int? mediumIdToFocus;
        private int? componentIdToFocus;
        private int? uiuIdToFocus;
        private int? vntIdToFocus;

        protected string ViewName { get; set; }

        /// <summary>
        /// Can be overridden to show other statuses; a null override is replaced by an empty array
        /// when the data is loaded.
        /// </summary>
        protected virtual int[] JobStatusesFilter => new[] { JobTransferStatus.Available, JobTransferStatus.Edited, JobTransferStatus.Transferred };

        public JobTransfersGridViewModel(
            IJobTransfersGridQuery jobTransfersGridQuery,
            IJobManager jobManager,
            IChangeHandlerManager changeHandlerManager,
            IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServices,
            IShellCommands shellCommands,
            ICurrentUserManager userManager,
            ILogger logger,
            ICurrentUserManager currentUserManager)
            : base(uiServices, shellCommands, logger)
        {
            this.jobTransfersGridQuery = jobTransfersGridQuery;
            this.jobManager = jobManager;
            this.unitOfWork = unitOfWork;
            this.shellCommands = shellCommands;
            this.userManager = userManager;
            this.logger = logger;
            this.currentUserManager = currentUserManager;

            // Must equal RefreshViewMessage.GridName for RefreshGrid to trigger a reload.
            ViewName = "JobTransfersGrid";

            // One translation manager is created here and shared by every row view model.
            changeTranslationManager = new ChangeTranslationManager(changeHandlerManager);
            // The export check uses userManager and the print preview check uses
            // currentUserManager, both injected as ICurrentUserManager.
            SafeRelayCommand RevertJobCommand = new SafeRelayCommand(ExecuteRevertJobAction, CanExecuteRevertJobAction);
            SafeRelayCommand ExportGridToXlsCommand = new SafeRelayCommand(() => MessengerInstance.Send(new ExportGridToXlsMessage()), () => CanExecute() && this.userManager.CanExecute(JobsActions.ExportGridToXls));
            SafeRelayCommand GridPrintPreviewCommand = new SafeRelayCommand(() => MessengerInstance.Send(new GridPrintPreviewMessage()), () => CanExecute() && this.currentUserManager.CanExecute(JobsActions.GridPrintPreview));
            this.shellCommands.RevertJobCommand.RegisterCommand(RevertJobCommand);
            this.shellCommands.ExportGridToXlsCommand.RegisterCommand(ExportGridToXlsCommand);
            this.shellCommands.GridPrintPreviewCommand.RegisterCommand(GridPrintPreviewCommand);
            MessengerInstance.Register<RefreshViewMessage>(this, RefreshGrid);
        }

        private void RefreshGrid(RefreshViewMessage msg)
        {
            if (msg != null && msg.GridName == ViewName)
            {
                RefreshAsync();
            }
        }

        protected override IList<JobTransferViewModel> LoadData()
        {
            // The job number is shown when the locking plan philosophy is FocusPro or the job type
            // is Transfer. For example, a non-Transfer job under another philosophy gets a null
            // JobNumber.
            var jobTransfers = jobTransfersGridQuery.GetJobTransfers(currentUserManager.GetCurrentLockingplanId(), JobStatusesFilter ?? new int[] { });
            var jobTransferList = new List<JobTransferViewModel>();
            foreach (var jobTransfer in jobTransfers)
            {
                var jobTransferViewModel = CreateEmptyViewModel();
                jobTransferViewModel.SetEntity(jobTransfer);
                bool showJobNumber = userManager.GetCurrentLockingPlanPhilosophy() == ObroRio.EasyAccess.Common.Core.Philosophy.Philosophy.FocusPro
                    || jobTransfer.JobTypeId == ObroRio.EasyAccess.Data.Model.Jobs.JobType.Transfer;
                jobTransferViewModel.SetJobNumberVisibility(showJobNumber);
                jobTransferList.Add(jobTransferViewModel);
            }

            return jobTransferList;
        }

        protected override void OnDataLoadFailed(Exception e, int? idToFocus)
        {
            logger.Error(e, "Data load error.");
            MessengerInstance.Send(OpenInfoBarMessage.CreateError(CommonStrings.LoadOfDataFailed));
        }

        protected override JobTransferViewModel CreateEmptyViewModel()
        {
            // Each row gets OwnsUnitOfWork = true, while the same unit of work service instance is
            // passed to all rows.
            return new JobTransferViewModel(jobManager, unitOfWork, UiServices, changeTranslationManager, new ViewModelParameters { OwnsUnitOfWork = true });
        }

        public void SetFocusProperties(int? mediumId, int? componentId, int? uiuId, int? vntId)
        {
            mediumIdToFocus = mediumId;
            componentIdToFocus = componentId;
            uiuIdToFocus = uiuId;
            vntIdToFocus = vntId;
        }

        /// <summary>
        /// Explicit ids take priority over the focus ids. Otherwise the focus ids are checked in
        /// the order medium, component, UIU, VNT, and only the first one with a value is used. With
        /// mediumIdToFocus 5 and uiuIdToFocus 7, only the medium match is attempted. Only rows
        /// whose Id is 0 can match, and SetFirstRow records whether a row was found.
        /// </summary>
        protected override IReadOnlyCollection<JobTransferViewModel> FindRowsToSelect(IReadOnlyCollection<int> idsToSelect)
        {
            if (idsToSelect.Count > 0)
            {
                return base.FindRowsToSelect(idsToSelect);
            }

            if (Data == null)
            {
                return null;
            }

            if (mediumIdToFocus.HasValue)
            {
                var jobTransfer = Data.FirstOrDefault(jt => jt.Id == 0 && jt.MediumId == mediumIdToFocus);

                SetFirstRow = jobTransfer != null;
                return new[] { jobTransfer };
            }
            if (componentIdToFocus.HasValue)
            {
                var jobTransfer = Data.FirstOrDefault(jt => jt.Id == 0 && jt.ElectronicComponentId == componentIdToFocus);

                SetFirstRow = jobTransfer != null;
                return new[] { jobTransfer };
            }
            if (uiuIdToFocus.HasValue)
            {
                var jobTransfer = Data.FirstOrDefault(jt => jt.Id == 0 && jt.UiuId == uiuIdToFocus);

                SetFirstRow = jobTransfer != null;
                return new[] { jobTransfer };
            }
            if (vntIdToFocus.HasValue)
            {
                var jobTransfer = Data.FirstOrDefault(jt => jt.Id == 0 && jt.VntId == vntIdToFocus);

                SetFirstRow = jobTransfer != null;
                return new[] { jobTransfer };
            }

            return new JobTransferViewModel[] { };
        }

        /// <summary>
        /// Returning null leaves double-click on a row without an action in this grid.
        /// </summary>
        public override ICommand LeftMouseDoubleClickCommand => null;

        private bool CanExecuteRevertJobAction()
        {
            // The single-selection check is required because ExecuteRevertJobAction calls
            // Single(), which throws unless exactly one item is selected.
            return CanExecuteForSingleSelectedItem() && userManager.CanExecute(JobsActions.CancelJobs);
        }

        private void ExecuteRevertJobAction()
        {
            var selected = SelectedItems.Single();
            // The selected row view model is passed to the revert dialog.
            MessengerInstance.Send(new OpenModalDialogMessage<JobTransferViewModel>("JobsRevertDetail", selected));
        }

        public override void Cleanup()
        {
            // The shell command slots are released after the base cleanup, so another grid can
            // register its own commands.
            base.Cleanup();
            shellCommands.RevertJobCommand.UnregisterCommand();
            shellCommands.ExportGridToXlsCommand.UnregisterCommand();
            shellCommands.GridPrintPreviewCommand.UnregisterCommand();
        }
    }
}
