/*
 * Drives the restore screen: the user picks a SQL backup (.bak) or another backup file in an open
 * dialog, and the file is restored in the background while a busy indicator shows progress. Before
 * work starts, backstage closing and settings changes are blocked through messenger messages, and
 * synchronization is told to stop. They are unblocked afterwards only when the user manager
 * reports that no restart is needed. Each restored locking plan then has its configuration
 * integrity rebuilt and its transactions and jobs cleaned, and the chosen folder is kept in user
 * registry settings for the next dialog.
 */
namespace ObroRio.EasyAccess.Presentation.Main.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;
    using System.Windows.Input;
    using Autofac;
    using ObroRio.EasyAccess.Presentation.Common.Commands;
    using ObroRio.EasyAccess.Presentation.Common.Messages;
    using ObroRio.EasyAccess.ImportExport.Services;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;
    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Common.Core.WindowsRegistry;
    using ObroRio.EasyAccess.Common.Licensing;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Restore;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.Security;
    using Utility.Logging;
    using ObroRio.EasyAccess.Communication.ProgrammingDevice.Helpers;

    public class RestoreDetailViewModel : BackupRestoreDetailViewModelBase
    {
        #region const

        private const string ProviderName = "System.Data.SqlClient";
        private const string RegistryKey = "Restore Path";

        #endregion

        #region readonly Fields

        private readonly IUiServicesFacade uiServices;
        private readonly ILogger logger;
        private readonly IPreventExitService preventExitService;
        private readonly IUserRegistrySettings regSettings;
        private readonly IRestoreService restoreService;
        private readonly ICommand restoreCommand;
        private readonly SafeRelayCommand restartCommand;
        private readonly ILifetimeScope scope;
        private readonly ICurrentUserManager userManager;
        private readonly ITransactionCleanUpManager transactionCleanupManager;
        private readonly IJobCleanUpManager jobCleanupManager;
        private readonly ILogCleanUpManager logCleanupManager;
        private readonly bool isSqlServerLocal;

        #endregion

        #region Fields

        private string restoreResultInfo;
        private bool isRestartRequired;
        private ILicenseInfo currentLicense;

        #endregion

        #region Constructor

        /// <summary>
        /// Only infoBarService is checked for null; the other dependencies are stored as given.
        /// isSqlServerLocal is computed once here, and RestoreCommandExecute reads that stored
        /// value.
        /// </summary>
        public RestoreDetailViewModel(
            ICurrentUserManager userManager,
            IUiServicesFacade uiServices,
            IUserRegistrySettings regSettings,
            IRestoreService restoreService,
            ILogger logger,
            IInfoBarService infoBarService,
            IPreventExitService preventExitService,
            ILifetimeScope scope,
            ITransactionCleanUpManager transactionCleanManager,
            IJobCleanUpManager jobCleanupManager,
            ILogCleanUpManager logCleanupManager)
        {
            this.uiServices = uiServices;
            this.regSettings = regSettings;
            this.userManager = userManager;
            this.restoreService = restoreService;
            this.logger = logger;
            this.preventExitService = preventExitService;
            this.scope = scope;
            this.transactionCleanupManager = transactionCleanManager;
            this.jobCleanupManager = jobCleanupManager;
            this.logCleanupManager = logCleanupManager;
            
            if (infoBarService == null)
            {
                throw new ArgumentNullException(nameof(infoBarService));
            }

            this.InfoBar = infoBarService;

            this.restoreCommand = new SafeRelayCommand(
                this.RestoreCommandExecute,
                this.RestoreCommandCanExecute);

            this.restartCommand = new SafeRelayCommand(
                this.RestartCommandExecute,
                this.RestartCommandCanExecute);

            this.isSqlServerLocal = this.IsSqlServerOnLocalhost();
        }

        #endregion

        #region private Methods

        /// <summary>
        /// Restart is offered exactly while the user manager flags a restore restart; the restore's
        /// final step raises CanExecuteChanged so the button picks this up.
        /// </summary>
        private bool RestartCommandCanExecute()
        {
            return this.userManager.IsRestoreRestart;
        }

        private void RestartCommandExecute()
        {
            this.MessengerInstance.Send(new RestartMessage());
        }

        /// <summary>
        /// Restore is enabled only when CanExecute(11002) is true, a license is loaded and is not a
        /// demo, and no restart is pending. Until LoadLicenceInfo is called, currentLicense is
        /// null, which counts as a demo, so the command stays disabled.
        /// </summary>
        private bool RestoreCommandCanExecute()
        {
            var licenseIsDemo = this.currentLicense == null || this.currentLicense.IsDemo;
            return this.userManager.CanExecute(11002) && !licenseIsDemo && !this.userManager.IsRestoreRestart;
        }

        /// <summary>
        /// Prepares and shows the open dialog, checks the choice, locks the UI and then hands
        /// Restore to the dispatcher. Returning on cancel or on the remote-server warning leaves
        /// nothing blocked, because blocking happens only after both checks.
        /// </summary>
        private void RestoreCommandExecute()
        {
            this.BuildInitialPath();
            this.uiServices.FileService.Filter = string.Format(
                "{0}|{1}",
                CommonStrings.SqlBackupFileFilter,
                CommonStrings.BelvoViaFileFilter);
            if (this.uiServices.FileService.ShowOpenDialog() != DialogResult.OK)
            {
                return;
            }

            // A file ending in .bak is routed to RestoreSqlDatabase by Restore, and that route is
            // refused here unless isSqlServerLocal is true; other files pass whatever the server
            // location.
            if (!this.isSqlServerLocal && this.uiServices.FileService.FileName.EndsWith(".bak"))
            {
                this.InfoBar.SetWarning(CommonStrings.OnlyLocalSqlRestoreWarning);
                return;
            }
            
            this.BlockBackstageAndSettings();
            
            // The earlier result text is cleared first, and the progress header format and an
            // empty custom header are set before IsBusyOn, so the indicator starts without a stale
            // header.
            this.MessengerInstance.Send(new ClearBackupRestoreResult());
            this.BusyService.ProgressHeaderFormatString = RestoreStrings.RestoreEnities;
            this.BusyService.SetCustomHeader(string.Empty);
            this.BusyService.IsBusyOn();
            this.MessengerInstance.Send(new SeaNetStopSynchronizationMessage());

            // Restore is the background action. The next two delegates both switch the busy
            // indicator off and copy restoreService.Message into RestoreResultInfo (empty when
            // null); the one taking an exception also shows an error and logs it. The last
            // delegate reads whether a restart is now required, remembers the folder, and leaves
            // backstage and settings blocked while a restart is pending.
            this.uiServices.DispatcherService.RunAsyncAndContinue(
                this.Restore,
                () =>
                {
                    this.BusyService.SetCustomHeader(string.Empty);
                    this.BusyService.IsBusyOff();
                    this.RestoreResultInfo = this.restoreService.Message == null ? string.Empty : this.restoreService.Message.ToString();
                },
                e =>
                {
                    this.BusyService.IsBusyOff();
                    this.RestoreResultInfo = this.restoreService.Message == null ? string.Empty : this.restoreService.Message.ToString();
                    this.InfoBar.SetError("_Restore error.");
                    this.logger.Error(e, "Restore error.");
                },
                () =>
                {
                    this.IsRestartRequired = this.userManager.IsRestoreRestart;
                    this.SaveFilePath();
                    if (!this.IsRestartRequired)
                    {
                        this.UnblockBackstageAndSettings();
                    }
                    this.restartCommand.RaiseCanExecuteChanged();
                });
        }

        private void BlockBackstageAndSettings()
        {
            this.MessengerInstance.Send(new BlockBackStageViewClosing() { IsBlock = true });
            this.MessengerInstance.Send(new BlockSettingsChange() { IsBlock = true });
        }

        private void UnblockBackstageAndSettings()
        {
            this.MessengerInstance.Send(new BlockBackStageViewClosing() { IsBlock = false });
            this.MessengerInstance.Send(new BlockSettingsChange() { IsBlock = false });
        }

        /// <summary>
        /// The exit block is held from the start of the restore until FinishRestore returns, so it
        /// also covers the integrity rebuild and the cleanups. Path.GetExtension keeps the dot; for
        /// example C:\Backup\db.BAK gives ".BAK", which matches "bak" ignoring case and goes to
        /// RestoreSqlDatabase. Any other extension goes to RestoreFromBackup.
        /// </summary>
        private void Restore()
        {
            var path = this.uiServices.FileService.FileName;
            var extension = Path.GetExtension(path);

            using (this.preventExitService.StartBlocking())
            {
                IList<int> restoredLockingPlansIDs;

                if (extension != null && extension.EndsWith("bak", StringComparison.OrdinalIgnoreCase))
                {
                    restoredLockingPlansIDs = this.restoreService.RestoreSqlDatabase(path, this.BusyService);
                }
                else
                {
                    restoredLockingPlansIDs = this.restoreService.RestoreFromBackup(
                    this.uiServices.FileService.FileName,
                    this.BusyService);
                }

                this.FinishRestore(restoredLockingPlansIDs);
            }
        }

        /// <summary>
        /// Both restore services return the IDs of the locking plans they restored; a null or empty
        /// list skips all follow-up work, including the log cleanup. The integrity calls below take
        /// no plan ID, so each plan is switched to first. The plan's transactions and jobs are
        /// cleaned after its four integrity passes, and CleanUpLogs runs once after the loop.
        /// </summary>
        private void FinishRestore(IList<int> restoredLockingPlansIDs)
        {
            if (restoredLockingPlansIDs == null || restoredLockingPlansIDs.Count <= 0)
            {
                return;
            }

            // One factory serves every plan; each BeginLifetime call below creates its own
            // transaction scope and disposes it.
            var factory = this.scope.Resolve<IJobTransactionScope>();
            foreach (var lockingPlansID in restoredLockingPlansIDs)
            {
                this.userManager.SwitchLockingplan(lockingPlansID, false, false);

                {
                    // Each integrity kind runs in a fresh scope and is saved on its own, in the
                    // order JobNumbers, Components, Media, GarbeRia. A later kind sees the earlier
                    // kinds' saved changes. If one kind fails, the kinds before it stay saved.
                    using (var transactionScope = factory.BeginLifetime(TransactionScopeKind.Components))
                    {
                        transactionScope.JobManager.RestoreConfigurationIntegrityOfLockingplan(ConfigurationIntegrityKind.JobNumbers);
                        transactionScope.UnitOfWork.SaveChanges();
                    }
                }

                {
                    using (var deviceIntegrityScope = factory.BeginLifetime(TransactionScopeKind.Components))
                    {
                        deviceIntegrityScope.JobManager.RestoreConfigurationIntegrityOfLockingplan(ConfigurationIntegrityKind.Components);
                        deviceIntegrityScope.UnitOfWork.SaveChanges();
                    }
                }
                {
                    using (var deviceIntegrityScope = factory.BeginLifetime(TransactionScopeKind.Components))
                    {
                        deviceIntegrityScope.JobManager.RestoreConfigurationIntegrityOfLockingplan(ConfigurationIntegrityKind.Media);
                        deviceIntegrityScope.UnitOfWork.SaveChanges();
                    }
                }               
                {
                    using (var deviceIntegrityScope = factory.BeginLifetime(TransactionScopeKind.Components))
                    {
                        deviceIntegrityScope.JobManager.RestoreConfigurationIntegrityOfLockingplan(ConfigurationIntegrityKind.GarbeRia);
                        deviceIntegrityScope.UnitOfWork.SaveChanges();
                    }
                }

                this.transactionCleanupManager.CleanUpTransactions(lockingPlansID);
                this.jobCleanupManager.CleanUpJobs(lockingPlansID);
            }
            
            this.logCleanupManager.CleanUpLogs();
        }

        /// <summary>
        /// Stores the folder of the chosen file under the "Restore Path" value that
        /// BuildInitialPath reads next time. A folder that no longer exists, or a file name without
        /// a directory, is not stored, and the previous value stays.
        /// </summary>
        private void SaveFilePath()
        {
            var path = Path.GetDirectoryName(this.uiServices.FileService.FileName);
            if (path == null || !Directory.Exists(path))
            {
                return;
            }

            this.regSettings.SetRegistryValue(RegistryKey, path);
        }

        /// <summary>
        /// The dialog starts in the last restore folder. If none is stored or it no longer exists,
        /// it falls back to %LOCALAPPDATA%\IxdaNix\Backup and creates that folder if needed.
        /// </summary>
        private void BuildInitialPath()
        {
            var path = this.regSettings.GetRegistryValue(RegistryKey);
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                path = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    @"IxdaNix\Backup");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }

            this.uiServices.FileService.InitialDirectory = path;
        }

        #endregion
        #region public Properties

        public IInfoBarService InfoBar { get; private set; }

        public ICommand RestoreCommand => this.restoreCommand;

        /// <summary>
        /// Bound text showing restoreService.Message after a run; it is cleared when a new restore
        /// starts and by ClearResult.
        /// </summary>
        public string RestoreResultInfo
        {
            get { return this.restoreResultInfo; }
            set
            {
                this.restoreResultInfo = value;
                this.RaisePropertyChanged(() => this.RestoreResultInfo);
            }
        }

        #endregion

        #region public Methods

        public void ClearResult()
        {
            this.RestoreResultInfo = string.Empty;
        }
        public ICommand RestartCommand => this.restartCommand;

        /// <summary>
        /// Set only by the restore's final step from the user manager's restart flag; while it is
        /// true, backstage and settings stay blocked.
        /// </summary>
        public bool IsRestartRequired
        {
            get { return this.isRestartRequired; }
            private set
            {
                this.isRestartRequired = value;
                this.RaisePropertyChanged(() => this.IsRestartRequired);
            }
        }

        #endregion
        /// <summary>
        /// Stores the license that RestoreCommandCanExecute checks for demo status; with no call
        /// here the restore command stays disabled.
        /// </summary>
        public void LoadLicenceInfo(ILicenseInfo license)
        {
            this.currentLicense = license;
            this.restartCommand.RaiseCanExecuteChanged();
        }
    }
}
