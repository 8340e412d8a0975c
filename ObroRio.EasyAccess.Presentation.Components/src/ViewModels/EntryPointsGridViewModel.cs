/*
 * Backs a DevExpress grid of entry point rows for the current locking plan. LoadData caches the
 * plan's hierarchy tree, then builds one row per read-model entry and attaches pending and
 * transferred job counts looked up by electronic component id. The constructor registers local
 * relay commands with the shared shell commands and subscribes to messenger notifications, so
 * closed dialogs trigger a single-row or whole-grid refresh; Cleanup unregisters those commands
 * and detaches the AddingNew handler. Most command handlers only send messages that open dialogs,
 * and most can-execute checks combine a user permission with a guard that no row is being edited.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.LifeTimeScope;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Components.EntryPoint;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.AccessRights;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.ReadStore.EntryPoints;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Data.DataLayer;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    /// <summary>
    /// The grid is marked for the Standard, Focus and FocusPro philosophies; each row is an
    /// EntryPointRowViewModel wrapping an EntryPoint entity.
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus, Philosophy.FocusPro)]
    public class EntryPointsGridViewModel : GridViewModelBase<EntryPointRowViewModel, EntryPoint>, IEditableGrid
    {
        private readonly IHierarchyLogic hierarchyLogic;
        private readonly IEntryPointMapPositionManager entryPointPositionManager;
        /// <summary>
        /// Decides whether a newly focused row receives the hierarchy tree in the CurrentItem
        /// setter; it has no effect on rows already focused.
        /// </summary>
        private bool allowEditing;
        private EntryPointRowViewModel currentItem;
        /// <summary>
        /// Hierarchy tree cached by LoadData for the current locking plan; stays null until the
        /// first load and is handed to the focused row while editing and to every row created by
        /// AddNewRow.
        /// </summary>
        private IEnumerable<Hierarchy> hierarchyItems;
        /// <summary>
        /// Computed once in the constructor from the create and update permissions; later
        /// permission changes are not picked up by this instance.
        /// </summary>
        private readonly bool isGridEditVisible;

        private readonly IEntryPointsGridQuery dataQuery;

        protected IEntryPointsManager EntryPointManager { get; private set; }
        protected IComponentsManager ComponentsManager { get; private set; }
        protected IJobManager JobManager { get; private set; }
        protected IMediaManager MediaManager { get; private set; }
        protected IAccessRightsManager AccessRightsManager { get; }
        protected IChangeHandlerManager ChangeHandlerManager { get; private set; }
        protected ICurrentUserManager CurrentUserManager { get; private set; }
        protected IUnitOfWorkService UnitOfWorkService { get; private set; }
        protected IShellCommands ShellCommands { get; private set; }
        protected IDatesValidator DatesValidator { get; private set; }
        protected IEditingScopeProvider ScopeProvider { get; private set; }
        /// <summary>
        /// Passed on to every child view model and detail view model this grid creates.
        /// </summary>
        protected readonly ICommandBus CommandBus;

        /// <summary>
        /// Starts true and is rewritten by DisableHierarchyNavigation whenever a visualization mode
        /// message arrives; only CanExecuteEditHierarchy reads it.
        /// </summary>
        protected bool CanEditHierarchy { get; private set; }

        public bool AllowEditing
        {
            get { return this.allowEditing; }
            set
            {
                this.allowEditing = value;
                // Notifies on every assignment, including when the value is unchanged.
                RaisePropertyChanged(() => this.AllowEditing);
            }
        }

        public bool IsGridEditVisible
        {
            get { return this.isGridEditVisible; }
        }

        public EntryPointRowViewModel CurrentItem
        {
            get { return this.currentItem; }
            set
            {
                // Reference equality check, so re-selecting the same row neither clears nor
                // reloads its hierarchy list.
                if (this.CurrentItem == value)
                {
                    return;
                }
                // The row losing focus drops its hierarchy list first, so only the focused row
                // keeps the tree loaded.
                this.CurrentItem?.EntryPointViewModel.HierarchyListCleanup();

                // When editing is off or the grid clears its selection, the new current row gets
                // no tree; the field is still updated and the change still raised.
                if (value != null && this.AllowEditing)
                {
                    value.EntryPointViewModel.SetAvailableHierarchyTree(hierarchyItems);
                }

                this.currentItem = value;
                RaisePropertyChanged("CurrentItem");
            }
        }

        public ICommand ValidateRowCommand { get; private set; }

        /// <summary>
        /// Double-click goes through the shared shell edit command, with which the constructor
        /// registers this grid's edit command guarded by CanModifyEntryPoint.
        /// </summary>
        public override ICommand LeftMouseDoubleClickCommand
        {
            get { return this.ShellCommands.EditEntryPointCommand; }
        }

        public bool IsLicensedForMechanic
        {
            // A missing license counts as not licensed; the result controls
            // ShouldShowMechanicalKeys on new rows and the locking plan matrix print.
            get { return this.CurrentUserManager.CurrentLicense != null && this.CurrentUserManager.CurrentLicense.IsMechanics; }
        }

        public EntryPointsGridViewModel(ILogger logger,IEntryPointsManager entryPointManager, IComponentsManager componentsManager, IJobManager jobsManager,
                                        IMediaManager mediaManager, IAccessRightsManager accessRightsManager, IChangeHandlerManager changeHandlerManager, ICurrentUserManager currentUserManager,
                                        IUiServicesFacade uiServices, IUnitOfWorkService unitOfWork, IHierarchyLogic hierarchyLogic,
                                        IEntryPointMapPositionManager entryPointPositionManager, IShellCommands shellCommands, IDatesValidator datesValidator,
                                        IEditingScopeProvider scopeProvider, IEntryPointsGridQuery dataQuery, ICommandBus commandBus)
            : base(uiServices, shellCommands, logger)
        {
            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }
            if (entryPointManager == null)
            {
                throw new ArgumentNullException("entryPointManager");
            }
            if (componentsManager == null)
            {
                throw new ArgumentNullException("componentsManager");
            }
            if (mediaManager == null)
            {
                throw new ArgumentNullException("mediaManager");
            }
            if (jobsManager == null)
            {
                throw new ArgumentNullException("jobsManager");
            }
            if (changeHandlerManager == null)
            {
                throw new ArgumentNullException("changeHandlerManager");
            }
            if (currentUserManager == null)
            {
                throw new ArgumentNullException("currentUserManager");
            }
            if (unitOfWork == null)
            {
                throw new ArgumentNullException("unitOfWork");
            }
            if (shellCommands == null)
            {
                throw new ArgumentNullException("shellCommands");
            }
            if (datesValidator == null)
            {
                throw new ArgumentNullException("datesValidator");
            }

            this.EntryPointManager = entryPointManager;
            this.ComponentsManager = componentsManager;
            this.JobManager = jobsManager;
            this.MediaManager = mediaManager;
            this.ChangeHandlerManager = changeHandlerManager;
            this.CurrentUserManager = currentUserManager;
            this.UnitOfWorkService = unitOfWork;
            this.ShellCommands = shellCommands;
            this.DatesValidator = datesValidator;
            this.ScopeProvider = scopeProvider;
            this.AccessRightsManager = accessRightsManager;
            this.hierarchyLogic = hierarchyLogic;
            this.entryPointPositionManager = entryPointPositionManager;
            this.dataQuery = dataQuery;
            this.CommandBus = commandBus;
            // Hierarchy editing is allowed until a DisableVisualizationHierarchyMessage reports
            // edit mode.
            this.CanEditHierarchy = true;

            // In-grid editing controls need both permissions; having only create or only update
            // hides them.
            this.isGridEditVisible = CurrentUserManager.CanExecute(ComponentsActions.EntryPointsManagementCreate) &&
                                     CurrentUserManager.CanExecute(ComponentsActions.EntryPointsManagementUpdate);

            // Each local command pairs a handler with a can-execute check defined further down in
            // this class.
            var deleteEntryPointCommand =
                new SafeRelayCommand(DeleteEntryPoint, CanDeleteEntryPoint);

            var modifyMechanicalComponentCommand = new SafeRelayCommand(ShowEditMechanicalComponentDialog, CanModifyMechanicalComponent);

            var modifyElectronicComponentCommand = new SafeRelayCommand(ShowEditElectronicComponentDialog, CanModifyElectronicComponent);

            var addEntryPointCommand = new SafeRelayCommand(ShowAddEntryPointDialog, CanAddEntryPoint);

            var editEntryPointCommand = new SafeRelayCommand(ShowEditEntryPointDialog, CanModifyEntryPoint);

            var entryPointReorderCommand = new SafeRelayCommand(ShowEntryPointReorderDialog, CanEntryPointReorder);

            var exportGridToXlsCommand = new SafeRelayCommand(ShowExportGridToXlsDialog, CanExportGridToXls);

            var previewPrintGridCommand = new SafeRelayCommand(ShowGridPrintPreviewDialog, CanGridPrintPreview);

            var importFromCsvCommand = new SafeRelayCommand(ImportFromCsv, CanImportFromCsv);

            var printLockingPlanMatrixCommand = new SafeRelayCommand(ShowPrintLockingPlanMatrixDialog, CanPrintLockingPlanMatrix);

            var editHierarchyCommand = new SafeRelayCommand(ShowEditHierarchyDialog, CanExecuteEditHierarchy);

            // Registering each local command with its matching shell command lets shared toolbar
            // and menu commands act on this grid; Cleanup unregisters the same eleven shell
            // commands.
            ShellCommands.AddEntryPointCommand.RegisterCommand(addEntryPointCommand);
            ShellCommands.EditEntryPointCommand.RegisterCommand(editEntryPointCommand);
            ShellCommands.DeleteEntryPointCommand.RegisterCommand(deleteEntryPointCommand);
            ShellCommands.ModifyMechanicalComponentCommand.RegisterCommand(modifyMechanicalComponentCommand);
            ShellCommands.ModifyElectronicComponentCommand.RegisterCommand(modifyElectronicComponentCommand);
            ShellCommands.EntryPointReorderCommand.RegisterCommand(entryPointReorderCommand);
            ShellCommands.ExportGridToXlsCommand.RegisterCommand(exportGridToXlsCommand);
            ShellCommands.GridPrintPreviewCommand.RegisterCommand(previewPrintGridCommand);
            ShellCommands.ImportFromCsvCommand.RegisterCommand(importFromCsvCommand);
            ShellCommands.PrintLockingplanMatrixCommand.RegisterCommand(printLockingPlanMatrixCommand);
            ShellCommands.EditHierarchyCommand.RegisterCommand(editHierarchyCommand);


            // Reorder and hierarchy dialogs trigger a full reload, while entry point and
            // electronic component dialogs refresh one row; the visualization message only toggles
            // CanEditHierarchy.
            MessengerInstance.Register<ModalDialogClosedMessage<EntryPointReorderViewModel>>(this, UpdateEntryPointsOrder);
            MessengerInstance.Register<ModalDialogClosedMessage<EntryPointEntryPointComponentsViewModel>>(this, EntryPointComponentDetailClosed);
            MessengerInstance.Register<ModalDialogClosedMessage<ElectronicComponentViewModelForDetailBase>>(this, ElectronicComponentDetailClosed);
            MessengerInstance.Register<ModalDialogClosedMessage<HierarchyViewModel>>(this, UpdateHierarchy);
            MessengerInstance.Register<DisableVisualizationHierarchyMessage>(this, DisableHierarchyNavigation);

            // Row validation is bound to the grid's validation event and runs ValidateRow for each
            // committed row.
            ValidateRowCommand = new SafeRelayCommand<GridRowValidationEventArgs>(ValidateRow, Logger);
        }

        public override void Cleanup()
        {
            // Base cleanup runs first; then the shared shell commands stop pointing at this grid
            // so they cannot invoke handlers of a disposed view model.
            base.Cleanup();
            ShellCommands.AddEntryPointCommand.UnregisterCommand();
            ShellCommands.DeleteEntryPointCommand.UnregisterCommand();
            ShellCommands.EditEntryPointCommand.UnregisterCommand();
            ShellCommands.ModifyMechanicalComponentCommand.UnregisterCommand();
            ShellCommands.ModifyElectronicComponentCommand.UnregisterCommand();
            ShellCommands.EntryPointReorderCommand.UnregisterCommand();
            ShellCommands.ExportGridToXlsCommand.UnregisterCommand();
            ShellCommands.GridPrintPreviewCommand.UnregisterCommand();
            ShellCommands.ImportFromCsvCommand.UnregisterCommand();
            ShellCommands.PrintLockingplanMatrixCommand.UnregisterCommand();
            ShellCommands.EditHierarchyCommand.UnregisterCommand();
            // Data is null when no load has happened yet, so the handler is detached only if the
            // collection exists.
            if (Data != null)
            {
                Data.AddingNew -= AddNewRow;
            }
        }

        private bool CanExecuteEditHierarchy()
        {
            // Requires both the HierarchyEdit permission and the flag maintained by
            // DisableHierarchyNavigation.
            return CurrentUserManager.CanExecute(ComponentsActions.HierarchyEdit) && this.CanEditHierarchy;
        }

        private void DisableHierarchyNavigation(DisableVisualizationHierarchyMessage msg)
        {
            // Any mode other than editing turns hierarchy editing back on.
            this.CanEditHierarchy = msg.Mode != Presentation.Common.Visualization.VisualizationMode.EditMode;
        }

        /// <summary>
        /// Builds a separate mechanical component detail view model instead of reusing the row,
        /// seeding it with the row's entry point, mechanical component and electronic component
        /// entities; used only by ShowEditMechanicalComponentDialog.
        /// </summary>
        private MechanicalComponentsViewModelForDetailBase GetMechanicalComponentEntryPointComponentsViewModel(EntryPointEntryPointComponentsViewModel viewModel)
        {
            var mechanicalComponentsViewModelDetail = new MechanicalComponentsViewModelForDetailBase(UnitOfWorkService, UiServices, EntryPointManager, ComponentsManager, JobManager, MediaManager, CurrentUserManager, hierarchyLogic, entryPointPositionManager, DatesValidator, Logger, CommandBus);
            mechanicalComponentsViewModelDetail.SetEntities(viewModel.Entity, viewModel.MechanicalComponentViewModel.Entity, viewModel.ElectronicComponentViewModel.Entity);
            return mechanicalComponentsViewModelDetail;
        }

        private void EntryPointComponentDetailClosed(ModalDialogClosedMessage<EntryPointEntryPointComponentsViewModel> message)
        {
            // Delegates to the base row refresh with the closed dialog's message.
            RefreshRow(message);
        }

        private void ElectronicComponentDetailClosed(ModalDialogClosedMessage<ElectronicComponentViewModelForDetailBase> message)
        {
            // A close message without parameters leaves the grid untouched.
            if (message.Parameters == null)
            {
                return;
            }
            // Maps the closed electronic component back to its grid row by component id; only the
            // first matching row is refreshed, and nothing happens when no row uses that
            // component.
            var entryPoint = Data.FirstOrDefault(d => d.ElectronicComponentViewModel.Id == message.Parameters.Id);
            if (entryPoint == null)
            {
                return;
            }
            // Refreshes by the entry point id rather than the component id, because rows are keyed
            // by entry point.
            RefreshRowByEntityId(entryPoint.Id);
        }

        private void UpdateHierarchy(ModalDialogClosedMessage<HierarchyViewModel> message)
        {
            // A null message or one without parameters skips the reload.
            if (message?.Parameters == null)
            {
                return;
            }
            // A hierarchy change can affect many rows, so the whole grid reloads, which also
            // refetches hierarchyItems through LoadData.
            RefreshAsync();
        }

        private void UpdateEntryPointsOrder(ModalDialogClosedMessage<EntryPointReorderViewModel> message)
        {
            if (message?.Parameters == null)
            {
                return;
            }

            // Every row updates its entry point before the reload; this runs for all rows, not
            // only the reordered ones.
            foreach (var vm in Data)
            {
                vm.CurrentViewModel.UpdateEntryPoint();
            }

            RefreshAsync();
        }

        private EntryPointReorderViewModel CreateEmptyEntryPointReorderViewModel()
        {
            return new EntryPointReorderViewModel(EntryPointManager, UnitOfWorkService, UiServices, hierarchyLogic, Logger);
        }

        private void DeleteEntryPoint()
        {
            // Anything but Yes in the confirmation box cancels without touching data.
            if (UiServices.MessageBoxService.ShowMessage(EntryPointsStrings.EntryPointDeleteConfirmation,
                EntryPointsStrings.EntryPointDeleteConfirmationHeader,
                MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }

            // Snapshot of the selection, so clearing SelectedItems later does not change the list
            // being deleted and removed.
            var epsForDelete = this.SelectedItems.ToList();

            // The working scope supplies its own unit of work and entry point manager, keeping the
            // deletes and the save apart from the grid's injected UnitOfWorkService.
            using (ScopeProvider.BeginWorkingScope())
            {
                var unitOfWorkService = ScopeProvider.Resolve<IUnitOfWorkService>();
                var epm = ScopeProvider.Resolve<IEntryPointsManager>();
                // Validation is all or nothing: every selected entry point is checked before any
                // delete. With three selected and the second failing, its errors are shown joined
                // by newlines and none of the three is deleted.
                foreach (var ep in epsForDelete)
                {
                    var validationResult = epm.CanDeleteEntryPoint(ep.Entity);
                    if (!validationResult.IsValid)
                    {
                        var errorMessage = string.Join(Environment.NewLine, validationResult.EntityValidationErrors);
                        UiServices.MessageBoxService.ShowMessage(errorMessage, ErrorMessages.CanNotDeleteEntrypoint, MessageBoxButton.OK);
                        return;
                    }
                }

                // All deletes are queued and then saved once; if any delete or the save throws,
                // the error is logged, every selected entity is reverted, a failure box is shown
                // and the grid keeps its rows.
                try
                {
                    epsForDelete.ForEach(ep => epm.DeleteEntryPoint(ep.Id));
                    unitOfWorkService.SaveChanges();
                }
                catch (Exception ex)
                {
                    Logger.Error("Entry point delete failed. {0}", ex.Message);
                    epsForDelete.ForEach(ep => epm.RevertChangesOnEntryPoint(ep.Entity));
                    UiServices.MessageBoxService.ShowMessage(EntryPointsStrings.EntryPointDeleteFailed);
                    return;
                }
            }

            // The grid changes only after a successful save; the selection is cleared before the
            // rows are removed.
            this.SelectedItems.Clear();

            // Change notifications are postponed for the batch of removals and released when the
            // using block ends.
            using (Data.PostponeEvents())
            {
                foreach (var ep in epsForDelete)
                {
                    Data.Remove(ep);
                }
            }

            // The success box is reached only after the save succeeded and the rows were removed.
            UiServices.MessageBoxService.ShowMessage(EntryPointsStrings.EntryPointDeleteSuccess);
        }

        protected override IList<EntryPointRowViewModel> LoadData()
        {
            // The tree is cached before the rows are built, so AddNewRow and the CurrentItem
            // setter have it ready.
            this.hierarchyItems = EntryPointManager.GetHierarchyTreeForCurrentLockingPlan();
            return LoadEntryPoints();
        }

        private IList<EntryPointRowViewModel> LoadEntryPoints()
        {
            var readModel = dataQuery.GetAllEntryPoints(CurrentUserManager.GetCurrentLockingplanId());

            // Dictionary keyed by electronic component id whose tuple holds the pending count in
            // Item1 and the transferred count in Item2; rows without a component id or without an
            // entry keep default counts.
            var unfinishedJobs = dataQuery.GetAllUnfinishedJobsCount(CurrentUserManager.GetCurrentLockingplanId());
            var viewModels = new List<EntryPointRowViewModel>();
            foreach (var readItem in readModel)
            {
                // Each read item gets a fresh row built exactly as the add dialog builds one.
                var viewModel = CreateEmptyViewModel();

                Tuple<int, int> unfinishedJobData;
                if (readItem.ElectronicComponentId != null && unfinishedJobs.TryGetValue(readItem.ElectronicComponentId, out unfinishedJobData))
                {
                    viewModel.CurrentViewModel.PendingJobs = unfinishedJobData.Item1;
                    viewModel.CurrentViewModel.TransferredJobs = unfinishedJobData.Item2;
                }

                viewModel.SetEntity(readItem.EntryPoint);
                viewModels.Add(viewModel);
            }
            return viewModels;
        }

        /// <summary>
        /// Handler for the grid's AddingNew event; it hands the grid a row for a new, empty
        /// EntryPoint and always attaches the cached tree, whatever AllowEditing holds. Cleanup
        /// detaches it from Data.
        /// </summary>
        public void AddNewRow(object sender, AddingNewEventArgs e)
        {
            var newRowViewModelNew = CreateEmptyViewModel();

            var newEntity = new EntryPoint();
            newRowViewModelNew.SetEntity(newEntity);
            newRowViewModelNew.EntryPointViewModel.SetAvailableHierarchyTree(hierarchyItems);

            e.NewObject = newRowViewModelNew;
        }

        /// <summary>
        /// On a failed load, an error info bar with a retry button is shown instead of a message
        /// box; the retry view model carries the grid name and the id of the row to focus after
        /// reloading.
        /// </summary>
        protected override void OnDataLoadFailed(Exception e, int? idToFocus)
        {
            IMessenger messenger = MessengerInstance;
            const string messageTypeName = "InfoBarMessageWithButton";

            messenger.Send(OpenInfoBarMessage.CreateError(messageTypeName,
                new RetryRefreshViewModel("EntryPointsGrid", idToFocus, Logger)
                {
                    Caption = EntryPointsStrings.EntryPointsGridLoadFailedInfoBarCaption,
                    Message = EntryPointsStrings.EntryPointsGridLoadFailedInfoBarMessage,
                    ActionText = EntryPointsStrings.EntryPointsGridLoadFailedInfoBarButtonText
                }));
        }

        /// <summary>
        /// Every row wraps a new child view model holding the full set of managers;
        /// ShouldShowMechanicalKeys reads the license when the row is created, so later license
        /// changes do not reach existing rows.
        /// </summary>
        protected override EntryPointRowViewModel CreateEmptyViewModel()
        {
            var viewModel = new EntryPointEntryPointComponentsViewModel(EntryPointManager, ComponentsManager, JobManager, MediaManager,
                AccessRightsManager, CurrentUserManager, UiServices, UnitOfWorkService, entryPointPositionManager, DatesValidator, Logger, CommandBus)
            {
                ShouldShowMechanicalKeys = IsLicensedForMechanic
            };

            var row = new EntryPointRowViewModel(ScopeProvider);
            row.SetEntityViewModel(viewModel);

            return row;
        }

        /// <summary>
        /// Rows of other types are ignored; a valid row leaves the event args untouched, and an
        /// invalid one is rejected with the text from the child view model's IDataErrorInfo.Error.
        /// </summary>
        private void ValidateRow(GridRowValidationEventArgs e)
        {
            var rowViewModel = e.Row as EntryPointRowViewModel;
            if (rowViewModel == null)
            {
                return;
            }

            if (!rowViewModel.EntryPointViewModel.Validate())
            {
                e.IsValid = false;
                e.ErrorContent = ((IDataErrorInfo)rowViewModel.EntryPointViewModel).Error;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Default;
            }
        }

        private void ImportFromCsv()
        {
        }

        protected override EntryPoint GetEntity(int id)
        {
            return EntryPointManager.GetEntryPointWithDetails(id);
        }

        private bool CanDeleteEntryPoint()
        {
            // Besides the base selection check, deleting needs the delete permission and no row in
            // edit mode.
            return this.CanExecuteForAllSelectedItems() && CurrentUserManager.CanExecute(ComponentsActions.EntryPointsManagementDelete) && !IsGridInEditMode();
        }

        private bool CanModifyMechanicalComponent()
        {
            if (this.CanExecuteForSingleSelectedItem())
            {
                // Enabled only for a single selected row that has a mechanical component id and
                // while no row is being edited.
                return this.SelectedItems.Single().Entity.MechanicalComponentId.HasValue && !IsGridInEditMode();
            }

            return false;
        }

        private bool CanModifyElectronicComponent()
        {
            if (this.CanExecuteForSingleSelectedItem())
            {
                // Same rule as above, checked against the electronic component id.
                return this.SelectedItems.Single().Entity.ElectronicComponentId.HasValue && !IsGridInEditMode();
            }

            return false;
        }

        private bool CanAddEntryPoint()
        {
            // Adding does not depend on the selection, only on the base check, the create
            // permission and no row being edited.
            return CanExecute() && this.CurrentUserManager.CanExecute(ComponentsActions.EntryPointsManagementCreate) && !IsGridInEditMode();
        }

        private bool CanModifyEntryPoint()
        {
            // Editing needs exactly one selected row plus the update permission and no active
            // in-grid edit.
            return this.CanExecuteForSingleSelectedItem()
                && CurrentUserManager.CanExecute((ComponentsActions.EntryPointsManagementUpdate)) && !IsGridInEditMode();
        }

        private bool CanEntryPointReorder()
        {
            return CanExecute() && this.CurrentUserManager.CanExecute(ComponentsActions.EntryPointsReorder) && !IsGridInEditMode();
        }

        private bool CanExportGridToXls()
        {
            return CanExecute() && this.CurrentUserManager.CanExecute(ComponentsActions.ExportGridToXls) && !IsGridInEditMode();
        }

        private bool CanGridPrintPreview()
        {
            return CanExecute() && this.CurrentUserManager.CanExecute(ComponentsActions.GridPrintPreview) && !IsGridInEditMode();
        }

        /// <summary>
        /// CSV import is offered only for Foreign locking plans, while the matrix print below is
        /// offered only for other plans and only with a mechanics license.
        /// </summary>
        private bool CanImportFromCsv()
        {
            return CanExecute() && this.CurrentUserManager.CanExecute(ComponentsActions.EntryPointsImportFromCsv) && this.CurrentUserManager.GetCurrentLockingPlanPhilosophy() == Philosophy.Foreign;
        }

        private bool CanPrintLockingPlanMatrix()
        {
            // Unlike the other checks, this one uses a LockingPlanActions permission and does not
            // check whether a row is being edited.
            return CanExecute() && this.IsLicensedForMechanic && this.CurrentUserManager.CanExecute(LockingPlanActions.PrintLockingPlanMatrix) && this.CurrentUserManager.GetCurrentLockingPlanPhilosophy() != Philosophy.Foreign;
        }

        private bool IsGridInEditMode()
        {
            // A single row in edit mode is enough to disable most commands; a null Data counts as
            // not editing.
            return Data != null && Data.Any(p => p.IsInEditMode);
        }

        private void ShowEditMechanicalComponentDialog()
        {
            // The dialog receives a separately built detail view model keyed
            // "MechanicalComponentsDetail", not the row's own view model.
            MessengerInstance.Send(new OpenModalDialogMessage<MechanicalComponentsViewModelForDetailBase>("MechanicalComponentsDetail", GetMechanicalComponentEntryPointComponentsViewModel(this.SelectedItems.Single().CurrentViewModel)));
        }

        private void ShowEditElectronicComponentDialog()
        {
            // Only the component id is sent; ElectronicComponentDetailClosed later uses the Id
            // from the close message to find the matching row.
            MessengerInstance.Send(new OpenModalDialogMessage<ElectronicComponentViewModelForDetailBase>("ElectronicComponentsDetail", this.SelectedItems.Single().ElectronicComponentViewModel.Id));
        }

        private void ShowAddEntryPointDialog()
        {
            // A throwaway row is built only to obtain a configured child view model; the row
            // wrapper itself is never added to Data.
            MessengerInstance.Send(new OpenModalDialogMessage<EntryPointEntryPointComponentsViewModel>("EntryPointDetail", CreateEmptyViewModel().CurrentViewModel));
        }

        private void ShowEditEntryPointDialog()
        {
            // The dialog gets the same child view model instance that the selected grid row holds.
            MessengerInstance.Send(new OpenModalDialogMessage<EntryPointEntryPointComponentsViewModel>("EntryPointDetail", this.SelectedItems.Single().CurrentViewModel));
        }

        private void ShowEntryPointReorderDialog()
        {
            // Each reorder dialog gets a new view model; its close message is handled by
            // UpdateEntryPointsOrder.
            MessengerInstance.Send(new OpenModalDialogMessage<EntryPointReorderViewModel>("EntryPointReorder", CreateEmptyEntryPointReorderViewModel()));
        }

        private void ShowExportGridToXlsDialog()
        {
            // Export, print preview and matrix print carry no data in their messages; whoever
            // receives them does the work.
            MessengerInstance.Send(new ExportGridToXlsMessage());
        }

        private void ShowGridPrintPreviewDialog()
        {
            MessengerInstance.Send(new GridPrintPreviewMessage());
        }

        private void ShowPrintLockingPlanMatrixDialog()
        {
            MessengerInstance.Send(new PrintLockingplanMatrixMessage());
        }

        private void ShowEditHierarchyDialog()
        {
            // The hierarchy dialog is opened with parameter 0; a close message carrying parameters
            // reloads the grid through UpdateHierarchy.
            MessengerInstance.Send(new OpenModalDialogMessage<HierarchyViewModel>("HierarchyEdit", 0));
        }
    }
}
