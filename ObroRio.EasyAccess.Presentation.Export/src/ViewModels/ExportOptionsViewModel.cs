/*
 * Backs the export options dialog. It holds the chosen export kind, the plan-export sub-option and
 * a full target file path. It closes the dialog by sending a ModalWindowCloseMessage that carries
 * OK or Cancel. The path is rebuilt from a remembered directory plus a generated file name at
 * construction, on Refresh and whenever the export kind changes. The directory is saved to user
 * registry settings when the user confirms with OK. The caller reads the instance back through
 * IExportOption once the dialog closes.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Core.WindowsRegistry;
using ObroRio.EasyAccess.Common.Localization.Presentation.Export;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.ImportExport.Services;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using System.Windows.Forms;
using Utility.Logging;
using Path = System.IO.Path;

namespace ObroRio.EasyAccess.Presentation.Export.ViewModels
{
    /// <summary> 
    /// Export Options ViewModel: Let User select export file path.  
    /// </summary>
    public class ExportOptionsViewModel : ViewModelBase, IExportOption
    {
        /// <summary>
        /// Same right number the detail view model uses for plan export; IsExportLockingPlanAllowed
        /// checks it.
        /// </summary>
        private const int ExportLockingPlanRight = 9503;

        private readonly IUiServicesFacade uiServices;
        private readonly ILockingplanManager lockingplanManager;

        /// <summary>
        /// Registry key of the export path
        /// </summary>
        private const string RegistryKey = "Export Path";
        private readonly IUserRegistrySettings registrySettings;

        private readonly ICurrentUserManager userManager;
        /// <summary>
        /// Plan number used by DefaultFileName. It is set only in the constructor and in Refresh,
        /// so it can lag behind the current plan until Refresh runs.
        /// </summary>
        private string lockingplanNumber;

        private readonly ICommand selectPathCommand;
        private readonly ICommand executeCommand;
        private readonly ICommand cancelCommand;
        private string folderPath;
        private readonly ILogger logger;
        private ExportOperation exportOperation;
        private LockingPlanExportOperation lockingPlanExportOperationSelectedOption;

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="uiServices">The UI services facade.</param>
        /// <param name="userRegistrySettings">The registry settings.</param>
        /// <param name="lockingplanManager">The lockingplan manager.</param>
        /// <param name="userManager">The current user manager.</param>
        /// <param name="logger">The logger.</param>
        /// <exception cref="ArgumentNullException">The exception is thrown when dependencies are missing</exception>
        public ExportOptionsViewModel(IUiServicesFacade uiServices, ILockingplanManager lockingplanManager, 
            IUserRegistrySettings userRegistrySettings, ICurrentUserManager userManager, ILogger logger)
        {
            if (userRegistrySettings == null)
            {
                throw new ArgumentNullException("userRegistrySettings");
            }

            if (uiServices != null)
            {
                this.uiServices = uiServices;
            }
            this.lockingplanManager = lockingplanManager;

            this.registrySettings = userRegistrySettings;
            this.userManager = userManager;
            this.logger = logger;
            this.selectPathCommand = new SafeRelayCommand(this.SelectPathExecute, this.logger);
            this.executeCommand = new SafeRelayCommand(() => this.CloseWindow(DialogResult.OK), this.logger);
            this.cancelCommand = new SafeRelayCommand(() => this.CloseWindow(DialogResult.Cancel), this.logger);
            // Initial choices. Refresh does not reset them, so a reused instance keeps the choices
            // made last time.
            this.exportOperation = ExportOperation.ExportPersonalDataOption;
            this.lockingPlanExportOperationSelectedOption = LockingPlanExportOperation.IncludingPersonalData;

            var lockingplanDetails = this.lockingplanManager.GetCurrentLockingplanDetails();
            this.lockingplanNumber = lockingplanDetails.LockingplanNumber;
            // DefaultFileName reads SelectedExportOperation, so exportOperation has to be assigned
            // before this line.
            this.folderPath = this.GetDirectoryForExport() + DefaultFileName;
        }

        /// <summary>
        /// On OK with an empty path it returns before sending the close message, so the dialog
        /// stays open. For a path such as C:\Exports\a.csv whose directory exists, C:\Exports is
        /// stored and becomes the next default directory.
        /// </summary>
        private void CloseWindow(DialogResult result)
        {
            Result = result;
            if (Result == DialogResult.OK)
            {
                if (string.IsNullOrEmpty(folderPath))
                {
                    return;
                }

                var path = Path.GetDirectoryName(this.folderPath);
                if (path != null && Directory.Exists(path))
                {
                    registrySettings.SetRegistryValue(RegistryKey, path);
                }
            }

            MessengerInstance.Send(new ModalWindowCloseMessage() { Result = result });
        }

        private void SelectPathExecute()
        {
            // The save dialog starts from the current path. The filter is CSV for a people export
            // and the other file type for a plan export.
            uiServices.FileService.InitialDirectory = Path.GetDirectoryName(this.FolderPath);
            uiServices.FileService.InitialFileName = Path.GetFileName(this.FolderPath);
            uiServices.FileService.Filter = SelectedExportOperation == ExportOperation.ExportPersonalDataOption
                ? string.Format(CommonStrings.CSVFileFilter, CommonStrings.Files)
                : string.Format(CommonStrings.SeaDataFileFilter, CommonStrings.Files);
            var result = uiServices.FileService.ShowSaveDialog();
            // Item1 of the returned tuple is the dialog result. Cancelling keeps the existing
            // path.
            if (result.Item1 == DialogResult.OK)
            {
                this.FolderPath = uiServices.FileService.FileName;
            }
        }

        /// <summary>
        /// For a foreign-philosophy plan numbered 123 at 14:05:09, the builder holds "F123_", then
        /// the six-digit yyMMdd date, then "_140509". That text is inserted into the localized
        /// template for the current export kind.
        /// </summary>
        private string DefaultFileName
        {
            get
            {
                var defaultFileName = new StringBuilder();

                defaultFileName.Append((lockingplanManager.GetCurrentLockingplanDetails().PhilosophyId == Data.Model.LockingPlans.MediaPhilosophy.Foreign ? "F" : string.Empty)+lockingplanNumber + "_");
                defaultFileName.Append(DateTime.Now.ToString("yyMMdd") + "_");
                defaultFileName.Append(DateTime.Now.ToString("HHmmss"));
                if (this.SelectedExportOperation == ExportOperation.ExportPersonalDataOption)
                {
                    return string.Format(ExportStrings.PeopleExportFileName, defaultFileName);
                }
                else
                {
                    return string.Format(ExportStrings.LockingplanExportFileName, defaultFileName);
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="System.Windows.Forms.DialogResult"/> of the dialog.
        /// </summary>
        public DialogResult Result { get; private set; }

        /// <summary>
        /// The setter has no equality check. Any assignment regenerates FolderPath, which discards
        /// a path picked through SelectPathCommand.
        /// </summary>
        public ExportOperation SelectedExportOperation
        {
            get { return exportOperation; }
            set
            {
                exportOperation = value;
                RaisePropertyChanged(() => SelectedExportOperation);
                this.FolderPath = this.GetDirectoryForExport() + DefaultFileName;
            }
        }

        /// <summary>
        /// Gets or sets the Lockingplan export option selected option
        /// </summary>
        public LockingPlanExportOperation LockingPlanExportOperationSelectedOption
        {
            get { return lockingPlanExportOperationSelectedOption; }
            set
            {
                lockingPlanExportOperationSelectedOption = value;
                RaisePropertyChanged(() => LockingPlanExportOperationSelectedOption);
            }
        }
        /// <summary>
        /// Gets or sets the folder path
        /// </summary>
        public string FolderPath
        {
            get
            {
                return folderPath;
            }
            set
            {
                folderPath = value;
                RaisePropertyChanged(() => FolderPath);
            }
        }

        /// <summary>
        /// Gets the command to select file path
        /// </summary>
        public ICommand SelectPathCommand
        {
            get
            {
                return this.selectPathCommand;
            }
        }

        /// <summary>
        /// Gets the command to execute OK
        /// </summary>
        public ICommand ExecuteCommand
        {
            get
            {
                return this.executeCommand;
            }
        }

        /// <summary>
        /// Gets the command to cancel
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return this.cancelCommand;
            }
        }

        /// <summary>
        /// Evaluated on every read, so it reflects the user's rights at that moment.
        /// </summary>
        public bool IsExportLockingPlanAllowed
        {
            get
            {
                return userManager.CanExecute(ExportLockingPlanRight); //export lockingPlan data
            }
        }
        /// <summary>
        /// Gets the folder path to export file.
        /// </summary>
        /// <returns>Returns the folder path.</returns>
        private string GetDirectoryForExport()
        {
            // Stored path is used only if it still exists; otherwise it falls back to
            // LocalApplicationData\GarveDexAccess\Export, creating it if needed.
            var path = this.registrySettings.GetRegistryValue(RegistryKey);

            // No valid stored path? Default set to fixed path
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"GarveDexAccess\Export");

                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
            // The trailing separator lets callers append a file name by plain concatenation; for
            // example, "...\Export" becomes "...\Export\".
            return $"{path}{Path.DirectorySeparatorChar}";
        }

        /// <summary>
        /// Refresh ExportOptionsViewModel
        /// </summary>
        public void Refresh()
        {
            // Writes the fields directly without raising PropertyChanged. The detail view model
            // calls this before binding the view, so the view picks up the new values when it is
            // bound.
            var lockingplanDetails = this.lockingplanManager.GetCurrentLockingplanDetails();
            this.lockingplanNumber = lockingplanDetails.LockingplanNumber;
            this.folderPath = this.GetDirectoryForExport() + DefaultFileName;
        }
    }
}
