/*
 * Shows the foreign media of the current locking plan as a grid of expandable view models and
 * wires the shell's ribbon commands to it. The constructor registers the reorder, add, delete, CSV
 * import and grid export commands with ShellCommands and swaps the export caption; Cleanup
 * unregisters them and restores the caption. Add and reorder open modal dialogs through messenger
 * messages with freshly built view models, and a closed reorder dialog that carries parameters
 * triggers a grid refresh. Deletion validates every selected medium before deleting any, inside a
 * separate working scope, and then removes the deleted rows from Data directly rather than
 * reloading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.LifeTimeScope;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common.Ribbon;
using ObroRio.EasyAccess.Common.Localization.Presentation.Import;
using ObroRio.EasyAccess.Common.Localization.Presentation.Media;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.AccessRights;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.ImportExport.Services;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Media.ViewModels.Common;
using ObroRio.EasyAccess.Reporting.Services;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Foreign
{
    [PhilosophySpecific(Philosophy.Foreign)]
    public class MediaGridViewModel : MediaGridViewModelBase<MediumExpandableViewModel>
    {
        private readonly SafeRelayCommand addMediaCommand;
        private readonly SafeRelayCommand deleteMediumCommand;
        private readonly SafeRelayCommand importFromCsvCommand;
        private readonly SafeRelayCommand designationReorderCommand;
        private readonly SafeRelayCommand exportGridToXlsCsvCommand;
        private readonly ICurrentUserManager currentUserManager;
        private readonly IForeignMediaManager foreignMediaManager;

        /// <summary>
        /// Provides the working scope from which DeleteMedia resolves its own unit of work and
        /// media manager.
        /// </summary>
        private readonly IEditingScopeProvider scopeProvider;

        /// <summary>
        /// Exposed through ExportDataCommand with the target path as its parameter; unlike the
        /// other commands it is not registered with ShellCommands.
        /// </summary>
        private readonly SafeRelayCommand<string> exportDataCommand;
        private readonly IExportService exportService;
        private readonly IImportService importService;
        private readonly ICommandBus commandBus;

        public MediaGridViewModel(
            IForeignMediaManager foreignMediaManager,
            IComponentsManager componentsManager,
            IAccessRightsManager accessRightsManager,
            IPeopleManager peopleManager,
            IJobManager jobManager,
            IChangeHandlerManager changeHandlerManager,
            IPersonReportManager personReportManager,
            ICurrentUserManager currentUserManager,
            IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServices,
            IShellCommands shellCommands,
            ILogger logger,
            IDatesValidator datesValidator,
            IPelriRel pelriRel,
            IMediaBusinessLogic mediaBusinessLogic,
            // Entity manager must be passed since it is used for working scope 
            IEditingScopeProvider scopeProvider,
            IExportService exportService,
            IImportService importService,
            ICommandBus commandBus,
            IInfoBarService infoBarService)
            : base(
                foreignMediaManager, componentsManager, accessRightsManager, peopleManager, jobManager,
                changeHandlerManager, personReportManager, currentUserManager, unitOfWork, uiServices, shellCommands,
                logger, datesValidator, pelriRel, mediaBusinessLogic, infoBarService)
        {
            this.scopeProvider = scopeProvider;
            ShellCommands = shellCommands;
            this.currentUserManager = currentUserManager;
            this.foreignMediaManager = foreignMediaManager;
            this.exportService = exportService;
            this.importService = importService;
            this.commandBus = commandBus;

            exportDataCommand = new SafeRelayCommand<string>(ExportData, Logger);

            // Each execution builds a new DesignationReorderViewModel, so the dialog never carries
            // state over from an earlier session; the command is enabled only when the base
            // CanExecute passes and the user holds the DesignationReorder right.
            designationReorderCommand = new SafeRelayCommand(
                () =>
                    MessengerInstance.Send(
                        new OpenModalDialogMessage<DesignationReorderViewModel>(
                            "DesignationReorder", CreateEmptyDesignationReorderViewModel())),
                                    () => CanExecute() && this.currentUserManager.CanExecute(MediaActions.DesignationReorder));
            ShellCommands.DesignationReorderCommand.RegisterCommand(designationReorderCommand);


            // The add dialog likewise gets a fresh MediumViewModel on each execution; CanAddMedium
            // adds the create right and the Foreign philosophy check.
            addMediaCommand = new SafeRelayCommand(
                () =>
                    MessengerInstance.Send(
                        new OpenModalDialogMessage<MediumViewModel>(
                            "MediumDetail", CreateEmptyMediumViewModel())),
                () => CanAddMedium());
            ShellCommands.AddMediaCommand.RegisterCommand(addMediaCommand);

            deleteMediumCommand = new SafeRelayCommand(DeleteMedia, () => CanDeleteMedia());
            ShellCommands.DeleteMediaCommand.RegisterCommand(deleteMediumCommand);

            // Import and export follow the same guard pattern: the base CanExecute plus a
            // per-action right of the current user.
            importFromCsvCommand = new SafeRelayCommand(
                ImportFromCsv,
                () => CanExecute() && this.currentUserManager.CanExecute(MediaActions.ImportFromCsv));
            ShellCommands.ImportFromCsvCommand.RegisterCommand(importFromCsvCommand);

            exportGridToXlsCsvCommand = new SafeRelayCommand(
                () => MessengerInstance.Send(new ExportGridToXlsMessage()),
                () => CanExecute() && this.currentUserManager.CanExecute(MediaActions.ExportGridToXlsCsv));
            ShellCommands.ExportGridToXlsCommand.RegisterCommand(exportGridToXlsCsvCommand);
            // The caption is switched to the CSV variant only when the shell command is a
            // CommandWrapper; Cleanup restores the plain caption the same way.
            var cmd = ShellCommands.ExportGridToXlsCommand as CommandWrapper;
            if (cmd != null)
                cmd.Caption = RibbonStrings.ExportGridToXlsCsvCaption;

            // Subscribes to reorder dialog closings so that a saved reorder refreshes this grid.
            MessengerInstance.Register<ModalDialogClosedMessage<DesignationReorderViewModel>>(this, OnDesignationReorderClosed);
        }

        /// <summary>
        ///     Export data command.
        /// </summary>
        public ICommand ExportDataCommand
        {
            get { return exportDataCommand; }
        }

        /// <summary>
        /// Builds a row view model without an entity; LoadData calls SetEntity on each one
        /// afterwards.
        /// </summary>
        protected override MediumExpandableViewModel CreateEmptyViewModel()
        {
            return new MediumExpandableViewModel(
                foreignMediaManager, ComponentsManager, AccessRightsManager, PeopleManager, JobManager, ChangeHandlerManager,
                UnitOfWork, UiServices, DatesValidator, Logger, MediaBusinessLogic);
        }

        /// <summary>
        /// Unlike the row view model, the dialog view model also receives the command bus and the
        /// current user manager.
        /// </summary>
        private MediumViewModel CreateEmptyMediumViewModel()
        {
            return new MediumViewModel(
                foreignMediaManager, ComponentsManager, PeopleManager, JobManager, ChangeHandlerManager,
                UnitOfWork, UiServices, DatesValidator, commandBus, currentUserManager, Logger, MediaBusinessLogic);
        }

        /// <summary>
        /// The reorder dialog shares this grid's UnitOfWork and commits it when it saves.
        /// </summary>
        private DesignationReorderViewModel CreateEmptyDesignationReorderViewModel()
        {
            return new DesignationReorderViewModel(
                foreignMediaManager, currentUserManager, UnitOfWork, UiServices, Logger);
        }

        private void DeleteMedia()
        {
            // Any answer other than Yes cancels without touching the data.
            var result = UiServices.MessageBoxService.ShowMessage(MediaStrings.MediumDeleteConfirmation, MediaStrings.MediumDeleteConfirmationHeader, MessageBoxButton.YesNo);
            if (result != MessageBoxResult.Yes)
                return;
            // The selection is copied up front because SelectedItems is cleared later, while the
            // copy is still needed to remove rows from Data.
            var entities = SelectedItems.ToList();
            // Deletion goes through the unit of work and media manager resolved from this scope,
            // so it is saved through the scope's unit of work and not the grid's own.
            using (scopeProvider.BeginWorkingScope())
            {
                // Resolve managers using scope locator
                var uow = scopeProvider.Resolve<IUnitOfWorkService>();
                var mediaManager = scopeProvider.Resolve<IMediaManager>();
                // All media are validated before any deletion; the first invalid one shows its
                // errors joined by new lines and ends the whole operation, so a mixed selection
                // deletes nothing.
                foreach (var medium in entities)
                {
                    var validationResult = mediaManager.CanDeleteMedium(medium.Entity);
                    if (!validationResult.IsValid)
                    {
                        var errors = string.Join(Environment.NewLine, validationResult.EntityValidationErrors);
                        UiServices.MessageBoxService.ShowMessage(errors);
                        return;
                    }
                }
                try
                {
                    // Deletes are queued for every medium and committed with a single SaveChanges;
                    // on any exception the message is logged, each medium's changes are reverted
                    // and the method returns before the grid is touched.
                    entities.ForEach(m => mediaManager.DeleteMedium(m.Id));
                    uow.SaveChanges();
                }
                catch (Exception ex)
                {
                    Logger.Error("Medium delete failed. {0}", ex.Message);
                    entities.ForEach(m => mediaManager.RevertChangesOnMedium(m.Entity));
                    UiServices.MessageBoxService.ShowMessage(MediaStrings.MediumDeleteFailed);
                    return;
                }
            }

            // Setting SelectedItems causes in GridStateControl to unselect all previously selected entries
            SelectedItems.Clear();

            // Remove element from list manually
            using (Data.PostponeEvents())
            {
                // Each deleted medium's row is removed inside the PostponeEvents scope of Data
                // instead of reloading the grid.
                foreach (var entryPoint in entities)
                {
                    Data.Remove(entryPoint);
                }
            }
            // Reached only after a successful save and row removal.
            UiServices.MessageBoxService.ShowMessage(MediaStrings.MediumDeleteSuccess);
        }

        private void OnDesignationReorderClosed(ModalDialogClosedMessage<DesignationReorderViewModel> message)
        {
            // Cancel closes the reorder dialog with null parameters, so only a saved reorder
            // causes a refresh.
            if (message?.Parameters != null)
            {
                RefreshAsync();
            }
        }

        protected override IList<MediumExpandableViewModel> LoadData()
        {
            // Each fetched medium becomes its own row view model with full details, in the order
            // the manager returns them.
            var foreignMedia = foreignMediaManager.GetAllForeignMediaFullDetailsForLockingPlan(currentUserManager.GetCurrentLockingplanId());
            var entityViewModelList = new List<MediumExpandableViewModel>();
            foreach (var employee in foreignMedia)
            {
                var vm = CreateEmptyViewModel();
                vm.SetEntity(employee);
                entityViewModelList.Add(vm);
            }
            return entityViewModelList;
        }

        protected override void OnDataLoadFailed(Exception e, int? idToFocus)
        {
            // The error info bar carries a retry view model keyed "MediaGrid", and idToFocus is
            // passed on to it.
            MessengerInstance.Send(
                OpenInfoBarMessage.CreateError(
                    "InfoBarMessageWithButton",
                    new RetryRefreshViewModel("MediaGrid", idToFocus, Logger)
                    {
                        Caption = MediaStrings.MediaGridLoadFailedInfoBarCaption,
                        Message = MediaStrings.MediaGridLoadFailedInfoBarMessage,
                        ActionText = MediaStrings.MediaGridLoadFailedInfoBarButtonText
                    }));
        }

        protected override Medium GetEntity(int id)
        {
            // Fetches one medium with full details by id.
            return foreignMediaManager.GetForeignMediumFullDetails(id);
        }

        /// <summary>
        /// Deletion and adding are also limited to locking plans whose philosophy is Foreign.
        /// </summary>
        bool CanDeleteMedia()
        {
            // Every selected item must pass the base per-item check and the user must hold the
            // foreign delete right, on top of the philosophy test.
            return CanExecuteForAllSelectedItems() && currentUserManager.CanExecute(MediaActions.ForeignMediaManagementDelete) &&
                   currentUserManager.GetCurrentLockingPlanPhilosophy() == Philosophy.Foreign;
        }

        /// <summary>
        /// Adding requires the foreign media create right and a Foreign locking plan.
        /// </summary>
        bool CanAddMedium()
        {
            // Unlike deletion, adding checks only the general CanExecute and not each selected
            // item.
            return CanExecute() && currentUserManager.CanExecute(MediaActions.ForeignMediaManagementCreate) &&
                   currentUserManager.GetCurrentLockingPlanPhilosophy() == Philosophy.Foreign;
        }

        public override void Cleanup()
        {
            base.Cleanup();
            // Shell commands are unregistered after the base cleanup runs.
            ShellCommands.DesignationReorderCommand.UnregisterCommand();
            ShellCommands.AddMediaCommand.UnregisterCommand();
            ShellCommands.ModifyMediaCommand.UnregisterCommand();
            ShellCommands.DeleteMediaCommand.UnregisterCommand();
            ShellCommands.ImportFromCsvCommand.UnregisterCommand();
            ShellCommands.ExportGridToXlsCommand.UnregisterCommand();
            // Restores the caption that the constructor replaced with the CSV variant.
            var cmd = ShellCommands.ExportGridToXlsCommand as CommandWrapper;
            if (cmd != null)
                cmd.Caption = RibbonStrings.ExportGridToXlsCaption;
        }

        /// <summary>
        ///     Process display of Export control.
        /// </summary>
        private void ExportData(string path)
        {
            // Runs the export with the grid's busy service, then shows the service's message only
            // when its text is non-empty.
            exportService.ExportMedia(path, BusyService);
            if (!string.IsNullOrEmpty(exportService.Message.ToString()))
            {
                UiServices.MessageBoxService.ShowMessage(exportService.Message.ToString());
            }
        }

        private void ImportFromCsv()
        {
            // Limits the open dialog to CSV files, with the filter text built from localized
            // strings.
            UiServices.FileService.Filter = string.Format(CommonStrings.CSVFileFilter, CommonStrings.Files);

            // Show open file requestor
            if (UiServices.FileService.ShowOpenDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            // Check if file exists
            if (!UiServices.FileService.Exists(UiServices.FileService.FileName))
            {
                // A missing file stops before the import service is called.
                UiServices.MessageBoxService.ShowMessage(ImportStrings.ImportFileNotExists);
                return;
            }

            // Call import service
            importService.ImportMediaFromCsvFile(UiServices.FileService.FileName, currentUserManager.GetCurrentLockingplanId(), BusyService);
            // The import receives the current locking plan id and the busy service; any non-empty
            // message is shown, and the grid is refreshed in either case so that imported media
            // appear.
            if (!string.IsNullOrEmpty(importService.Message.ToString()))
            {
                UiServices.MessageBoxService.ShowMessage(importService.Message.ToString());
            }

            // Refesh grid after import
            RefreshAsync();
        }
    }
}
