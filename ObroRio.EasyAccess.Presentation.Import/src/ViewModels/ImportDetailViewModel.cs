/*
 * Lets a permitted, non-demo user pick a CSV people file or a locking-plan file and import it.
 * OpenFileCommand runs DoImport, which takes the dialog's start folder from a registry value and
 * its filter from the user's permissions, shows the open dialog and routes the chosen file by its
 * extension. Each import path asks for confirmation, creates its own scope and turns on the busy
 * display. It then gives a state object's Import method to the dispatcher service together with
 * completion and failure handlers. Afterwards the chosen file's folder is saved back to the
 * registry.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Core.LifeTimeScope;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Core.WindowsRegistry;
using ObroRio.EasyAccess.Common.Licensing;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Localization.Presentation.Import;
using ObroRio.EasyAccess.Common.Localization.Presentation.Jobs;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.ImportExport.Common;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Services;
using ObroRio.EasyAccess.Presentation.Common;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Common.Core;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Import.ViewModels
{
    public partial class ImportDetailViewModel : ViewModelBase
    {
        /// <summary>
        /// Name of the per-user registry value that holds the last import folder; BuildInitialPath
        /// reads it and SaveFilePath writes it.
        /// </summary>
        private const string RegistryKey = "Import Path";
        private readonly ICurrentUserManager userManager;
        private readonly ISeaScopeFactory scopeFactory;
        /// <summary>
        /// Shared scope data, used only after a switch to a newly imported locking plan, to remove
        /// the "AllTransactionsEnabled" entry.
        /// </summary>
        private readonly ILifetimeScopeBag scopeBag;
        private readonly IUiServicesFacade uiServices;
        private readonly IUserRegistrySettings registrySettings;
        private readonly IImportLogger importLogger;
        /// <summary>
        /// True while OpenFileCommandExecute is inside DoImport, so OpenFileCommandCanExecute
        /// reports false during that call.
        /// </summary>
        private bool importing;

        /// <summary>
        /// Backing field of ImportResultInfo; write through the property so that change
        /// notification is raised.
        /// </summary>
        private string importResultInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportDetailViewModel" /> class.
        /// </summary>
        /// <param name="userManager">The user manager.</param>
        /// <param name="scopeFactory">The scope factory.</param>
        /// <param name="scopeBag">The scope bag.</param>
        /// <param name="uiServices">The ui services.</param>
        /// <param name="infoBarService">The information bar service.</param>
        /// <param name="regSettings">The reg settings.</param>
        public ImportDetailViewModel(ICurrentUserManager userManager, ISeaScopeFactory scopeFactory,
            ILifetimeScopeBag scopeBag, IUiServicesFacade uiServices, IInfoBarService infoBarService,
            IUserRegistrySettings regSettings, IImportLogger importLogger)
        {
            if (userManager == null)
                throw new ArgumentNullException(nameof(userManager));
            if (scopeFactory == null)
                throw new ArgumentNullException(nameof(scopeFactory));
            if (uiServices == null)
                throw new ArgumentNullException(nameof(uiServices));
            if (infoBarService == null)
                throw new ArgumentNullException(nameof(infoBarService));
            if (regSettings == null)
                throw new ArgumentNullException(nameof(regSettings));
            if (importLogger == null)
                throw new ArgumentNullException(nameof(importLogger));

            this.userManager = userManager;
            this.scopeFactory = scopeFactory;
            this.scopeBag = scopeBag;
            this.uiServices = uiServices;
            InfoBar = infoBarService;
            registrySettings = regSettings;
            this.importLogger = importLogger;

            // The can-execute check reads the user manager and the license each time it is asked,
            // so changes to permissions or the license are seen without rebuilding the command.
            OpenFileCommand = new SafeRelayCommand(OpenFileCommandExecute, OpenFileCommandCanExecute);
        }

        /// <summary>
        ///     Gets the information bar service.
        /// </summary>
        public IInfoBarService InfoBar { get; private set; }

        /// <summary>
        /// Gets the import result information.
        /// </summary>
        /// <value>
        /// The import result information.
        /// </value>
        public string ImportResultInfo
        {
            get { return importResultInfo; }
            private set
            {
                importResultInfo = value;
                // Raised on every set, including the empty strings from StartImport and
                // ClearResult, so bound views also drop an old result.
                RaisePropertyChanged(() => ImportResultInfo);
            }
        }

        /// <summary>
        ///     Gets the open file command.
        /// </summary>
        public ICommand OpenFileCommand { get; private set; }

        private void OpenFileCommandExecute()
        {
            importing = true;
            DoImport();
            importing = false;
        }

        private bool OpenFileCommandCanExecute()
        {
            var license = userManager.CurrentLicense;
            // A missing license counts as demo, so import is refused. Example: a non-demo license
            // with ImportAccessFile but not ImportCsv gives true, unless the importing flag is
            // set.
            var isDemo = license is null || license.IsDemo;
            return !importing && (userManager.CanExecute(ImportActions.ImportCsv) ||
                   userManager.CanExecute(ImportActions.ImportAccessFile)) && !isDemo;
        }

        private void DoImport()
        {
            // Both dialog settings are prepared before the dialog opens, so the folder and the
            // file types match the current registry value and permissions.
            BuildInitialPath();
            BuildFilter();

            // Cancelling the dialog ends here: nothing is logged, imported or written to the
            // registry.
            if (uiServices.FileService.ShowOpenDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            importLogger.Info("Import started by {0} {1}", userManager.GetCurrentUserFirstName(),
                userManager.GetCurrentUserLastName());

            ProcessFile(uiServices.FileService.FileName);

            // Runs whenever the dialog returned OK, even if ProcessFile rejected the file or the
            // user declined the confirmation.
            SaveFilePath();
        }

        private void BuildInitialPath()
        {
            string initialDirectory = registrySettings.GetRegistryValue(RegistryKey);

            // A stored folder is used only if it still exists. Otherwise the default export folder
            // under local application data is used and created if needed. Example: a stored path
            // to a deleted folder falls back to that default.
            if (string.IsNullOrEmpty(initialDirectory) || !System.IO.Directory.Exists(initialDirectory))
            {
                initialDirectory = System.IO.Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "GarveDexAccess\\Export");
                if (!System.IO.Directory.Exists(initialDirectory))
                {
                    System.IO.Directory.CreateDirectory(initialDirectory);
                }
            }

            uiServices.FileService.InitialDirectory = initialDirectory;
        }

        /// <summary>
        /// Builds the filter from up to three sections joined by "|". The combined CSV-and-plan
        /// section and the plan-file section need both ExportAccessFile and ImportAccessFile, and
        /// the combined and CSV sections also need ImportCsv. Example: with all three rights the
        /// result is combined|plan|CSV; with only ImportCsv it is the CSV section alone; with none
        /// it stays empty.
        /// </summary>
        private void BuildFilter()
        {
            var filter = string.Empty;

            var importAuthorized = userManager.CanExecute(ImportActions.ImportCsv);

            if (userManager.CanExecute(ExportAction.ExportAccessFile) &&
                userManager.CanExecute(ImportActions.ImportAccessFile))
            {
                // The combined section ends with "|" here because the plan-file section is
                // appended right after it.
                if (importAuthorized)
                {
                    filter = string.Format(CommonStrings.SeadataCSVFileFilter,
                                 CommonStrings.AllFiles) + "|"; // Filter.File for files
                }

                filter += string.Format(CommonStrings.SeaDataFileFilter,
                    CommonStrings.Files); // Filter.File for files
            }

            if (importAuthorized)
            {
                // A separator is needed only when a plan-file section was already added; with CSV
                // rights alone, the filter starts with the CSV section.
                if (!string.IsNullOrWhiteSpace(filter))
                {
                    filter += "|";
                }

                filter += string.Format(CommonStrings.CSVFileFilter,
                    CommonStrings.Files); // Filter.File for files
            }

            uiServices.FileService.Filter = filter;
        }

        private void ProcessFile(string fileName)
        {
            // A file that no longer exists is reported to the user and logged, and no import is
            // started.
            if (!uiServices.FileService.Exists(fileName))
            {
                uiServices.MessageBoxService.ShowMessage(
                    ImportStrings.ImportFileNotExists);
                importLogger.Error("Import File doesn't exist : {0}", fileName);
                return;
            }

            // Matching ignores case, so ".CSV" reaches the people import. A null extension becomes
            // empty and falls into the default branch.
            switch ((uiServices.FileService.GetExtension(fileName) ?? string.Empty).ToLower())
            {
                case ".csv":
                    PersonImport(fileName);
                    break;
                case ".seadata":
                    LockingPlanImport(fileName);
                    break;
                default:
                    uiServices.MessageBoxService.ShowMessage(
                        ImportStrings.UnsupportedExtension,
                        ImportStrings.UnsupportedExtensionCaption,
                        MessageBoxButton.OK);
                    break;
            }
        }

        /// <summary>
        /// After the user confirms, the people in the CSV file are imported off the UI thread in a
        /// scope of their own, which is released when the import ends.
        /// </summary>
        private void PersonImport(string fileNamePath)
        {
            if (uiServices.MessageBoxService.ShowMessage(ImportStrings.BeginPersonImportConfirmation,
                    ImportStrings.BeginPersonImportConfirmationCaption, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                return;

            // The scope is created only after the user answers Yes. It travels in the state
            // object, so the import resolves its service from it and the same scope can be
            // disposed afterwards.
            var state = new PersonImportState { scope = scopeFactory.Create(), fileNamePath = fileNamePath, viewModel = this };
            StartImport();
            // The service returned by Import goes to OnPersonImportCompleted, an exception goes to
            // OnPersonImportFailed, and state.scope.Dispose is passed as the last callback.
            uiServices.DispatcherService.RunAsyncAndContinue(state.Import, OnPersonImportCompleted,
                OnPersonImportFailed, state.scope.Dispose);
        }

        /// <summary>
        /// After the user confirms, the locking plan file is imported off the UI thread in a scope
        /// of its own, which is released when the import ends.
        /// </summary>
        private void LockingPlanImport(string fileNamePath)
        {
            if (uiServices.MessageBoxService.ShowMessage(ImportStrings.BeginLockingPlanImportConfirmation,
                    ImportStrings.BeginLockingPlanImportConfirmationCaption, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                return;

            var state = new LockingPlanImportState { scope = scopeFactory.Create(), fileNamePath = fileNamePath, viewModel = this };
            StartImport();
            // Unlike the person path, completion is handled by the state object, because it needs
            // the locking plan that Import stored.
            uiServices.DispatcherService.RunAsyncAndContinue(state.Import, state.OnImportCompleted,
                OnLockingPlanImportFailed, state.scope.Dispose);
        }

        /// <summary>
        /// Clears the previous result, both through a message to other listeners and in
        /// ImportResultInfo. It then resets progress to 0 and turns the busy display on before the
        /// import is handed off.
        /// </summary>
        private void StartImport()
        {
            MessengerInstance.Send(new ClearImportExportResult());
            ImportResultInfo = string.Empty;
            BusyService.ProgressHeaderFormatString = ImportStrings.ImportData;
            BusyService.SetProgressPercent(0);
            BusyService.IsBusyOn();
            BusyService.ShowCustomContent = true;
        }

        private void SaveFilePath()
        {
            // Takes the folder from the dialog's file name. GetDirectoryName gives null for a root
            // path, so nothing is stored then, and a folder that no longer exists is also skipped.
            var dirName = System.IO.Path.GetDirectoryName(uiServices.FileService.FileName);
            if (dirName != null && System.IO.Directory.Exists(dirName))
            {
                registrySettings.SetRegistryValue(RegistryKey, dirName);
            }
        }

        /// <summary>
        /// Clears the result.
        /// </summary>
        public void ClearResult()
        {
            // Only the result text is cleared; the busy display and the info bar stay as they are.
            ImportResultInfo = string.Empty;
        }

        private void OnLockingPlanImportFailed(Exception exception)
        {
            // Any detail text was already put into ImportResultInfo by the state's catch block
            // before the exception got here.
            BusyService.IsBusyOff();
            InfoBar.SetError(ImportStrings.ImportFailed);
        }

        private void OnPersonImportCompleted(IImportService importService)
        {
            BusyService.SetCustomHeader(string.Empty);
            BusyService.IsBusyOff();
            ImportResultInfo = importService.PeopleImportInfo;
            // After a successful people import, the people grid view is opened with focus.
            MessengerInstance.Send(new OpenViewWithFocusMessage("PeopleGrid", null));
        }

        private void OnPersonImportFailed(Exception exception)
        {
            BusyService.IsBusyOff();
            InfoBar.SetError(ImportStrings.ImportFailed);
        }

        /// <summary>
        /// Holds what the import and its completion handler share: the scope, the file path, the
        /// owning view model, and the plan that Import stores for OnImportCompleted.
        /// </summary>
        private sealed class LockingPlanImportState
        {
            public ISeaScope scope;
            public Lockingplan lockingPlan;
            public string fileNamePath;
            public ImportDetailViewModel viewModel;

            internal IImportService Import()
            {
                // Resolved from this import's own scope, which is the one disposed when the import
                // ends.
                var importService = scope.Resolve<IImportService>();
                try
                {
                    lockingPlan = importService.ImportLockingPlanFromFile(fileNamePath, viewModel.BusyService);
                }
                catch (Exception)
                {
                    // On failure, the service's message, if any, becomes the result text. The
                    // exception is then rethrown with its original stack trace.
                    if (importService.Message != null)
                    {
                        viewModel.ImportResultInfo = importService.Message.ToString();
                    }
                    throw;
                }
                return importService;
            }

            internal void OnImportCompleted(IImportService importService)
            {
                viewModel.BusyService.SetCustomHeader(string.Empty);
                viewModel.BusyService.IsBusyOff();
                viewModel.ImportResultInfo = importService.Message.ToString();

                // The three listed statuses only show a warning or an error. Any other status is
                // treated as success and offers a switch to the imported plan.
                switch (importService.LockingPlanImportStatus)
                {
                    case ImportStatus.LockingPlanExist:
                        viewModel.InfoBar.SetWarning(LockingplanImportString.LockingPlanExistWarning);
                        break;
                    case ImportStatus.ImportFailed:
                        viewModel.InfoBar.SetError(ImportStrings.ImportFailed);
                        break;
                    case ImportStatus.LockingPlanDisabled:
                        viewModel.InfoBar.SetWarning(LockingplanImportString.LockingPlanDisabled);
                        break;
                    default:
                        // The full-job warning is set before the switch question is asked.
                        if (importService.RequiresFullJob)
                        {
                            viewModel.InfoBar.SetWarning(JobsStrings.VisionJobRevertWarning);
                        }

                        var message = string.Format(ImportStrings.LockingPlanImportCompleted,
                            lockingPlan.LockingplanNumber);
                        // The switch happens only if the user answers Yes. The plan id comes from
                        // GarveDexApplication.LastImportedPlanId, not from lockingPlan.
                        if (viewModel.uiServices.MessageBoxService.ShowMessage(message,
                                ImportStrings.LockingPlanImportCompletedCaption,
                                MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            // After Yes, the switch is requested and a success message with the
                            // imported plan's number is shown. Then the "AllTransactionsEnabled"
                            // entry is removed from the shared scope data; removing a key that is
                            // not present does nothing.
                            viewModel.MessengerInstance.Send(new SwitchLockingPlanToSelectedMessage
                            {
                                SelectedLockingPlanId = GarveDexApplication.LastImportedPlanId
                            });
                            viewModel.uiServices.MessageBoxService.ShowMessage(
                                string.Format(CommonStrings.SwitchLockingPlanSuccessMessage,
                                    lockingPlan.LockingplanNumber));
                            ((IDictionary<string, object>)viewModel.scopeBag.Data).Remove("AllTransactionsEnabled");
                        }
                        break;
                }

                // Sent after every status, including the failure statuses, so plan options are
                // refreshed either way.
                viewModel.MessengerInstance.Send(new RefreshLockingPlanOptionsMessage());
            }
        }

        /// <summary>
        /// Carries the scope, file path and view model into the people import; completion is
        /// handled by the view model's own methods.
        /// </summary>
        private sealed class PersonImportState
        {
            public ISeaScope scope;
            public string fileNamePath;
            public ImportDetailViewModel viewModel;

            internal IImportService Import()
            {
                var importService = scope.Resolve<IImportService>();
                try
                {
                    importService.ImportPeopleFromCsvFile(fileNamePath, viewModel.BusyService);
                    return importService;
                }
                catch (Exception)
                {
                    // The service's people-import information is kept as the result text before
                    // the exception is rethrown.
                    viewModel.ImportResultInfo = importService.PeopleImportInfo;
                    throw;
                }
            }
        }
    }
}
