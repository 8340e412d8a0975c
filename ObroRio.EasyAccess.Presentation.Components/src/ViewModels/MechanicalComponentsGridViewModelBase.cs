/*
 * Shows the mechanical components of the current locking plan as grid rows, one row view model per
 * item returned by the grid query, each built with the services held here. The constructor checks
 * most dependencies, builds relay commands that mostly just send messenger messages to open
 * dialogs, export or print, and attaches them to the shell's shared commands. Each command is
 * gated by CanExecute or a single-selection check together with numeric rights checks on the
 * current user. Messenger subscriptions refresh one row or the whole grid when dialogs close, and
 * toggle whether the hierarchy may be edited. Cleanup detaches the seven shell commands, and a
 * one-shot Focus filter can redirect row selection after a load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Filters;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Visualization;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.LifeTimeScope;
using ObroRio.EasyAccess.Common.Localization.Presentation.Components;
using ObroRio.EasyAccess.Data.ReadStore.Components;
using ObroRio.EasyAccess.Data.WriteStore;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    /// <summary>
    /// Basic-class for all mechanical-components related grid-view-model implementations
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus, Philosophy.FocusPro)]
    public class MechanicalComponentsGridViewModelBase : ComponentGridViewModelBase<MechanicalComponentsGridRowViewModel>
    {
        /// <summary>
        /// These private services serve mainly to be handed on: every new row view model receives
        /// all five, _dataQuery also supplies the rows, and _uiServices also goes to the component
        /// status dialog's view model.
        /// </summary>
        private readonly IHierarchyLogic _hierarchyLogic;
        private readonly IEntryPointMapPositionManager _entryPointPositionManager;
        private readonly IMechanicalComponentsGridQuery _dataQuery;
        private readonly IUiServicesFacade _uiServices;
        private readonly ICommandBus _commandBus;
        /// <summary>
        /// Sometimes the grid is focused on a specific component. This filter is used then
        /// </summary>
        public MechanicalComponentFilter Focus { get; set; }

        #region Services

        /// <summary>
        /// An editing-scope-provider
        /// </summary>
        protected IEditingScopeProvider ScopeProvider { get; private set; }

        /// <summary>
        /// An IShellCommands instance.
        /// </summary>
        protected IShellCommands ShellCommands { get; private set; }

        /// <summary>
        /// An IEntryPointsManager instance.
        /// </summary>
        protected IEntryPointsManager EntryPointsManager { get; private set; }

        /// <summary>
        /// AN IComponentsManager instance.
        /// </summary>
        protected IComponentsManager ComponentsManager { get; private set; }

        /// <summary>
        /// An IJobManager instance.
        /// </summary>
        protected IJobManager JobsManager { get; private set; }

        /// <summary>
        /// An IMediaManager instance.
        /// </summary>
        protected IMediaManager MediaManager { get; private set; }

        /// <summary>
        /// An ICurrentUserManager instance.
        /// </summary>
        protected ICurrentUserManager CurrentUserManager { get; private set; }

        /// <summary>
        /// An IUnitOfWorkService instance.
        /// </summary>
        protected IUnitOfWorkService UnitOfWork { get; private set; }

        /// <summary>
        /// An IDatesValidator instance.
        /// </summary>
        protected IDatesValidator DatesValidator { get; private set; }

      #endregion Services

        /// <summary>
        /// Gets or sets a value that indicates whether hierarchy can be edited.
        /// </summary>
        protected bool CanEditHierarchy { get; private set; }

        /// <summary>
        /// Evaluated on each read, so it reflects the license at that moment and is false whenever
        /// no license is loaded. It gates matrix printing and is copied into each row as it is
        /// created.
        /// </summary>
        public bool IsLicensedForMechanic => CurrentUserManager.CurrentLicense != null && CurrentUserManager.CurrentLicense.IsMechanics;

        /// <summary>
        /// Double-clicking runs the shell's composite command, which executes the edit command
        /// registered in the constructor, so the double-click obeys the same single-selection rule.
        /// </summary>
        public override ICommand LeftMouseDoubleClickCommand => ShellCommands.ModifyMechanicalComponentCommand;

        /// <summary>
        /// Initializes a new instance of the MechanicalComponentsGridViewModelBase class.
        /// </summary>
        public MechanicalComponentsGridViewModelBase(
            IEntryPointsManager entryPointsManager,
            IComponentsManager componentsManager,
            IJobManager jobsManager,
            IMediaManager mediaManager,
            ICurrentUserManager currentUserManager,
            IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServices,
            IHierarchyLogic hierarchyLogic,
            IEntryPointMapPositionManager entryPointPositionManager,
            IShellCommands shellCommands,
            IDatesValidator datesValidator,
            ILogger logger,
            IEditingScopeProvider scopeProvider,
            IMechanicalComponentsGridQuery dataQuery,
            ICommandBus commandBus)
          : base(uiServices, shellCommands, logger)
        {
            // Only nine arguments are checked. jobsManager, entryPointPositionManager,
            // scopeProvider, dataQuery, uiServices and commandBus are stored as given, so a null
            // among them shows up only when it is first used.
            if (entryPointsManager == null)
            {
                throw new ArgumentNullException(nameof(entryPointsManager));
            }

            if (componentsManager == null)
            {
                throw new ArgumentNullException(nameof(componentsManager));
            }

            if (mediaManager == null)
            {
                throw new ArgumentNullException(nameof(mediaManager));
            }

            if (currentUserManager == null)
            {
                throw new ArgumentNullException(nameof(currentUserManager));
            }

            if (unitOfWork == null)
            {
                throw new ArgumentNullException(nameof(unitOfWork));
            }

            if (hierarchyLogic == null)
            {
                throw new ArgumentNullException(nameof(hierarchyLogic));
            }

            if (shellCommands == null)
            {
                throw new ArgumentNullException(nameof(shellCommands));
            }

            if (datesValidator == null)
            {
                throw new ArgumentNullException(nameof(datesValidator));
            }

            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }

            this.EntryPointsManager = entryPointsManager;
            this.ComponentsManager = componentsManager;
            this.JobsManager = jobsManager;
            this.MediaManager = mediaManager;
            this.CurrentUserManager = currentUserManager;
            this.UnitOfWork = unitOfWork;
            this.ShellCommands = shellCommands;
            this._hierarchyLogic = hierarchyLogic;
            this.DatesValidator = datesValidator;
            this.ScopeProvider = scopeProvider;
            this._dataQuery = dataQuery;
            _uiServices = uiServices;
            _commandBus = commandBus;

            // Hierarchy editing starts allowed; only DisableHierarchyNavigation changes the flag
            // afterwards.
            CanEditHierarchy = true;
            _entryPointPositionManager = entryPointPositionManager;

            // Each execution builds a fresh ComponentStatusViewModel, so the dialog never reuses
            // state from an earlier opening. Right 5007 is required on top of CanExecute.
            var changeComponentsStatusCommand = new SafeRelayCommand(
              () => this.MessengerInstance.Send(new OpenModalDialogMessage<ComponentStatusViewModel>("ComponentStatusList", this.CreateEmptyComponentStatusViewModel())),
              () => CanExecute() && CurrentUserManager.CanExecute(5007));

            // Single() throws unless SelectedItems holds exactly one row, so this action depends
            // on CanExecuteForSingleSelectedItem. The dialog receives the component's Id, and the
            // same Id comes back when it closes.
            var editComponentCommand = new SafeRelayCommand(
              () => this.MessengerInstance.Send(new OpenModalDialogMessage<MechanicalComponentsViewModelForDetailBase>("MechanicalComponentsDetail", this.SelectedItems.Single().MechanicalComponentViewModel.Id)),
              this.CanExecuteForSingleSelectedItem);

            // Export and print preview only broadcast a message; rights 5019 and 5018 respectively
            // decide whether they are offered.
            var exportGridToXlsCommand = new SafeRelayCommand(
              () => this.MessengerInstance.Send(new ExportGridToXlsMessage()),
              () => CanExecute() && CurrentUserManager.CanExecute(5019));

            var printPreviewGridCommand = new SafeRelayCommand(
              () => this.MessengerInstance.Send(new GridPrintPreviewMessage()),
              () => CanExecute() && CurrentUserManager.CanExecute(5018));

            // The condition is in CanPrintLockingPlanMatrix.
            var printLockingPlanMatrixCommand = new SafeRelayCommand(
              () => this.MessengerInstance.Send(new PrintLockingplanMatrixMessage()),
              this.CanPrintLockingPlanMatrix);

            var importFromCsv = new SafeRelayCommand(
              this.ImportFromCsv,
              this.CanImportFromCsv);

            // Opens the hierarchy editor with parameter 0. Unlike the other commands, its
            // condition does not include CanExecute(), only right 5040 and CanEditHierarchy.
            var editHierarchyCommand = new SafeRelayCommand(
              () => this.MessengerInstance.Send(new OpenModalDialogMessage<HierarchyViewModel>("HierarchyEdit", 0)),
              this.CanExecuteEditHierarchy);

            // Registering attaches each local command to the shell's shared command, so toolbar or
            // menu invocations reach this grid. Cleanup must unregister the same seven, or the
            // shell keeps executing this instance's commands.
            this.ShellCommands.ComponentsStatusListCommand.RegisterCommand(changeComponentsStatusCommand);
            this.ShellCommands.ExportGridToXlsCommand.RegisterCommand(exportGridToXlsCommand);
            this.ShellCommands.ModifyMechanicalComponentCommand.RegisterCommand(editComponentCommand);
            this.ShellCommands.GridPrintPreviewCommand.RegisterCommand(printPreviewGridCommand);
            this.ShellCommands.ImportFromCsvCommand.RegisterCommand(importFromCsv);
            this.ShellCommands.PrintLockingplanMatrixCommand.RegisterCommand(printLockingPlanMatrixCommand);
            this.ShellCommands.EditHierarchyCommand.RegisterCommand(editHierarchyCommand);

            // All three subscriptions use this instance as recipient. Component status closures
            // and component detail closures lead to different refreshes: the whole grid versus one
            // row.
            this.MessengerInstance.Register<ModalDialogClosedMessage<ComponentStatusListViewModel>>(this, this.OnComponentStatusListClosed);
            this.MessengerInstance.Register<ModalDialogClosedMessage<MechanicalComponentsViewModelForDetailBase>>(this, this.OnModifyMechanicalComponentClosed);
            this.MessengerInstance.Register<DisableVisualizationHierarchyMessage>(this, this.DisableHierarchyNavigation);
        }

        /// <summary>
        /// Reloads just the row of the edited component, found by the Id returned in the message
        /// parameters. With a null message or null parameters, nothing is refreshed.
        /// </summary>
        private void OnModifyMechanicalComponentClosed(ModalDialogClosedMessage<MechanicalComponentsViewModelForDetailBase> message)
        {
            if (message?.Parameters != null)
            {
                this.RefreshRowByEntityId(message.Parameters.Id);
            }
        }

        /// <summary>
        /// Combines right 5040 with the flag that DisableHierarchyNavigation maintains, so command
        /// availability follows the last visualization mode message received.
        /// </summary>
        private bool CanExecuteEditHierarchy()
        {
            return CurrentUserManager.CanExecute(5040) && this.CanEditHierarchy;
        }

        private bool CanImportFromCsv()
        {
            // CSV import is offered only for locking plans whose philosophy is Foreign,
            // together with right 5022.
            return this.CanExecute() && CurrentUserManager.CanExecute(5022) &&
                   CurrentUserManager.GetCurrentLockingPlanPhilosophy() == Philosophy.Foreign;
        }

        private bool CanPrintLockingPlanMatrix()
        {
            // Printing the locking-plan matrix needs a mechanics licence and right 15004, and is
            // offered only when the current locking plan's philosophy is not Foreign, the
            // opposite of the CSV import condition.
            return this.CanExecute() &&
                    this.IsLicensedForMechanic &&
                    CurrentUserManager.CanExecute(15004) &&
                    CurrentUserManager.GetCurrentLockingPlanPhilosophy() != Philosophy.Foreign;
        }

        private void ImportFromCsv()
        {
        }

        /// <summary>
        /// EditMode turns hierarchy editing off; any other mode turns it back on. For example, an
        /// EditMode message followed by any other mode leaves CanEditHierarchy true again.
        /// </summary>
        private void DisableHierarchyNavigation(DisableVisualizationHierarchyMessage msg)
        {
            if (msg.Mode == VisualizationMode.EditMode)
            {
                CanEditHierarchy = false;
                return;
            }

            CanEditHierarchy = true;
        }

        private void OnComponentStatusListClosed(ModalDialogClosedMessage<ComponentStatusListViewModel> closedMessage)
        {
            // invalidate the manager cache to reload the new states
            this.ComponentsManager.GetComponentStatusIdsAndNames(true);
            // The cache refresh above runs on every close, while the full grid reload runs only
            // when the dialog returned parameters.
            if (closedMessage?.Parameters != null)
            {
                // some states changed, reload the grid
                RefreshAsync();
            }
        }

        /// <summary>
        /// Only the shared services go in; the view model starts with no status loaded or selected
        /// by this class.
        /// </summary>
        private ComponentStatusViewModel CreateEmptyComponentStatusViewModel()
        {
            return new ComponentStatusViewModel(this.ComponentsManager, this.UnitOfWork, _uiServices);
        }

        /// <summary>
        /// Queries the rows for the current locking plan id and maps each item to a new row view
        /// model holding its mechanical component and entry point. Query order is kept; an empty
        /// query gives an empty list and thus an empty grid.
        /// </summary>
        private IList<MechanicalComponentsGridRowViewModel> LoadEntryPoints()
        {
            IEnumerable<MechanicalComponentGridRowItem> allMechanics = _dataQuery.GetAllMechanicalComponents(CurrentUserManager.GetCurrentLockingplanId());
            var returnValue = new List<MechanicalComponentsGridRowViewModel>();

            foreach (var mc in allMechanics)
            {
                var vm = CreateEmptyViewModel();
                vm.SetEntity(mc.MechanicalComponent, mc.EntryPoint);
                returnValue.Add(vm);
            }

            return returnValue;
        }


        /// <summary>
        /// This method will query the viewmodels of the implementing classes.
        /// </summary>
        protected override IList<MechanicalComponentsGridRowViewModel> LoadData()
        {
            // The base class calls this to load the grid's rows and calls OnDataLoadFailed when
            // loading fails.
            return LoadEntryPoints();
        }

        /// <summary>
        /// Shows an error info bar with a retry button instead of rethrowing. The retry view model
        /// is given the grid key and idToFocus, so the row to focus travels with the retry; the
        /// localized texts fill caption, message and button.
        /// </summary>
        protected override void OnDataLoadFailed(Exception e, int? idToFocus)
        {
            this.MessengerInstance.Send(OpenInfoBarMessage.CreateError(
              "InfoBarMessageWithButton",
              new RetryRefreshViewModel(
                "MechanicalComponentsGrid",
                idToFocus,
                this.Logger)
              {
                Caption = ComponentsStrings.ComponentsGridLoadFailedInfoBarCaption,
                Message = ComponentsStrings.ComponentsPointsGridLoadFailedInfoBarMessage,
                ActionText = ComponentsStrings.ComponentsGridLoadFailedInfoBarButtonText,
              }));
        }

        /// <summary>
        /// Creates view-model for a single data.
        /// Sets the initial values as defined
        /// </summary>
        protected override MechanicalComponentsGridRowViewModel CreateEmptyViewModel()
        {
            // Every row gets its own ViewModelParameters and the license flag as it stands at
            // creation time. A later license change does not update rows that already exist.
            return new MechanicalComponentsGridRowViewModel(
                EntryPointsManager, ComponentsManager, JobsManager, MediaManager, CurrentUserManager,
                _uiServices, UnitOfWork, _hierarchyLogic, _entryPointPositionManager, DatesValidator, Logger, _dataQuery, _commandBus, new ViewModelParameters())
                {
                  ShouldShowMechanicalKeys = IsLicensedForMechanic
                };
        }

        /// <summary>
        /// The base cleanup runs first, then each of the seven shell commands registered in the
        /// constructor is unregistered.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();

            ShellCommands.ComponentsStatusListCommand.UnregisterCommand();
            ShellCommands.ModifyMechanicalComponentCommand.UnregisterCommand();
            ShellCommands.ExportGridToXlsCommand.UnregisterCommand();
            ShellCommands.GridPrintPreviewCommand.UnregisterCommand();
            ShellCommands.ImportFromCsvCommand.UnregisterCommand();
            ShellCommands.PrintLockingplanMatrixCommand.UnregisterCommand();

            ShellCommands.EditHierarchyCommand.UnregisterCommand();
        }

        /// <summary>
        /// A pending Focus with a positive CylinderNumber takes priority over idsToSelect and is
        /// used only once, because Focus is cleared either way. For example, with CylinderNumber 12
        /// the row whose component Id is 12 is selected and SetFirstRow is set. If no row matches,
        /// nothing is selected and idsToSelect is ignored for this pass. A null, zero or negative
        /// number defers to the base selection by ids.
        /// </summary>
        protected override IReadOnlyCollection<MechanicalComponentsGridRowViewModel> FindRowsToSelect(IReadOnlyCollection<int> idsToSelect)
        {
            if (Focus?.CylinderNumber != null && Focus.CylinderNumber > 0)
            {
                MechanicalComponentsGridRowViewModel rowToSelect = this.Data.FirstOrDefault(ecepc => ecepc.MechanicalComponentViewModel.Id == Focus.CylinderNumber);
                Focus = null;

                if (rowToSelect != null)
                {
                    SetFirstRow = true;
                    return new[] { rowToSelect };
                }

                return new MechanicalComponentsGridRowViewModel[] { };
            }

            return base.FindRowsToSelect(idsToSelect);
        }
    }
}
