/*
 * Hosts the backup and restore panes side by side. It resolves their controllers by name and keeps
 * their views, and reaches their view models through each view's DataContext. On load it hands the
 * current license to both panes, which enables or disables their commands. When any
 * ClearBackupRestoreResult message arrives, such as the one BackupDetailViewModel sends before a
 * backup, it clears the result text and info bars of both panes.
 */
using System.Windows.Input;
using Autofac;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using System.Windows;

namespace ObroRio.EasyAccess.Presentation.Main.ViewModels
{
    public class BackupRestoreViewModel : ViewModelBase
    {
        private readonly ICurrentUserManager currentUserManager;
        private FrameworkElement backupView;
        private FrameworkElement restoreView;

        public BackupRestoreViewModel(ILifetimeScope scope)
        {
            var backupDetailController = scope.ResolveNamed<IController>("BackupDetail");
            // Initialized with null rather than the scope, and the view is read only after
            // Initialize.
            backupDetailController.Initialize(null);
            backupView = backupDetailController.View;

            var restoreDetailController = scope.ResolveNamed<IController>("RestoreDetail");
            restoreDetailController.Initialize(null);
            restoreView = restoreDetailController.View;

            MessengerInstance.Register<ClearBackupRestoreResult>(this, ClearResult);
            LoadedCmd = new SafeRelayCommand(LoadCmdExecute, () => { return true; });
            currentUserManager = scope.Resolve<ICurrentUserManager>();
        }

        private void LoadCmdExecute()
        {
            // The null-conditional calls skip a pane whose DataContext is not the expected view
            // model type.
            BackupViewModel?.LoadLicenceInfo(currentUserManager.CurrentLicense);
            RestoreViewModel?.LoadLicenceInfo(currentUserManager.CurrentLicense);
        }

        private void ClearResult(ClearBackupRestoreResult obj)
        {
            // Uses the view models without null checks, so both views must carry their detail view
            // models when the message arrives.
            BackupViewModel.ClearResult();
            RestoreViewModel.ClearResult();
            BackupViewModel.InfoBar.ClearInfoBar();
            RestoreViewModel.InfoBar.ClearInfoBar();
        }

        public ICommand LoadedCmd { get; }

        public FrameworkElement BackupView
        {
            get
            {
                return backupView;
            }

            set
            {
                Set(() => BackupView, ref backupView, value);
            }
        }

        public FrameworkElement RestoreView
        {
            get
            {
                return restoreView;
            }

            set
            {
                Set(() => RestoreView, ref restoreView, value);
            }
        }

        /// <summary>
        /// Derived on every read from the view's DataContext, so replacing BackupView also changes
        /// which view model is returned.
        /// </summary>
        public BackupDetailViewModel BackupViewModel
        {
            get
            {
                return BackupView?.DataContext as BackupDetailViewModel;
            }
        }

        public RestoreDetailViewModel RestoreViewModel
        {
            get
            {
                return RestoreView?.DataContext as RestoreDetailViewModel;
            }
        }
    }    
}
