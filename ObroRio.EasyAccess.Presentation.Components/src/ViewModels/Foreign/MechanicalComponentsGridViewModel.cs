/*
 * Drives the mechanical components grid used when the current locking plan follows the Foreign
 * philosophy. The constructor builds the add, modify, delete, reorder, CSV import and grid export
 * commands, hangs them on the shared shell commands and subscribes to the dialog-closed messages.
 * Add, modify and reorder open modal dialogs through the messenger, and when those dialogs close
 * the grid refreshes one row or reloads everything. Delete and import run directly against the
 * managers and services, then update the grid. Cleanup must run when the grid goes away, since it
 * detaches the shell commands and restores the export caption.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.LifeTimeScope;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.ImportExport.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common.Ribbon;
using ObroRio.EasyAccess.Common.Localization.Presentation.Components.MechanicalComponent;
using ObroRio.EasyAccess.Common.Localization.Presentation.Import;
using ObroRio.EasyAccess.Presentation.Common;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.ReadStore.Components;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Presentation.Components.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels.Foreign
{
    [PhilosophySpecific(Philosophy.Foreign)]
    public class MechanicalComponentsGridViewModel : MechanicalComponentsGridViewModelForeign
    {
        /// <summary>
        /// Kept for building row and detail view models. LoadData, GetEntity and the reorder dialog
        /// use the base ComponentsManager property instead.
        /// </summary>
        private readonly IComponentsManager componentsManager;

        private readonly IHierarchyLogic hierarchyLogic;

        /// <summary>
        /// Takes a target path and is exposed through ExportDataCommand for binding. It is not
        /// registered with the shell commands, so Cleanup has nothing to undo for it.
        /// </summary>
        private readonly SafeRelayCommand<string> exportDataCommand;
        private readonly IExportService exportService;
        private readonly IImportService importService;
        public ICommand ExportDataCommand { get { return exportDataCommand; } }
        private readonly IEntryPointMapPositionManager entryPointPositionManager;

        public MechanicalComponentsGridViewModel(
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
            IExportService exportService,
            IImportService importService,
            IMechanicalComponentsGridQuery dataQuery,
            ICommandBus commandBus)
            : base(entryPointsManager, componentsManager, jobsManager, mediaManager, currentUserManager, unitOfWork, uiServices, hierarchyLogic, entryPointPositionManager, shellCommands, datesValidator, logger, scopeProvider, dataQuery, commandBus)
        {
            this.componentsManager = componentsManager;
            this.exportService = exportService;
            this.importService = importService;
            this.hierarchyLogic = hierarchyLogic;
            this.entryPointPositionManager = entryPointPositionManager;
            // The lambda calls the factory on every execution, so each reorder dialog gets a fresh
            // ComponentReorderViewModel. The dialog is addressed by the key "ComponentReorder".
            var reorderCommand = new SafeRelayCommand(() => MessengerInstance.Send(new OpenModalDialogMessage<ComponentReorderViewModel>("ComponentReorder", CreateEmptyComponentReorderViewModel())), CanReorder);
            // Add opens the detail dialog with a blank model, while modify loads the one selected
            // row. Both use the "MechanicalComponentsDetail" key, so one closed-message handler
            // serves both.
            var addCommand = new SafeRelayCommand(() => MessengerInstance.Send(new OpenModalDialogMessage<MechanicalComponentsViewModelForDetailBase>("MechanicalComponentsDetail", CreatedForNewItem())), CanAddMechanicalComponent);
            var modifyCommand = new SafeRelayCommand(() => MessengerInstance.Send(new OpenModalDialogMessage<MechanicalComponentsViewModelForDetailBase>("MechanicalComponentsDetail", CreatedFromFocusedItem())), CanModifyMechanicalComponent);
            var deleteCommand = new SafeRelayCommand(DeleteMechanicalComponent, CanDeleteMechanicalComponent);
            var importFromCsvCommand = new SafeRelayCommand(ImportFromCsv, CanImportFromCsv);
            // This command exports nothing itself. It only sends ExportGridToXlsMessage, and
            // whoever receives that message writes the file.
            var exportToCsvCommand = new SafeRelayCommand(() =>MessengerInstance.Send(new ExportGridToXlsMessage()), CanExportToCsv);
            exportDataCommand = new SafeRelayCommand<string>(ExportData, Logger);
            // Each RegisterCommand attaches this instance's command to a shared shell command.
            // They stay attached until Cleanup calls UnregisterCommand.
            ShellCommands.ComponentReorderCommand.RegisterCommand(reorderCommand);
            ShellCommands.AddMechanicalComponentCommand.RegisterCommand(addCommand);
            ShellCommands.ModifyMechanicalComponentCommand.RegisterCommand(modifyCommand);
            ShellCommands.DeleteMechanicalComponentCommand.RegisterCommand(deleteCommand);
            ShellCommands.ImportFromCsvCommand.RegisterCommand(importFromCsvCommand);
            ShellCommands.ExportGridToXlsCommand.RegisterCommand(exportToCsvCommand);
            // The caption changes only when the shell command is a CommandWrapper. Cleanup resets
            // it to the plain XLS caption.
            var commandWrapper = ShellCommands.ExportGridToXlsCommand as CommandWrapper;
            if (commandWrapper != null)
            {
                commandWrapper.Caption = RibbonStrings.ExportGridToXlsCsvCaption;
            }

            // Both subscriptions use this instance as recipient, so they are tied to this view
            // model's messenger registration.
            MessengerInstance.Register<ModalDialogClosedMessage<ComponentReorderViewModel>>(this, OnComponentReorderClosed);

            MessengerInstance.Register<ModalDialogClosedMessage<MechanicalComponentsViewModelForDetailBase>>(this, OndMechanicalComponentDetailClosed);
        }

        private void OnComponentReorderClosed(ModalDialogClosedMessage<ComponentReorderViewModel> message)
        {
            // Only a message that carries Parameters triggers a reload. A null message or null
            // Parameters leaves the grid as it is.
            if (message?.Parameters != null)
            {
                RefreshAsync();
            }
        }

        private ComponentReorderViewModel CreateEmptyComponentReorderViewModel()
        {
            return new ComponentReorderViewModel(ComponentsManager, UnitOfWork, UiServices, Logger);
        }

        private void OndMechanicalComponentDetailClosed(ModalDialogClosedMessage<MechanicalComponentsViewModelForDetailBase> message)
        {
            if (message?.Parameters != null)
            {
                // A non-zero Id refreshes only that row. For example, editing component 42 calls
                // RefreshRowByEntityId(42), while an Id of 0 falls through to a full asynchronous
                // reload.
                if (message.Parameters.Id!=0)
                {
                    this.RefreshRowByEntityId(message.Parameters.Id);
                }
                else
                {
                    RefreshAsync();
                }
                
            }
        }

        private bool CanAddMechanicalComponent()
        {
            // Add, import, export and reorder require both the capability and a Foreign locking plan,
            // since this grid is registered only for that plan type.
            return CanExecute()
                   && CurrentUserManager.CanExecute(ComponentsActions.MechanicalComponentsManagementCreate) 
                   && CurrentUserManager.GetCurrentLockingPlanPhilosophy() == Philosophy.Foreign;
        }

        /// <summary>
        /// Unlike the add, delete, import, export and reorder guards, this one checks no locking
        /// plan philosophy. It needs exactly one selected row, which CreatedFromFocusedItem relies
        /// on when it calls Single.
        /// </summary>
        private bool CanModifyMechanicalComponent()
        {
            return
                CanExecuteForSingleSelectedItem()
                && CurrentUserManager.CanExecute(ComponentsActions.MechanicalComponentsManagementUpdate);
        }

        private bool CanDeleteMechanicalComponent()
        {
            // Requires the base check over every selected row, the delete right and a Foreign
            // locking plan.
            return CanExecuteForAllSelectedItems()
                   && CurrentUserManager.CanExecute(ComponentsActions.MechanicalComponentsManagementDelete)
                   && CurrentUserManager.GetCurrentLockingPlanPhilosophy() == Philosophy.Foreign;
        }

        private bool CanImportFromCsv()
        {
            return CanExecute()
                  && CurrentUserManager.CanExecute(ComponentsActions.MechanicalComponentsImportFromCsv)
                  && CurrentUserManager.GetCurrentLockingPlanPhilosophy() == Philosophy.Foreign;
        }

        private bool CanExportToCsv()
        {
            return CanExecute()
                && CurrentUserManager.CanExecute(ComponentsActions.MechanicalComponentExportToXlsCsv)
                && CurrentUserManager.GetCurrentLockingPlanPhilosophy() == Philosophy.Foreign;
        }

        private bool CanReorder()
        {
            return CanExecute()
                    && CurrentUserManager.CanExecute(ComponentsActions.MechanicalComponentReorder)
                    && CurrentUserManager.GetCurrentLockingPlanPhilosophy() == Philosophy.Foreign;
        }
        /// <summary>
        /// The service reports through its Message. The text is shown only when its ToString result
        /// is non-empty, so a silent export shows no box.
        /// </summary>
        private void ExportData(string path)
        {
            exportService.ExportMechanicalComponents(path, BusyService);
            if (!string.IsNullOrEmpty(exportService.Message.ToString()))
            {
                UiServices.MessageBoxService.ShowMessage(exportService.Message.ToString());
            }
        }

        /// <summary>
        /// The user must answer Yes. Any other result returns before anything is read or changed.
        /// </summary>
        private void DeleteMechanicalComponent()
        {
            if (UiServices.MessageBoxService.ShowMessage(MechanicalComponentStrings.MechanicalComponentDeleteConfirmation,
                MechanicalComponentStrings.MechanicalComponentDeleteConfirmationHeader, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }

            // Copies the selection because SelectedItems is cleared later, while this list is
            // still needed to remove the rows from Data.
            List<MechanicalComponentEntryPointComponentsViewModel> itemsToDelete = SelectedItems.ToList();

            // The unit of work and the components manager are resolved inside the working scope.
            // That way the deletions and the one SaveChanges call run on the same scoped session,
            // not on the grid's own.
            using (ScopeProvider.BeginWorkingScope())
            {
                IUnitOfWorkService sessionScope = ScopeProvider.Resolve<IUnitOfWorkService>();

                IComponentsManager componentsManagerScope = ScopeProvider.Resolve<IComponentsManager>();

                // Every item is validated before any is deleted. The first invalid one shows its
                // errors and aborts the whole batch, so either all selected rows are attempted or
                // none.
                foreach (MechanicalComponentEntryPointComponentsViewModel dataItem in itemsToDelete)
                {
                    var result = componentsManagerScope.CanDeleteMechanicalComponent(dataItem.Entity);
                    if (!result.IsValid)
                    {
                        // Each validation error goes on its own line in a single message box.
                        string nessages = string.Join(Environment.NewLine, result.EntityValidationErrors);
                        UiServices.MessageBoxService.ShowMessage(nessages);
                        return;
                    }
                }

                try
                {
                    // Deletes by Id, then saves once. If a delete or the save throws, the catch
                    // reverts the entity of every item in the batch, logs the error and shows the
                    // failure text.
                    itemsToDelete.ForEach(c => componentsManagerScope.DeleteMechanicalComponent(c.Id));

                    sessionScope.SaveChanges();
                }
                catch (Exception ex)
                {
                    Logger.Error("Mechanical Component delete failed. {0}", ex.Message);

                    itemsToDelete.ForEach(c => componentsManagerScope.RevertChangesOnMechanicalComponent(c.Entity));

                    UiServices.MessageBoxService.ShowMessage(MechanicalComponentStrings.MechanicalComponentDeleteFailed);
                    return;
                }
            }

            // Reached only after a successful save. The grid is changed locally rather than
            // reloaded.
            SelectedItems.Clear();

            // The using covers the foreach as its only statement, so change notifications from the
            // removals are postponed until the whole batch is done.
            using (Data.PostponeEvents())

                foreach (MechanicalComponentEntryPointComponentsViewModel viewModel in itemsToDelete)
                {
                    Data.Remove(viewModel);
                }

            UiServices.MessageBoxService.ShowMessage(MechanicalComponentStrings.MechanicalComponentDeleteSuccess);
        }

        /// <summary>
        /// Lets the user pick a CSV file, checks it exists, imports it into the current locking
        /// plan and reloads the grid.
        /// </summary>
        private void ImportFromCsv()
        {
            // Builds the dialog filter by placing the localized word for files into the CSV filter
            // format string.
            UiServices.FileService.Filter = string.Format(ObroRio.EasyAccess.Common.Localization.Presentation.Common.CommonStrings.CSVFileFilter, ObroRio.EasyAccess.Common.Localization.Presentation.Common.CommonStrings.Files);
            // Any result other than OK, such as a cancel, ends the import without a message.
            if (UiServices.FileService.ShowOpenDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            if (!UiServices.FileService.Exists(UiServices.FileService.FileName))
            {
                UiServices.MessageBoxService.ShowMessage(ImportStrings.ImportFileNotExists);
            }
            else
            {
                // Imports into the locking plan returned by GetCurrentLockingplanId, using
                // BusyService for progress. The grid reloads whether or not the service left a
                // message.
                importService.ImportMechanicalComponentFromCsvFile(UiServices.FileService.FileName, CurrentUserManager.GetCurrentLockingplanId(), BusyService);
                if (!string.IsNullOrEmpty(importService.Message.ToString()))
                {
                    UiServices.MessageBoxService.ShowMessage(importService.Message.ToString());
                }

                RefreshAsync();
            }
        }



        /// <summary>
        /// Builds a row view model with a new ViewModelParameters. LoadData calls it once per row.
        /// </summary>
        protected override MechanicalComponentEntryPointComponentsViewModel CreateEmptyViewModel()
        {
            return new MechanicalComponentEntryPointComponentsViewModel(
                EntryPointsManager, componentsManager, JobsManager, MediaManager, CurrentUserManager, UiServices, UnitOfWork, hierarchyLogic, entryPointPositionManager, DatesValidator, Logger, CommandBus, new ViewModelParameters());
        }

        /// <summary>
        /// Turns each (component, entry point) tuple into one row. An empty sequence from the
        /// manager gives an empty grid.
        /// </summary>
        protected override IList<MechanicalComponentEntryPointComponentsViewModel> LoadData()
        {
            IEnumerable<Tuple<MechanicalComponent, EntryPoint>> data = ComponentsManager.GetAllMechanicalComponentsWithEntryPoints();

            var returnData = new List<MechanicalComponentEntryPointComponentsViewModel>();
            foreach (Tuple<MechanicalComponent, EntryPoint> tuple in data)
            {
                var viewModel = CreateEmptyViewModel();
                // Note the order: the entry point (Item2) goes first and the component (Item1)
                // second.
                viewModel.SetEntities(tuple.Item2, tuple.Item1, null);
                returnData.Add(viewModel);
            }
            return returnData;
        }



        /// <summary>
        /// Single throws unless exactly one row is selected. The modify command's guard makes sure
        /// of that before this runs.
        /// </summary>
        private MechanicalComponentsViewModelForDetailBase CreatedFromFocusedItem()
        {
            var model = new MechanicalComponentsViewModelForDetailBase(UnitOfWork, UiServices, EntryPointsManager, componentsManager, JobsManager, MediaManager, CurrentUserManager, hierarchyLogic, entryPointPositionManager, DatesValidator, Logger, CommandBus, null);
            model.SetEntity(SelectedItems.Single().Entity);
            return model;
        }

        private MechanicalComponentsViewModelForDetailBase CreatedForNewItem()
        {
            return new MechanicalComponentsViewModelForDetailBase(UnitOfWork, UiServices, EntryPointsManager, componentsManager, JobsManager, MediaManager, CurrentUserManager, hierarchyLogic, entryPointPositionManager, DatesValidator, Logger, CommandBus, null);
        }

        /// <summary>
        /// Rather than a plain error box, this shows an error info bar whose button drives a
        /// RetryRefreshViewModel. That model carries the "MechanicalComponentsGrid" key and the row
        /// id to focus after a retry.
        /// </summary>
        protected override void OnDataLoadFailed(Exception e, int? idToFocus)
        {
            var caption = MechanicalComponentStrings.MechanicalComponentGridLoadFailedInfoBarCaption;
            var msg = MechanicalComponentStrings.MechanicalComponentGridLoadFailedInfoBarMessage;
            var btnText = MechanicalComponentStrings.MechanicalComponentGridLoadFailedInfoBarButtonText;
            var refresh = new RetryRefreshViewModel("MechanicalComponentsGrid", idToFocus, Logger)
            {
                Caption = caption,
                Message = msg,
                ActionText = btnText
            };


            MessengerInstance.Send(OpenInfoBarMessage.CreateError("InfoBarMessageWithButton", refresh));
        }

        /// <summary>
        /// Loads a single component by id with its details, not the list query used by LoadData.
        /// </summary>
        protected override MechanicalComponent GetEntity(int id)
        {

            return ComponentsManager.GetMechanicalComponentWithDetails(id);
        }

        /// <summary>
        /// The base cleanup runs first. Then each shell command registered in the constructor is
        /// detached, and the export caption reverts to the XLS-only text so other screens don't
        /// show the CSV wording.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();

            ShellCommands.AddMechanicalComponentCommand.UnregisterCommand();
            ShellCommands.ModifyMechanicalComponentCommand.UnregisterCommand();
            ShellCommands.DeleteMechanicalComponentCommand.UnregisterCommand();
            ShellCommands.ImportFromCsvCommand.UnregisterCommand();
            ShellCommands.ExportGridToXlsCommand.UnregisterCommand();
            ShellCommands.ComponentReorderCommand.UnregisterCommand();
            var commandWrapper = ShellCommands.ExportGridToXlsCommand as CommandWrapper;
            if (commandWrapper != null)
            {
                commandWrapper.Caption = RibbonStrings.ExportGridToXlsCaption;
            }
        }
    }
}
