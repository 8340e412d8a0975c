/*
 * Drives a grid of electronic components for the current locking plan: it loads each row with its
 * pending and transferred job counts, builds the shell's toolbar commands and opens dialogs by
 * sending messenger messages. The constructor creates each command, registers it with the matching
 * entry on the shell command set, and gives it a can-execute check. Depending on the command, that
 * check combines selection, user permissions, the locking plan philosophy, the license or the
 * connected device. When a dialog closes, a matching handler reloads either the affected rows or
 * the whole grid. Cleanup unregisters all ten shell commands and every messenger registration the
 * constructor made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.AccessRights;
using ObroRio.EasyAccess.Common.Localization.Presentation.Components;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Devices;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.ViewModels;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.ReadStore.Components;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Filters;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Components.Messages;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    /// <summary>
    /// Grid view model whose rows are built by CreateEmptyViewModel and filled by
    /// LoadElectronicComponents; loading, selection and row refresh come from the generic base
    /// class.
    /// </summary>
    public class ElectronicComponentsGridViewModelBase : ComponentGridViewModelBase<ElectronicComponentsGridRowViewModel>
    {
        private readonly IShellCommands shellCommands;
        private readonly IDatesValidator datesValidator;
        private readonly IUnitOfWorkService unitOfWork;
        private readonly IEntryPointsManager entryPointsManager;
        private readonly IComponentsManager componentsManager;
        private readonly IJobManager jobsManager;
        private readonly IMediaManager mediaManager;
        private readonly IChangeHandlerManager changeHandlerManager;
        private readonly ICurrentUserManager currentUserManager;
        private readonly IPelriRel pelriRel;
        private readonly IElectronicComponentsGridQuery dataQuery;
        private readonly IUiServicesFacade uiServices;
        private readonly ICommandBus commandBus;
        /// <summary>
        /// Kept as a field, unlike the other commands, so DeviceMessageReceived can re-evaluate its
        /// can-execute state when device messages arrive; Cleanup sets it to null.
        /// </summary>
        private SafeRelayCommand selectComponentLiveJobsCommand;

        public ElectronicComponentsGridViewModelBase(IEntryPointsManager entryPointsManager,
                                                     IComponentsManager componentsManager,
                                                     IJobManager jobsManager,
                                                     IMediaManager mediaManager,
                                                     IChangeHandlerManager changeHandlerManager,
                                                     ICurrentUserManager currentUserManager,
                                                     IUnitOfWorkService unitOfWork,
                                                     IUiServicesFacade uiServices,
                                                     IShellCommands shellCommands,
                                                     IDatesValidator datesValidator,
                                                     ILogger logger,
                                                     IPelriRel pelriRel,
                                                     IElectronicComponentsGridQuery dataQuery,
                                                     ICommandBus commandBus) : base(uiServices, shellCommands, logger)
        {
            if (entryPointsManager == null)
            {
                throw new ArgumentNullException("entryPointsManager");
            }

            if (componentsManager == null)
            {
                throw new ArgumentNullException("componentsManager");
            }

            if (mediaManager == null)
            {
                throw new ArgumentNullException("mediaManager");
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

            if(shellCommands == null)
            {
                throw new ArgumentNullException("shellCommands");
            }

            if (datesValidator == null)
            {
                throw new ArgumentNullException("datesValidator");
            }

            if(logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            if(pelriRel == null)
            {
                throw new ArgumentNullException("pelriRel");
            }

            // Fields are assigned before any command is built because the command lambdas read
            // them, and CanExecute calls on the lambdas can run as soon as the commands are
            // registered below.
            this.entryPointsManager = entryPointsManager;
            this.componentsManager = componentsManager;
            this.jobsManager = jobsManager;
            this.mediaManager = mediaManager;
            this.changeHandlerManager = changeHandlerManager;
            this.currentUserManager = currentUserManager;
            this.unitOfWork = unitOfWork;
            this.shellCommands = shellCommands;
            this.datesValidator = datesValidator;
            this.pelriRel = pelriRel;
            this.dataQuery = dataQuery;
            this.uiServices = uiServices;
            this.commandBus = commandBus;
            // Hierarchy editing starts enabled; DisableHierarchyNavigation later switches it
            // according to the visualization mode.
            CanEditHierarchy = true;

            // Exposed directly as a property rather than through the shell command set, and
            // enabled by the base class check over all selected items.
            NavigateToAccessRightsGridCommand = new SafeRelayCommand(NavigateToAccessRightsGrid,
                                                                   CanExecuteForAllSelectedItems);

            // Every execution builds a fresh, empty status view model, so no dialog state carries
            // over from one opening to the next.
            var componentStatusListCommand = new SafeRelayCommand(() =>
                {
                    MessengerInstance.Send(new OpenModalDialogMessage<ComponentStatusViewModel>(
                                            "ComponentStatusList",
                                            CreateEmptyComponentStatusViewModel()));
                },
                () => CanExecute() && this.currentUserManager.CanExecute(ComponentsActions.ComponentStatusEdit));

            // Single() throws unless exactly one row is selected, so this action depends on its
            // CanExecuteForSingleSelectedItem guard.
            var modifyElectronicComponentCommand = new SafeRelayCommand(() =>
                {
                    MessengerInstance.Send(new OpenModalDialogMessage<ElectronicComponentViewModelForDetailBase>(
                                            "ElectronicComponentsDetail",
                                            SelectedItems.Single().Id));
                },
                CanExecuteForSingleSelectedItem);

            // Passes the entities of every selected row as one array, so the mass edit dialog
            // works on the full selection.
            var massModifyElectronicComponentCommand = new SafeRelayCommand(() =>
                {
                    MessengerInstance.Send(
                        new OpenModalDialogMessage<ElectronicComponent[]>(
                            "ElectronicComponentsMassEdit",
                            SelectedItems.Select(ec => ec.ElectronicComponentViewModel.Entity).ToArray()));
                },
                CanExecuteMassModifyElectronicComponent);

            var duplicateElectronicComponentCommand = new SafeRelayCommand(() =>
            {
                MessengerInstance.Send(new OpenModalDialogMessage<ComponentDuplicationMessage>(
                    "DuplicateComponentsDetail",
                    SelectedItems.Single().Id));
            }, CanExecuteDuplicateElectronicComponent);


            var exportGridToXlsCommand = new SafeRelayCommand(() =>
                {
                    MessengerInstance.Send(new ExportGridToXlsMessage());
                },
                () => CanExecute() && this.currentUserManager.CanExecute(ComponentsActions.ExportGridToXls));

            var gridPrintPreviewCommand = new SafeRelayCommand(() =>
                {
                    MessengerInstance.Send(
                        new GridPrintPreviewMessage());
                },
                () => CanExecute() && this.currentUserManager.CanExecute(ComponentsActions.GridPrintPreview));

            // The execute step calls First() on the connected devices and Single() on the
            // selection; both are only valid because the guard below has already required exactly
            // one selected row and a connected device.
            this.selectComponentLiveJobsCommand = new SafeRelayCommand(() => {
                MessengerInstance.Send(new OpenModalDialogMessage<ComponentLiveJobsTransferOpenMessage>(
                                           "ComponentsLiveJobsTransfer",
                                           new ComponentLiveJobsTransferOpenMessage(
                                               this.pelriRel.ConnectedDevices.First().Device,
                                               this.SelectedItems.Single().ElectronicComponentViewModel.Id)));
                },
            () => {
                    if (!CanExecuteForSingleSelectedItem())
                    {
                        return false;
                    }

                    ElectronicComponentsGridRowViewModel selectedElectronicComponent = this.SelectedItems.Single();
                    // A row with no unfinished jobs has nothing to transfer; for example,
                    // PendingJobs 0 and TransferredJobs 2 sum to 2 and pass, while 0 and 0 disable
                    // the command.
                    if (selectedElectronicComponent.PendingJobs + selectedElectronicComponent.TransferredJobs == 0)
                    {
                        return false;
                    }

                    // FirstOrDefault gives null when no device is connected, and the `is
                    // SepDevice` test is false for null, so the short-circuit stops before
                    // IsSyncingDevice is reached.
                    ISeaDevice activeDevice = this.pelriRel.ConnectedDevices.FirstOrDefault();
                    bool hasActiveSepDevice = activeDevice is SepDevice 
                                              && !this.pelriRel.IsSyncingDevice(activeDevice.Device) 
                                              && this.currentUserManager.CanExecute(ComponentsActions.ElectronicComponentsLiveMutation);

                    return hasActiveSepDevice;
                });

            // Its guard checks only the full-mutation permission, not the selection, so the dialog
            // receives whatever rows are selected at execution time.
            var selectComponentFullJobsCommand = new SafeRelayCommand(() =>
            {
                MessengerInstance.Send(
                    new OpenModalDialogMessage<ElectronicComponent[]>("ComponentsFullJobsTransfer",
                                                                SelectedItems
                                                                    .Select(
                                                                        ec => ec.ElectronicComponentViewModel.Entity)
                                                                    .ToArray()));
            },
            () => {
                    return this.currentUserManager.CanExecute(ComponentsActions.ElectronicComponentsFullMutation);
                });

            // Enabled only under the conditions in CanPrintLockingPlanMatrix, including the
            // mechanics license from IsLicensedForMechanic.
            var printLockingplanMatrixCommand = new SafeRelayCommand(() =>  
                {
                    MessengerInstance.Send(new PrintLockingplanMatrixMessage());
                },
                CanPrintLockingPlanMatrix);

            var editHierachyCommand = new SafeRelayCommand(() =>
                {
                    MessengerInstance.Send(new OpenModalDialogMessage<HierarchyViewModel>(
                                               "HierarchyEdit",
                                               0));
                },
                CanExecuteEditHierarchy);

            // Each local command is handed to its composite on the shell;
            // LeftMouseDoubleClickCommand exposes the modify composite, so a double click follows
            // the same single-selection rule.
            this.shellCommands.ComponentsStatusListCommand.RegisterCommand(componentStatusListCommand);
            this.shellCommands.ModifyElectronicComponentCommand.RegisterCommand(modifyElectronicComponentCommand);
            this.shellCommands.MassModifyElectronicComponentCommand.RegisterCommand(massModifyElectronicComponentCommand);
            this.shellCommands.DuplicateElectronicComponentCommand.RegisterCommand(duplicateElectronicComponentCommand);
            this.shellCommands.ExportGridToXlsCommand.RegisterCommand(exportGridToXlsCommand);
            this.shellCommands.GridPrintPreviewCommand.RegisterCommand(gridPrintPreviewCommand);
            this.shellCommands.SelectComponentLiveJobsCommand.RegisterCommand(this.selectComponentLiveJobsCommand);
            this.shellCommands.SelectComponentFullJobsCommand.RegisterCommand(selectComponentFullJobsCommand);
            this.shellCommands.PrintLockingplanMatrixCommand.RegisterCommand(printLockingplanMatrixCommand);
            this.shellCommands.EditHierarchyCommand.RegisterCommand(editHierachyCommand);

            // Each handler is selected by the generic message type, so closing a dialog only
            // reaches the handler registered for that dialog's parameter type.
            MessengerInstance.Register<ModalDialogClosedMessage<ComponentMassEditCloseMessage>>(
                this, OnElectronicComponentMassEditDialogClose);
            MessengerInstance.Register<ModalDialogClosedMessage<ComponentStatusListViewModel>>(this,
                                                                                              OnComponentStatusListClosed);
            MessengerInstance.Register<ModalDialogClosedMessage<JobTransferViewModelBase>>(
                this, OnComponentLiveJobsTransferClosed);
            MessengerInstance.Register<ModalDialogClosedMessage<ComponentsFullJobsTransferViewModel>>(
                this, OnComponentFullJobsTransferClosed);
            MessengerInstance.Register<ModalDialogClosedMessage<ComponentDuplicationCloseMessage>>(
                this, OnDuplicateComponentsClosed);
            MessengerInstance.Register<ModalDialogClosedMessage<ElectronicComponentViewModelForDetailBase>>(
                this, OnElectronicComponentDetailClosed);
            MessengerInstance.Register<DisableVisualizationHierarchyMessage>(this,
                                                                        DisableHierarchyNavigation);
            // Device messages only trigger a re-check of the live jobs command; the message
            // content is not read.
            MessengerInstance.Register<DeviceMessage>(this, this.DeviceMessageReceived);
            // Refresh requests arrive for every grid; RefreshGrid ignores those not named for this
            // one.
            MessengerInstance.Register<RefreshViewMessage>(this, RefreshGrid);
        }

        /// <summary>
        /// Returns the shell's composite instead of a local command, so double click and toolbar
        /// share one can-execute decision.
        /// </summary>
        public override ICommand LeftMouseDoubleClickCommand
        {
            get
            {
                return this.shellCommands.ModifyElectronicComponentCommand;
            }
        }

        public ICommand NavigateToAccessRightsGridCommand { get; }

        /// <summary>
        /// A one-shot selection hint: FindRowsToSelect consumes it on the next selection and then
        /// clears it.
        /// </summary>
        public ElectronicComponentFilter Focus { get; set; }

        /// <summary>
        /// The access rights grid opens filtered to the ids of the selected components; the warning
        /// info bar that follows tells the user the list is filtered.
        /// </summary>
        private void NavigateToAccessRightsGrid()
        {
            var filter = new MediaComponentsFilter(null, SelectedItems
                                                             .Select(c => c.Id)
                                                             .ToList());
            MessengerInstance.Send(new OpenViewMessage("AccessRightsGrid", filter));

            MessengerInstance.Send(
                OpenInfoBarMessage.CreateWarning(AccessRightStrings.FilteredAccessRightsInfoBarText));
        }
        /// <summary>
        /// Needs both the hierarchy edit permission and the CanEditHierarchy flag, which
        /// DisableHierarchyNavigation clears while the visualization is in edit mode.
        /// </summary>
        private bool CanExecuteEditHierarchy()
        {
            return this.currentUserManager.CanExecute(ComponentsActions.HierarchyEdit) && CanEditHierarchy;
        }
        private bool CanExecuteMassModifyElectronicComponent()
        {
            // Mass edit is blocked when the current locking plan philosophy is Foreign.
            Philosophy philosophyType = this.currentUserManager.GetCurrentLockingPlanPhilosophy();
            return CanExecute() && this.currentUserManager.CanExecute(ComponentsActions.ElectronicComponentsManagementUpdate)
                                             && philosophyType != Philosophy.Foreign;
        }

        /// <summary>
        /// Besides the selection and philosophy rule below, the user also needs the duplication
        /// permission.
        /// </summary>
        private bool CanExecuteDuplicateElectronicComponent()
        {
            Philosophy philosophy = this.currentUserManager.GetCurrentLockingPlanPhilosophy();
            // Duplication needs exactly one selected row and a philosophy other than FocusPro.
            return CanExecuteForSingleSelectedItem() && philosophy != Philosophy.FocusPro
                                                     && this.currentUserManager.CanExecute(ComponentsActions.ElectronicComponentsDuplication);
        }

        /// <summary>
        /// The handler is async void, so an exception would otherwise escape to the synchronization
        /// context; the catch logs it as a warning instead.
        /// </summary>
        private async void OnElectronicComponentMassEditDialogClose(
            ModalDialogClosedMessage<ComponentMassEditCloseMessage> message)
        {
            try
            {
                // An empty id list means nothing changed and nothing is reloaded.
                if (message.Parameters.UpdatedComponentIdList.Any())
                {
                    // Fewer than ten changed ids are refreshed row by row, and ten or more reload
                    // the whole grid; for example, 9 ids refresh nine rows, while 10 ids trigger
                    // RefreshAsync.
                    if (message.Parameters.UpdatedComponentIdList.Count() < 10)
                    {
                        await RefreshViewModels(message.Parameters.UpdatedComponentIdList.ToList());
                    }
                    else
                    {
                        this.RefreshAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, $"Exception in async method OnElectronicComponentMassEditDialogClose()");
            }
        }

        /// <summary>
        /// Device messages may arrive off the UI thread, so the re-check of the live jobs command
        /// is queued onto the dispatcher with BeginInvoke.
        /// </summary>
        private void DeviceMessageReceived(DeviceMessage deviceMessage)
        {
            this.uiServices.DispatcherService.BeginInvoke(() => {
                        this.selectComponentLiveJobsCommand.RaiseCanExecuteChanged();
                    });
        }

        private bool CanPrintLockingPlanMatrix()
        {
            // The matrix print needs a mechanics license, the print role and a philosophy other
            // than Foreign.
            return CanExecute() && this.IsLicensedForMechanic
                   && this.currentUserManager.CanExecute(LockingPlanActions.PrintLockingPlanMatrix)
                   && this.currentUserManager.GetCurrentLockingPlanPhilosophy() != Philosophy.Foreign;
        }

        private void DisableHierarchyNavigation(DisableVisualizationHierarchyMessage msg)
        {
            // Hierarchy editing stays enabled only while the visualization is not being edited.
            CanEditHierarchy = msg.Mode != Presentation.Common.Visualization.VisualizationMode.EditMode;
        }

        /// <summary>
        /// A null message or one for another grid is ignored. A null SelectiveRefreshList reloads
        /// the whole grid, while an empty list reaches RefreshViewModels and changes nothing.
        /// </summary>
        private async void RefreshGrid(RefreshViewMessage msg)
        {
            if (msg != null)
            {
                if (msg.GridName == "ElectronicComponentsGrid")
                {
                    if (msg.SelectiveRefreshList != null)
                    {
                        await RefreshViewModels(msg.SelectiveRefreshList.ToArray());
                    }
                    else
                    {
                        RefreshAsync();
                    }
                }
            }
        }

        /// <summary>
        /// Up to 50 modified entities are refreshed row by row, and more reload the whole grid; for
        /// example, 50 refreshes fifty rows and 51 triggers RefreshAsync. A null message or
        /// parameter, or an empty list, does nothing.
        /// </summary>
        private async void OnComponentFullJobsTransferClosed(ModalDialogClosedMessage<ComponentsFullJobsTransferViewModel> closedMessage)
        {
            if (closedMessage?.Parameters != null && closedMessage.Parameters.ModifiedEntityList.Count > 0)
            {
                if (closedMessage.Parameters.ModifiedEntityList.Count <= 50)
                {
                    await RefreshViewModels(closedMessage.Parameters.ModifiedEntityList);
                }
                else
                {
                    RefreshAsync();
                }
            }
        }

        /// <summary>
        /// Registered for the base transfer type, so every job transfer dialog that closes lands
        /// here; only live transfer view models cause a refresh, and then only for their single
        /// EntityId.
        /// </summary>
        private async void OnComponentLiveJobsTransferClosed(ModalDialogClosedMessage<JobTransferViewModelBase> closedMessage)
        {
            if (closedMessage?.Parameters is LiveJobsTransferViewModelBase componentLiveJobsTransferViewModel)
            {
                await RefreshViewModels(new[] { componentLiveJobsTransferViewModel.EntityId });
            }
        }

        /// <summary>
        /// A duplication that created nothing leaves the grid alone; any other count reloads the
        /// whole grid, because the new rows are not yet in the data.
        /// </summary>
        private void OnDuplicateComponentsClosed(ModalDialogClosedMessage<ComponentDuplicationCloseMessage> closedMessage)
        {
            if (closedMessage.Parameters.UpdatedComponentsCount == 0)
            {
                return;
            }

            RefreshAsync();
        }
        
        /// <summary>
        /// Only the row whose entity matches the dialog's Id is refreshed; a null message or
        /// parameter refreshes nothing.
        /// </summary>
        private void OnElectronicComponentDetailClosed(ModalDialogClosedMessage<ElectronicComponentViewModelForDetailBase> closedMessage)
        {
            if (closedMessage?.Parameters != null)
            {
                RefreshRowByEntityId(closedMessage.Parameters.Id);
            }
        }

        /// <summary>
        /// The status id and name lookup on the components manager is called on every close,
        /// whether or not the dialog returned parameters; only a close with parameters reloads the
        /// grid.
        /// </summary>
        private void OnComponentStatusListClosed(ModalDialogClosedMessage<ComponentStatusListViewModel> closedMessage)
        {
            this.componentsManager.GetComponentStatusIdsAndNames(true);
            if(closedMessage?.Parameters != null)
            {
                RefreshAsync();
            }
        }

        /// <summary>
        /// The status dialog shares this grid's components manager, unit of work and UI services.
        /// </summary>
        private ComponentStatusViewModel CreateEmptyComponentStatusViewModel()
        {
            return new ComponentStatusViewModel(this.componentsManager,
                                                this.unitOfWork,
                                                this.uiServices);
        }

        /// <summary>
        /// The base class loads rows through this override, so every full reload queries the
        /// current locking plan again.
        /// </summary>
        protected override IList<ElectronicComponentsGridRowViewModel> LoadData()
        {
            return LoadElectronicComponents();
        }
        
        private IList<ElectronicComponentsGridRowViewModel> LoadElectronicComponents()
        {
            // Components and job counts come from two separate queries for the same locking plan
            // id and are joined by component id in the loop below.
            IEnumerable<ElectronicComponentGridRowItem> componentGridRowItems =
                this.dataQuery.GetAllElectronicComponents(this.currentUserManager.GetCurrentLockingplanId());
            IDictionary<int?, Tuple<int, int>> unfinishedJobsCounts =
                this.dataQuery.GetAllUnfinishedJobsCount(this.currentUserManager.GetCurrentLockingplanId());

            var vms = new List<ElectronicComponentsGridRowViewModel>();
            foreach (ElectronicComponentGridRowItem ecepc in componentGridRowItems)
            {
                ElectronicComponentsGridRowViewModel vm = CreateEmptyViewModel();
                // Each tuple holds the pending count in Item1 and the transferred count in Item2.
                // A component with no entry in the dictionary keeps the row view model's initial
                // counts.
                Tuple<int, int> unfinshedJobsCount;
                if (unfinishedJobsCounts.TryGetValue(ecepc.ElectronicComponent.Id, out unfinshedJobsCount))
                {
                    vm.PendingJobs = unfinshedJobsCount.Item1;
                    vm.TransferredJobs = unfinshedJobsCount.Item2;
                }                
                // The counts are set before SetEntity, so the row already holds them when its
                // entity is assigned.
                vm.SetEntity(ecepc.ElectronicComponent, ecepc.EntryPoint);
                vms.Add(vm);
            }
            return vms;
        }

        /// <summary>
        /// Refreshes only rows already in Data whose Id appears in the list. Ids with no matching
        /// row are skipped, and nothing happens while no data has been loaded.
        /// </summary>
        protected async Task RefreshViewModels(ICollection<int> idsToRefresh)
        {
            if (idsToRefresh.Count == 0 || this.Data == null)
            {
                return;
            }

            // Each row is matched with Any over the id list, so the cost grows with rows times
            // ids; callers keep the list short, for example below 10 or at most 50.
            List<ElectronicComponentsGridRowViewModel> vmsToRefresh = this.Data
                                                                          .Where(
                                                                              vm =>
                                                                              idsToRefresh.Any(
                                                                                  id => id == vm.Id))
                                                                          .ToList();
            if (vmsToRefresh.Any())
            {
                // Rows are reloaded one after another, each awaited before the next starts, and a
                // change notification is raised on the row after its reload.
                foreach (ElectronicComponentsGridRowViewModel viewModel in vmsToRefresh)
                {
                    await viewModel.RefreshRowAsync();
                    viewModel.RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// A pending Focus with a positive cylinder code overrides the requested ids. Without one,
        /// the base class picks the rows to select.
        /// </summary>
        protected override IReadOnlyCollection<ElectronicComponentsGridRowViewModel> FindRowsToSelect(IReadOnlyCollection<int> idsToSelect)
        {
            if(this.Focus != null && this.Focus.CylinderCode.HasValue && this.Focus.CylinderCode.Value > 0)
            {
                // For example, Focus.CylinderCode 1234 selects the first row whose cylinder code
                // is 1234.
                ElectronicComponentsGridRowViewModel epcCylinder = this.Data.FirstOrDefault(
                    ecepc => ecepc.ElectronicComponentViewModel.CylinderCode == this.Focus.CylinderCode.Value
                          && this.Focus.CylinderCode.HasValue);

                // Cleared before the result is known, so the focus applies to a single selection
                // pass even when no row matches.
                this.Focus = null;
                if(epcCylinder != null)
                {
                    // Tells the base class to treat the matched row as the first row.
                    this.SetFirstRow = true;
                    return new[] { epcCylinder };
                }
                else
                {
                    // An unmatched cylinder code selects nothing, rather than falling back to the
                    // requested ids.
                    return new ElectronicComponentsGridRowViewModel[0];
                }
            }

            return base.FindRowsToSelect(idsToSelect);
        }

        /// <summary>
        /// Instead of an error dialog, an error info bar appears with a retry button; the retry
        /// view model carries this grid's name, the same name RefreshGrid checks, and the id to
        /// focus after reloading.
        /// </summary>
        protected override void OnDataLoadFailed(Exception e, int? idToFocus)
        {
            string infoBarText = "InfoBarMessageWithButton";
            var refreshViewModel = new RetryRefreshViewModel("ElectronicComponentsGrid", idToFocus, this.Logger)
                                       {
                                           Caption = ComponentsStrings.ComponentsGridLoadFailedInfoBarCaption,
                                           Message = ComponentsStrings.ComponentsPointsGridLoadFailedInfoBarMessage,
                                           ActionText = ComponentsStrings.ComponentsGridLoadFailedInfoBarButtonText
                                       };

            this.MessengerInstance.Send(OpenInfoBarMessage.CreateError(infoBarText, refreshViewModel));
        }

        /// <summary>
        /// Builds a row view model that shares this grid's managers, query and command bus; the
        /// entry point position manager is passed as null.
        /// </summary>
        protected override ElectronicComponentsGridRowViewModel CreateEmptyViewModel()
        {
            return new ElectronicComponentsGridRowViewModel(
                entryPointsManager: this.entryPointsManager,
                componentsManager: this.componentsManager,
                jobsManager: this.jobsManager,
                mediaManager: this.mediaManager,
                changeHandlerManager: this.changeHandlerManager,
                currentUserManager: this.currentUserManager,
                uiServices: this.uiServices,
                unitOfWork: this.unitOfWork,
                entryPointPositionManager: null,
                datesValidator: this.datesValidator,
                logger: Logger,
                dataQuery: dataQuery,
                commandBus: commandBus);
        }

        /// <summary>
        /// The base cleanup runs first, then every shell command registered in the constructor is
        /// unregistered, so the shell stops routing its commands to this grid.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();

            // Drops the live jobs command so this grid no longer holds it once cleaned up.
            this.selectComponentLiveJobsCommand = null;

            this.shellCommands.ModifyElectronicComponentCommand.UnregisterCommand();
            this.shellCommands.MassModifyElectronicComponentCommand.UnregisterCommand();
            this.shellCommands.ComponentsStatusListCommand.UnregisterCommand();
            this.shellCommands.ExportGridToXlsCommand.UnregisterCommand();
            this.shellCommands.GridPrintPreviewCommand.UnregisterCommand();
            this.shellCommands.SelectComponentLiveJobsCommand.UnregisterCommand();
            this.shellCommands.SelectComponentFullJobsCommand.UnregisterCommand();
            this.shellCommands.DuplicateElectronicComponentCommand.UnregisterCommand();
            this.shellCommands.PrintLockingplanMatrixCommand.UnregisterCommand();
            this.shellCommands.EditHierarchyCommand.UnregisterCommand();
            // Removes every messenger registration of this instance at once, so dialog-closed,
            // device and refresh messages stop reaching the handlers.
            this.MessengerInstance.Unregister(this);
        }

        /// <summary>
        /// False when no license is loaded; otherwise it reflects the license's mechanics flag,
        /// which CanPrintLockingPlanMatrix requires.
        /// </summary>
        public bool IsLicensedForMechanic => this.currentUserManager.CurrentLicense != null 
                                             && this.currentUserManager.CurrentLicense.IsMechanics;

        /// <summary>
        /// Only this class changes it, through the constructor and DisableHierarchyNavigation;
        /// derived classes can read it.
        /// </summary>
        protected bool CanEditHierarchy { get; private set; }
    }
}
