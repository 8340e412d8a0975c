/*
 * Provides the backup pane: a command that asks the user for a target .bak-style file and then
 * runs a SQL backup in the background while a busy indicator shows progress. The backup command is
 * enabled only after LoadLicenceInfo supplies a non-demo license, the user has the backup
 * permission, no restore restart is pending and the database server was judged local at
 * construction. On execution the folder is taken from the registry, with a fallback location. The
 * chosen path is checked for characters the backup service would strip, and the folder is saved
 * back to the registry. Synchronization is paused, then the backup runs and its result message is
 * published through BackupResultInfo.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Autofac;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Core.WindowsRegistry;
using ObroRio.EasyAccess.Common.Licensing;
using ObroRio.EasyAccess.Common.Localization.Presentation.Backup;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Common.Services.Settings;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.ImportExport.Services;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Main.Views;

namespace ObroRio.EasyAccess.Presentation.Main.ViewModels
{
    public class BackupDetailViewModel : BackupRestoreDetailViewModelBase
    {
        /// <summary>
        /// Registry value name under which the last used backup folder is stored and read back.
        /// </summary>
        private const string RegistryKey = "Backup Path";
        private readonly ILifetimeScope container;
        private readonly ICurrentUserManager userManager;
        private readonly IBackupService backupService;
        private readonly IUserRegistrySettings registrySettings;
        private readonly IUiServicesFacade uiServices;
        private readonly SafeRelayCommand backupCommand;
        /// <summary>
        /// Computed once in the constructor, so later changes to the connection string are not seen
        /// by this instance.
        /// </summary>
        private readonly bool isSqlServerLocal;

        private FrameworkElement detailView;
        private string backupResultInfo;
        /// <summary>
        /// Stays null until LoadLicenceInfo is called, and a null license keeps the backup command
        /// disabled.
        /// </summary>
        private ILicenseInfo currentLicense;

        public BackupDetailViewModel(ILifetimeScope container, IInfoBarService infoBarService, IUserRegistrySettings userRegistrySettings, IUiServicesFacade uiServices, ICurrentUserManager userManager, IBackupService backupService)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            if (infoBarService == null)
            {
                throw new ArgumentNullException("infoBarService");
            }

            if (userRegistrySettings == null)
            {
                throw new ArgumentNullException("userRegistrySettings");
            }

            this.container = container;
            InfoBar = infoBarService;
            registrySettings = userRegistrySettings;
            this.uiServices = uiServices;
            this.backupService = backupService;
            this.userManager = userManager;
            this.backupCommand = new SafeRelayCommand(this.BackupCommandExecute, this.BackupCommandCanExecute);
            isSqlServerLocal = IsSqlServerOnLocalhost();
        }

        public IInfoBarService InfoBar { get; private set; }

        public ICommand BackupCommand
        {
            get
            {
                return this.backupCommand;
            }
        }

        public string BackupResultInfo
        {
            get
            {
                return backupResultInfo;
            }

            private set
            {
                backupResultInfo = value;
                // Raised by hand because the setter is private and assigned from the completion
                // callbacks of the background backup.
                RaisePropertyChanged(() => BackupResultInfo);
            }
        }

        public FrameworkElement DetailView
        {
            get
            {
                return detailView;
            }

            set
            {
                Set(() => DetailView, ref detailView, value);
            }
        }

        /// <summary>
        /// Returns the remembered folder when it still exists, otherwise a fallback folder under
        /// the local application data folder, which is created if missing. A separator is always
        /// appended, so "C:\Backups" becomes "C:\Backups\", ready for the save dialog's initial
        /// directory.
        /// </summary>
        private string GetDirectoryForBackup()
        {
            var backupDir = registrySettings.GetRegistryValue(RegistryKey);

            if (string.IsNullOrEmpty(backupDir) || !Directory.Exists(backupDir))
            {
                backupDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"IxdaNix\Backup");
                if (!Directory.Exists(backupDir))
                {
                    Directory.CreateDirectory(backupDir);
                }
            }

            return backupDir + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// All four conditions must hold: backup permission, a license that is present and not a
        /// demo, no pending restore restart, and a local SQL Server instance.
        /// </summary>
        private bool BackupCommandCanExecute()
        {
            var hasNoLicense = currentLicense == null || currentLicense.IsDemo;

            return
                userManager.CanExecute(BackupRestoreActions.BackupData)
                && !hasNoLicense
                && !userManager.IsRestoreRestart
                && isSqlServerLocal;
        }

        private void BackupCommandExecute()
        {
            var backupDir = GetDirectoryForBackup();

            uiServices.FileService.InitialDirectory = backupDir;
            uiServices.FileService.InitialFileName = DefaultFileName;
            uiServices.FileService.Filter = CommonStrings.SqlBackupFileFilter;

            var result = uiServices.FileService.ShowSaveDialog();
            if (result.Item1 != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            // A folder that changes when passed through RemoveSpecialCharacters contains
            // characters the service rejects, so the user is told and nothing is saved or backed
            // up.
            if (Path.GetDirectoryName(uiServices.FileService.FileName) != backupService.RemoveSpecialCharacters(Path.GetDirectoryName(uiServices.FileService.FileName), true))
            {
                uiServices.MessageBoxService.ShowMessage(BackupStrings.NoSpecialCharsInDirectoryAllowed);
                return;
            }

            // Same check for the file name alone, with the service's second argument set to false
            // instead of true.
            if (Path.GetFileName(uiServices.FileService.FileName) != backupService.RemoveSpecialCharacters(Path.GetFileName(uiServices.FileService.FileName), false))
            {
                uiServices.MessageBoxService.ShowMessage(BackupStrings.NoSpecialCharsAllowed);
                return;
            }

            var backupFileDir = Path.GetDirectoryName(uiServices.FileService.FileName);
            // The folder is remembered only if it exists, so the next dialog opens where this
            // backup was written.
            if (backupFileDir != null && Directory.Exists(backupFileDir))
            {
                registrySettings.SetRegistryValue(RegistryKey, backupFileDir);
            }

            // Synchronization is paused before the backup starts. DoBackup only starts the
            // background backup; its done callback resumes synchronization once that work ends.
            MessengerInstance.Send(new SeaNetStopSynchronizationMessage());
            DoBackup(uiServices.FileService.FileName);
        }

        private void DoBackup(string fullSqlBackupFilePath)
        {
            // Only an exact empty string stops here.
            if (fullSqlBackupFilePath == string.Empty)
            {
                return;
            }

            // BackupRestoreViewModel handles this message by clearing both panes' result text and
            // info bars before the new run.
            MessengerInstance.Send(new ClearBackupRestoreResult());
            BusyService.ProgressHeaderFormatString = CommonStrings.BackupEntities;
            BusyService.IsBusyOn();

            BusyService.ShowCustomContent = true;
            BusyService.SetProgress(0, 100);

            uiServices.DispatcherService.RunAsyncAndContinue(
                () =>
                {
                    // Runs on the background delegate before BackupToFile, so the last backup time
                    // is stored before the file is written.
                    UpdateLastBackupTime();
                    // BusyService is handed to the service, which can report progress through it
                    // while the file is written.
                    backupService.BackupToFile(fullSqlBackupFilePath, BusyService);
                },
                () =>
                {
                    BusyService.SetCustomHeader(string.Empty);
                    BusyService.IsBusyOff();
                    // The service's Message is read after the work ends and shown as text, or as
                    // an empty string when there is none.
                    BackupResultInfo = backupService.Message == null ? string.Empty : backupService.Message.ToString();
                },
                e =>
                {
                    BusyService.IsBusyOff();
                    BackupResultInfo = backupService.Message == null ? string.Empty : backupService.Message.ToString();
                    InfoBar.SetError(string.Empty);
                },
                () => MessengerInstance.Send(new SeaNetResumeSynchronizationMessage()));

            BusyService.SetProgress(100, 100);
        }

        /// <summary>
        /// Uses its own lifetime scope so the unit of work and notification manager are separate
        /// from other scopes and disposed here. SaveChanges commits the updated time.
        /// </summary>
        private void UpdateLastBackupTime()
        {
            using (var scope = container.BeginLifetimeScope())
            {
                using (var unitOfWork = scope.Resolve<IUnitOfWork>())
                {
                    scope.Resolve<IBackupNotificationManager>().UpdateLastBackupTime();
                    unitOfWork.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Builds a stamp of the form yyMMdd_HHmmss, six date digits, an underscore and six time
        /// digits, and places it into the localized SqlBackupFileName format string.
        /// </summary>
        private string DefaultFileName
        {
            get
            {
                var fileName = new StringBuilder();

                fileName.Append((DateTime.Now).ToString("yyMMdd") + "_");
                fileName.Append((DateTime.Now).ToString("HHmmss"));

                return string.Format(BackupStrings.SqlBackupFileName, fileName);
            }
        }

        public void ClearResult()
        {
            BackupResultInfo = string.Empty;
        }

        /// <summary>
        /// RaiseCanExecuteChanged makes bound controls re-query BackupCommandCanExecute, which now
        /// sees the new license.
        /// </summary>
        public void LoadLicenceInfo(ILicenseInfo license)
        {
            this.currentLicense = license;
            this.backupCommand.RaiseCanExecuteChanged();
        }
    }
}
