/*
 * Drives a grid of mechanical components, each shown together with its entry point. The
 * constructor checks and stores its services, builds one relay command per grid action and
 * registers each with the matching shared shell command. It also subscribes to messenger
 * notifications, and Cleanup unregisters the same seven commands after the base cleanup. Loading
 * goes through LoadData, which queries the current locking plan and wraps each component and entry
 * point pair in a row built by CreateEmptyViewModel. Most actions only send messenger messages,
 * such as modal dialogs, export or print, and each action's availability combines the base
 * CanExecute with a user permission check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.LifeTimeScope;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Components;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Data.ReadStore.Components;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels.Foreign
{
    /// <summary>
    /// Rows are MechanicalComponentEntryPointComponentsViewModel instances. The MechanicalComponent
    /// type argument is the entity type returned by GetEntity.
    /// </summary>
    public class MechanicalComponentsGridViewModelForeign : GridViewModelBase<MechanicalComponentEntryPointComponentsViewModel,Data.Model.Components.MechanicalComponent>
    {
        private readonly IHierarchyLogic hierarchyLogic;
        private readonly IEntryPointMapPositionManager entryPointPositionManager;
        private readonly IMechanicalComponentsGridQuery dataQuery;
        /// <summary>
        /// The command bus is passed on to every row view model that CreateEmptyViewModel builds.
        /// </summary>
        protected readonly Data.WriteStore.ICommandBus CommandBus;

        protected IEditingScopeProvider ScopeProvider { get; private set; }
        protected IShellCommands ShellCommands { get; private set; }
        protected IEntryPointsManager EntryPointsManager { get; private set; }
        protected IComponentsManager ComponentsManager { get; private set; }
        protected IJobManager JobsManager { get; private set; }
        protected IMediaManager MediaManager { get; private set; }
        protected ICurrentUserManager CurrentUserManager { get; private set; }
        protected IUnitOfWorkService UnitOfWork { get; private set; }
        protected IDatesValidator DatesValidator { get; private set; }

        protected bool CanEditHierarchy { get; private set; }
        /// <summary>
        /// This is false when there is no current licence at all. CanPrintLockingPlanMatrix reads
        /// it on each check. CreateEmptyViewModel copies it into ShouldShowMechanicalKeys only when
        /// a row is created, so rows built earlier keep their earlier value.
        /// </summary>
        public bool IsLicensedForMechanic => CurrentUserManager.CurrentLicense != null && CurrentUserManager.CurrentLicense.IsMechanics;
        /// <summary>
        /// A double-click goes through the shared shell command rather than a private one, so it
        /// reaches the modify command registered in the constructor and is subject to its
        /// single-selection and permission check.
        /// </summary>
        public override ICommand LeftMouseDoubleClickCommand
        {
            get { return ShellCommands.ModifyMechanicalComponentCommand; }
        }

        public MechanicalComponentsGridViewModelForeign(IEntryPointsManager entryPointsManager, IComponentsManager componentsManager,
            IJobManager jobsManager, IMediaManager mediaManager, ICurrentUserManager currentUserManager,
            IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices, IHierarchyLogic hierarchyLogic,
            IEntryPointMapPositionManager entryPointPositionManager, IShellCommands shellCommands, IDatesValidator datesValidator, ILogger logger,
             IEditingScopeProvider scopeProvider, IMechanicalComponentsGridQuery dataQuery, Data.WriteStore.ICommandBus commandBus)
            : base(uiServices, shellCommands, logger)
        {
            // Each check throws before any field is set or any command is registered. A failed
            // construction therefore leaves no shell command registrations and no messenger
            // subscriptions behind.
            if (entryPointsManager == null)
                throw new ArgumentNullException("entryPointsManager");
            if (componentsManager == null)
                throw new ArgumentNullException("componentsManager");
            if (mediaManager == null)
                throw new ArgumentNullException("mediaManager");
            if (currentUserManager == null)
                throw new ArgumentNullException("currentUserManager");
            if (unitOfWork == null)
                throw new ArgumentNullException("unitOfWork");
            if (hierarchyLogic == null)
                throw new ArgumentNullException("hierarchyLogic");
            if (shellCommands == null)
                throw new ArgumentNullException("shellCommands");
            if (datesValidator == null)
                throw new ArgumentNullException("datesValidator");
            if (logger == null)
                throw new ArgumentNullException("logger");

            EntryPointsManager = entryPointsManager;
            ComponentsManager = componentsManager;
            JobsManager = jobsManager;
            MediaManager = mediaManager;
            CurrentUserManager = currentUserManager;
            UnitOfWork = unitOfWork;
            ShellCommands = shellCommands;
            this.hierarchyLogic = hierarchyLogic;
            DatesValidator = datesValidator;
            ScopeProvider = scopeProvider;
            this.dataQuery = dataQuery;
            CommandBus = commandBus;
            // Starts true and is only switched off by a DisableVisualizationHierarchyMessage for
            // the map editing mode.
            CanEditHierarchy = true;
            this.entryPointPositionManager = entryPointPositionManager;

            // Every execution builds a fresh, empty ComponentStatusViewModel for the dialog keyed
            // "ComponentStatusList", so no state carries over between openings.
            var componentsStatusListCommand = new SafeRelayCommand(() =>
            {
                MessengerInstance.Send(new OpenModalDialogMessage<ComponentStatusViewModel>("ComponentStatusList", CreateEmptyComponentStatusViewModel()));
            }, () => CanExecute() && CurrentUserManager.CanExecute(ComponentsActions.ComponentStatusEdit));
            var modifyMechanicalComponentCommand = new SafeRelayCommand(() =>
            {
                // Single() throws unless exactly one item is selected.
                // CanModifyMechanicalComponent guards this through
                // CanExecuteForSingleSelectedItem.
                MessengerInstance.Send(new OpenModalDialogMessage<MechanicalComponentEntryPointComponentsViewModel>("MechanicalComponentsDetail", SelectedItems.Single()));
            }, CanModifyMechanicalComponent);
            var exportToXlsCommand = new SafeRelayCommand(() =>
            {
                MessengerInstance.Send(new ExportGridToXlsMessage());
            }, () => CanExecute() && CurrentUserManager.CanExecute(ComponentsActions.MechanicalComponentExportToXlsCsv));
            var gridPrintPreviewCommand = new SafeRelayCommand(() =>
            {
                MessengerInstance.Send(new GridPrintPreviewMessage());
            }, () => CanExecute() && CurrentUserManager.CanExecute(ComponentsActions.GridPrintPreview));
            var printLockingPlanMatrix = new SafeRelayCommand(() =>
            {
                MessengerInstance.Send(new PrintLockingplanMatrixMessage());
            }, CanPrintLockingPlanMatrix);
            var importFromCsvCommand = new SafeRelayCommand(ImportFromCsv, CanImportFromCsv);
            // The "HierarchyEdit" dialog is opened with 0 as its parameter, not with anything
            // taken from the selection.
            var editHierarchyCommand = new SafeRelayCommand(() => MessengerInstance.Send(new OpenModalDialogMessage<HierarchyViewModel>("HierarchyEdit", 0)), CanExecuteEditHierarchy);

            // Each local command becomes the implementation behind a shared shell command. Cleanup
            // must unregister exactly this set, or the shell would keep invoking this grid after
            // it is gone.
            ShellCommands.ComponentsStatusListCommand.RegisterCommand(componentsStatusListCommand);
            ShellCommands.ExportGridToXlsCommand.RegisterCommand(exportToXlsCommand);
            ShellCommands.ModifyMechanicalComponentCommand.RegisterCommand(modifyMechanicalComponentCommand);
            ShellCommands.GridPrintPreviewCommand.RegisterCommand(gridPrintPreviewCommand);
            ShellCommands.ImportFromCsvCommand.RegisterCommand(importFromCsvCommand);
            ShellCommands.PrintLockingplanMatrixCommand.RegisterCommand(printLockingPlanMatrix);
            ShellCommands.EditHierarchyCommand.RegisterCommand(editHierarchyCommand);

            // After the status list dialog closes, the component statuses are reloaded and the
            // grid may be refreshed.
            MessengerInstance.Register<ModalDialogClosedMessage<ComponentStatusListViewModel>>(this, OnComponentStatusListClosed);
            MessengerInstance.Register<DisableVisualizationHierarchyMessage>(this, DisableHierarchyNavigation);
        }

        /// <summary>
        /// Unlike the other checks, this one does not call the base CanExecute. It depends only on
        /// the HierarchyEdit permission and on the flag that DisableHierarchyNavigation sets from
        /// the map mode.
        /// </summary>
        private bool CanExecuteEditHierarchy()
        {
            return CurrentUserManager.CanExecute(ComponentsActions.HierarchyEdit) && CanEditHierarchy;
        }

        /// <summary>
        /// The single-selection requirement here is what keeps the Single() call in the modify
        /// command from throwing.
        /// </summary>
        private bool CanModifyMechanicalComponent()
        {
            return CanExecuteForSingleSelectedItem() && CurrentUserManager.CanExecute(ComponentsActions.MechanicalComponentsManagementUpdate);
        }

        private bool CanImportFromCsv()
        {
            // Import is only offered under the Foreign philosophy.
            return CanExecute()
                   && CurrentUserManager.CanExecute(ComponentsActions.MechanicalComponentsImportFromCsv)
                   && CurrentUserManager.GetCurrentLockingPlanPhilosophy() == Philosophy.Foreign;
        }

        private bool CanPrintLockingPlanMatrix()
        {
            // Printing the matrix needs the mechanic licence and is offered under every philosophy
            // except Foreign, the reverse of the import rule.
            return CanExecute() && IsLicensedForMechanic && CurrentUserManager.CanExecute(LockingPlanActions.PrintLockingPlanMatrix) &&
                   CurrentUserManager.GetCurrentLockingPlanPhilosophy() != Philosophy.Foreign;
        }

        private void ImportFromCsv()
        {
        }

        private void DisableHierarchyNavigation(DisableVisualizationHierarchyMessage msg)
        {
            // Hierarchy editing is off only while the map is being edited; any other visualization
            // mode turns it back on.
            if (msg.Mode == Presentation.Common.Visualization.VisualizationMode.EditMode)
                CanEditHierarchy = false;
            else
                CanEditHierarchy = true;
        }

        /// <summary>
        /// The status ids and names are requested again each time the dialog closes. The grid
        /// itself refreshes only when the message and its Parameters are both non-null, so a close
        /// with no parameters leaves the rows as they were.
        /// </summary>
        private void OnComponentStatusListClosed(ModalDialogClosedMessage<ComponentStatusListViewModel> closedMessage)
        {
            ComponentsManager.GetComponentStatusIdsAndNames(true);

            if (closedMessage != null && closedMessage.Parameters != null)
                RefreshAsync();
        }

        private ComponentStatusViewModel CreateEmptyComponentStatusViewModel()
        {
            return new ComponentStatusViewModel(ComponentsManager, UnitOfWork, UiServices);
        }

        /// <summary>
        /// The result holds one row per pair returned for the locking plan that is current at load
        /// time. An empty query result yields an empty list rather than null.
        /// </summary>
        private IList<MechanicalComponentEntryPointComponentsViewModel> LoadEntryPoints()
        {
            var mechanicalComponentsWithEntryPoints = dataQuery.GetAllMechanicalComponents(CurrentUserManager.GetCurrentLockingplanId());
            var entryPointsComponents = new List<MechanicalComponentEntryPointComponentsViewModel>();
            foreach (var mechanicalComponentsWithEntryPoint in mechanicalComponentsWithEntryPoints)
            {
                MechanicalComponentEntryPointComponentsViewModel dependent = CreateEmptyViewModel();
                // SetEntity receives both the component and its entry point, so each row carries
                // both parts of the query result.
                dependent.SetEntity(mechanicalComponentsWithEntryPoint.MechanicalComponent, mechanicalComponentsWithEntryPoint.EntryPoint);
                entryPointsComponents.Add(dependent);
            }
            return entryPointsComponents;
        }
        
        /// <summary>
        /// The base class calls this to fill the grid. It only delegates to LoadEntryPoints.
        /// </summary>
        protected override IList<MechanicalComponentEntryPointComponentsViewModel> LoadData()
        {
            return LoadEntryPoints();
        }

        protected override void OnDataLoadFailed(Exception e, int? idToFocus)
        {
            // This is the key of the info bar variant that shows a retry button, which matches the
            // ActionText set below.
            var message = "InfoBarMessageWithButton";
            // The retry view model is keyed to this grid and holds idToFocus, so a retry can
            // refocus the row that was selected before the failure.
            var parameter = new RetryRefreshViewModel("MechanicalComponentsGrid", idToFocus, Logger);
            // The caption, message and button text all come from the localized ComponentsStrings
            // resources.
            parameter.Caption = ComponentsStrings.ComponentsGridLoadFailedInfoBarCaption;
            parameter.Message = ComponentsStrings.ComponentsPointsGridLoadFailedInfoBarMessage;
            parameter.ActionText = ComponentsStrings.ComponentsGridLoadFailedInfoBarButtonText;
            // CreateError marks the info bar as an error. The exception e itself is not put into
            // the message.
            MessengerInstance.Send(OpenInfoBarMessage.CreateError(message, parameter));
        }

        /// <summary>
        /// All rows share this grid's services. Each row gets its own new ViewModelParameters, and
        /// ShouldShowMechanicalKeys is fixed from the licence as it stands at creation.
        /// </summary>
        protected override MechanicalComponentEntryPointComponentsViewModel CreateEmptyViewModel()
        {
            return new MechanicalComponentEntryPointComponentsViewModel(EntryPointsManager, ComponentsManager,
                JobsManager, MediaManager, CurrentUserManager, UiServices, UnitOfWork, hierarchyLogic, entryPointPositionManager
                , DatesValidator, Logger, CommandBus, new ViewModelParameters())
            {
                ShouldShowMechanicalKeys = IsLicensedForMechanic
            };
        }

        /// <summary>
        /// The base cleanup runs first, and then each of the seven shell commands registered in the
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
        /// A single entity is fetched with its details through ComponentsManager by id, instead of
        /// through the list query that LoadData uses.
        /// </summary>
        protected override Data.Model.Components.MechanicalComponent GetEntity(int id)
        {
            return ComponentsManager.GetMechanicalComponentWithDetails(id);
        }
    }
}
