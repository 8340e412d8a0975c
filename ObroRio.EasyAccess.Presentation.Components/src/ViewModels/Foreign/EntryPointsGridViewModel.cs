/*
 * Foreign version of the entry point grid that lends CSV import and export to the ribbon commands
 * shared through IShellCommands. The constructor builds both commands and registers them on the
 * shared shell commands. It also relabels the export button when that command is a CommandWrapper.
 * Cleanup undoes both steps, so a grid that is cleaned up leaves the ribbon as it found it. Import
 * runs through a file dialog and IImportService into the current locking plan, then refreshes the
 * grid. ExportData is exposed as a command that takes a target path, and IExportService writes to
 * that path.
 */
namespace ObroRio.EasyAccess.Presentation.Components.ViewModels.Foreign
{
    using System.Windows.Forms;
    using System.Windows.Input;

    using ObroRio.EasyAccess.Common.Core.Helpers;
    using ObroRio.EasyAccess.Common.Core.LifeTimeScope;
    using ObroRio.EasyAccess.Common.Core.Notifications;
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Common.Ribbon;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Import;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.AccessRights;
    using ObroRio.EasyAccess.Common.Services.Changes;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Data.ReadStore.EntryPoints;
    using ObroRio.EasyAccess.Data.WriteStore;
    using ObroRio.EasyAccess.ImportExport.Services;
    using ObroRio.EasyAccess.Presentation.Common.Commands;
    using ObroRio.EasyAccess.Presentation.Common.Messages;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    using Utility.Logging;

    using DialogResult = System.Windows.Forms.DialogResult;

    /// <summary>
    /// Foreign grid that adds CSV import and export to the shared ribbon commands while this view
    /// model is alive.
    /// </summary>
    [PhilosophySpecific(Philosophy.Foreign)]
    public class EntryPointsGridViewModel : ViewModels.EntryPointsGridViewModel
    {
        /// <summary>
        /// Takes the target path as its parameter and is exposed through ExportDataCommand.
        /// </summary>
        private readonly SafeRelayCommand<string> exportDataCommand;

        private readonly IImportService importService;

        private readonly IExportService exportService;

        private readonly IEntryPointsGridQuery dataQuery;

        private readonly IHierarchyLogic hierarchyLogic;

        private readonly IEntryPointMapPositionManager entryPointPositionManager;

        public EntryPointsGridViewModel(
            ILogger logger,
            IEntryPointsManager entryPointManager,
            IComponentsManager componentsManager,
            IJobManager jobsManager,
            IMediaManager mediaManager,
            IAccessRightsManager accessRightsManager,
            IChangeHandlerManager changeHandlerManager,
            ICurrentUserManager currentUserManager,
            IUiServicesFacade uiServices,
            IUnitOfWorkService unitOfWork,
            IHierarchyLogic hierarchyLogic,
            IEntryPointMapPositionManager entryPointPositionManager,
            IShellCommands shellCommands,
            IDatesValidator datesValidator,
            IEditingScopeProvider scopeProvider,
            IImportService importService,
            IExportService exportService,
            IEntryPointsGridQuery dataQuery,
            ICommandBus commandBus)
            : base(
                logger, 
                entryPointManager, 
                componentsManager, 
                jobsManager, 
                mediaManager, 
                accessRightsManager, 
                changeHandlerManager, 
                currentUserManager, 
                uiServices, 
                unitOfWork, 
                hierarchyLogic, 
                entryPointPositionManager, 
                shellCommands, 
                datesValidator, 
                scopeProvider,
                dataQuery,
                commandBus)
        {
            this.importService = importService;
                this.exportService = exportService;
            this.dataQuery = dataQuery;
            this.hierarchyLogic = hierarchyLogic;
            this.entryPointPositionManager = entryPointPositionManager;
            // Whether the ribbon button is enabled depends on CanImportFromCsv, which is checked
            // each time the command is queried.
            var importFromCsvCommand = new SafeRelayCommand(this.ImportFromCsv, this.CanImportFromCsv);
            
            // Export does not write a file here. It sends ExportGridToXlsMessage through the
            // messenger, and whoever receives that message handles it.
            var exportToCsvCommand =
                new SafeRelayCommand(() => this.MessengerInstance.Send(new ExportGridToXlsMessage()), this.CanExportToCsv);

            // The caption can only be changed when the shell command is a CommandWrapper. For any
            // other type the cast yields null and the caption stays as it is.
            var exportGridToXlsCommand = this.ShellCommands.ExportGridToXlsCommand as CommandWrapper;
            if (exportGridToXlsCommand != null)
            {
                exportGridToXlsCommand.Caption = RibbonStrings.ExportGridToXlsCsvCaption;
            }

            // These registrations sit on the shared shell commands, so they stay active until
            // Cleanup unregisters them.
            this.ShellCommands.ImportFromCsvCommand.RegisterCommand(importFromCsvCommand);
            this.ShellCommands.ExportGridToXlsCommand.RegisterCommand(exportToCsvCommand);

            // Unlike the ribbon commands, this one gets the logger and no can-execute predicate.
            this.exportDataCommand = new SafeRelayCommand<string>(this.ExportData, Logger);
        }

        public ICommand ExportDataCommand { get { return exportDataCommand; } }

        /// <summary>
        /// Builds the Foreign components view model from the grid's own services and wraps it in a
        /// row bound to the grid's editing scope provider. The entity view model is attached after
        /// the row is created.
        /// </summary>
        protected override EntryPointRowViewModel CreateEmptyViewModel()
        {
            var vm = new EntryPointEntryPointComponentsViewModel(
                this.EntryPointManager, 
                this.ComponentsManager, 
                this.JobManager,
                this.MediaManager,
                this.AccessRightsManager,
                this.CurrentUserManager,
                this.UiServices,
                this.UnitOfWorkService,
                this.entryPointPositionManager,
                this.DatesValidator,
                this.Logger,
                this.CommandBus);

            var entryPointRowViewModel = new EntryPointRowViewModel(this.ScopeProvider);
            entryPointRowViewModel.SetEntityViewModel(vm);
            
            return entryPointRowViewModel;
        }

        private void ImportFromCsv()
        {
            // The filter string is built by putting the localized "Files" word into the CSV filter
            // template.
            this.UiServices.FileService.Filter = string.Format(CommonStrings.CSVFileFilter, CommonStrings.Files);
            // Anything but OK, such as Cancel, ends the import with no message and no refresh.
            if (this.UiServices.FileService.ShowOpenDialog() != DialogResult.OK)
            {
                return;
            }

            // A file that no longer exists at the chosen path is reported, and nothing is
            // imported.
            if (!this.UiServices.FileService.Exists(this.UiServices.FileService.FileName))
            {
                this.UiServices.MessageBoxService.ShowMessage(ImportStrings.ImportFileNotExists);
                return;
            }

            // Imports into the locking plan of the current user, and the busy service is passed
            // along so the import can report that work is in progress.
            importService.ImportEntryPointFromCsvFile(
                this.UiServices.FileService.FileName, 
                this.CurrentUserManager.GetCurrentLockingplanId(),
                this.BusyService);

            // The import service collects feedback in Message. It is shown only when its text is
            // not empty.
            if (!string.IsNullOrEmpty(importService.Message.ToString()))
            {
                this.UiServices.MessageBoxService.ShowMessage(importService.Message.ToString());
            }

            // The refresh runs whether or not a message was shown, so the grid reloads after every
            // import attempt that reached the service.
            this.RefreshAsync(null);
        }

        /// <summary>
        /// Import needs general execute rights, permission 5024 and a locking plan whose philosophy
        /// is Foreign.
        /// </summary>
        private bool CanImportFromCsv()
        {
            // The checks stop at the first false, so the permission and philosophy lookups run
            // only when CanExecute is true.
            return this.CanExecute()
                   && this.CurrentUserManager.CanExecute(5024)
                   && this.CurrentUserManager.GetCurrentLockingPlanPhilosophy() == Philosophy.Foreign;
        }

        /// <summary>
        /// Export needs general execute rights, permission 5023 and a Foreign locking plan.
        /// </summary>
        private bool CanExportToCsv()
        {
            // Same structure as CanImportFromCsv but with a different permission number.
            return this.CanExecute()
                   && this.CurrentUserManager.CanExecute(5023)
                   && this.CurrentUserManager.GetCurrentLockingPlanPhilosophy() == Philosophy.Foreign;
        }

        /// <summary>
        /// Writes the entry points to the given path and then shows the export service's message
        /// when that message is not empty.
        /// </summary>
        private void ExportData(string path)
        {
            exportService.ExportEntryPoints(path, this.BusyService);

            if (!string.IsNullOrEmpty(exportService.Message.ToString()))
            {
                this.UiServices.MessageBoxService.ShowMessage(exportService.Message.ToString());
            }
        }

        public override void Cleanup()
        {
            // The base cleanup runs first, and only then are the shared ribbon commands released.
            base.Cleanup();

            this.ShellCommands.ImportFromCsvCommand.UnregisterCommand();
            this.ShellCommands.ExportGridToXlsCommand.UnregisterCommand();

            // Puts back the plain export caption that the constructor replaced with the CSV one.
            var exportGridToXlsCommand = this.ShellCommands.ExportGridToXlsCommand as CommandWrapper;
            if (exportGridToXlsCommand != null)
            {
                exportGridToXlsCommand.Caption = RibbonStrings.ExportGridToXlsCaption;
            }
        }
    }
}
