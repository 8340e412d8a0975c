/*
 * Drives the export screen. The export command opens an options dialog, then runs either a people
 * export or a locking plan export on a background task through the dispatcher service. Progress is
 * shown through BusyService, and the outcome goes to ExportResultInfo and the info bar. After a
 * successful export of a non-demo plan it offers a deletion dialog and asks for confirmation, then
 * deletes the plan on a background task. If the plan is still in the database it offers a retry;
 * otherwise it switches to the plan the user chose and drops cached transaction state. Both dialog
 * view models are shared named instances resolved from the app container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Autofac;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Licensing;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.ImportExport.Services;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Services;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Common.Localization.Presentation.Export;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Presentation.Export.Views;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxResult = System.Windows.MessageBoxResult;
using System.Threading.Tasks;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Export.ViewModels
{
    /// <summary>
    /// export DetailView's view model.
    /// </summary>
    public class ExportDetailViewModel : ViewModelBase
    {
        /// <summary>
        /// Right identifiers passed to userManager.CanExecute. The command is enabled if either is
        /// held, and each one also gates its own branch in DoExport.
        /// </summary>
        private const int ExportPeopleRight = 9502;
        private const int ExportLockingPlanRight = 9503;

        private readonly ICommand exportCommand;
        private readonly ICurrentUserManager userManager;
        private readonly IUiServicesFacade uiServices;
        private readonly ILifetimeScope appContainer;
        private readonly ILifetimeScopeBag scopeBag;
        private readonly ILockingplanManager lockingplanManager;
        private readonly IExportService exportService;
        private readonly ILockingPlanDeletionService lockingPlanDeletionService;
        private readonly ILogger logger;
        /// <summary>
        /// Text shown after an operation. The continuations set it from the export service's
        /// result, and the deletion path appends to it.
        /// </summary>
        private string exportResultInfo;

        /// <summary>
        /// Both dialog services are recreated each time their dialog is shown. exportOption keeps
        /// the options from the last dialog confirmed with OK, so the background plan export can
        /// read its sub-option.
        /// </summary>
        private IModalDialogService<ExportOptionsViewModel> dialogService;

        private IExportOption exportOption;
        private IModalDialogService<LockingPlanDeletionViewModel> deletionDialogService;

        /// <summary>
        /// Gets the info bar view model.
        /// </summary>
        public IInfoBarService InfoBar { get; private set; }

        /// <summary>
        /// Gets the export result info.
        /// </summary>
        public string ExportResultInfo
        {
            get { return exportResultInfo; }
            private set
            {
                exportResultInfo = value;
                RaisePropertyChanged(() => ExportResultInfo);
            }
        }

        /// <summary>
        /// Gets the command to export a lockingplan file.
        /// </summary>
        public ICommand ExportCommand => exportCommand;
        
        private System.Windows.FrameworkElement detailView;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportDetailViewModel"/> class.
        /// </summary>
        /// <param name="userManager">the currentUser manager.</param>
        /// <param name="uiServices">The UI services facade.</param>
        /// <param name="exportService">the export service.</param>
        /// <param name="lockingPlanDeletionService">the locking plan deletion service.</param>
        /// <param name="infoBarService">the  info bar service.</param>
        /// <param name="appContainer">The app container.</param>
        /// <param name="scopeBag">The scope bag containing lifetime scopes.</param>
        /// <param name="lockingplanManager">The lockingplan manager.</param>
        /// <param name="logger">the logger.</param>
        public ExportDetailViewModel(ICurrentUserManager userManager, IUiServicesFacade uiServices,
            IExportService exportService, ILockingPlanDeletionService lockingPlanDeletionService,
            IInfoBarService infoBarService, ILifetimeScope appContainer, ILifetimeScopeBag scopeBag,
            ILockingplanManager lockingplanManager, ILogger logger)
        {
            if (userManager == null)
            {
                throw new ArgumentNullException("userManager");
            }

            if (uiServices == null)
            {
                throw new ArgumentNullException("uiServices");
            }

            if (exportService == null)
            {
                throw new ArgumentNullException("exportService");
            }

            if (infoBarService == null)
            {
                throw new ArgumentNullException("infoBarService");
            }

            this.userManager = userManager;
            this.uiServices = uiServices;
            this.appContainer = appContainer;
            this.scopeBag = scopeBag;
            this.lockingplanManager = lockingplanManager;
            this.exportService = exportService;
            this.lockingPlanDeletionService = lockingPlanDeletionService;
            this.InfoBar = infoBarService;
            this.logger = logger;

            // Whether the command is available is decided by ExportCommandCanExecute, which reads
            // the license and the rights each time it is evaluated.
            exportCommand = new SafeRelayCommand(ExportCommandExecute, ExportCommandCanExecute);
        }

        /// <summary>
        /// Gets or sets the export DetailView's View.
        /// </summary>
        public System.Windows.FrameworkElement DetailView
        {
            get { return detailView; }
            set { Set(() => DetailView, ref detailView, value); }
        }

        #region "Logic"

        /// <summary>
        /// Clear the export result.
        /// </summary>
        public void ClearResult()
        {
            ExportResultInfo = string.Empty;
        }

        /// <summary>
        /// A missing license counts as demo. For example, a user holding only the plan right with a
        /// full license gets true, but the same user with no license gets false.
        /// </summary>
        private bool ExportCommandCanExecute()
        {
            var license = userManager.CurrentLicense;
            bool isDemo = license == null || license.IsDemo;
            return (userManager.CanExecute(ExportPeopleRight) || userManager.CanExecute(ExportLockingPlanRight))
                   && !isDemo; //export people or lockingplan data
        }

        /// <summary>
        /// Cancel does nothing. On OK the shared options view model is read back and prior
        /// import/export results are cleared app-wide. FolderPath is passed on, and it holds a full
        /// file path built from a directory plus a file name, not just a folder.
        /// </summary>
        private void ExportCommandExecute()
        {
            var optionView = CreateExportOptionsView();
            dialogService = new ModalDialogService<ExportOptionsViewModel>(optionView, ExportStrings.ExportOptionsWindowTitle, MessengerInstance);
            
            var dialogResult = dialogService.ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                exportOption = dialogService.GetDataContext();
                var exportOperation = exportOption.SelectedExportOperation;
                MessengerInstance.Send(new ClearImportExportResult());
                DoExport(exportOperation, exportOption.FolderPath);
            }
        }

        /// <summary>
        /// The right is checked again even though CanExecute already required one of them. An
        /// operation whose matching right is missing falls through with no result message.
        /// </summary>
        private void DoExport(ExportOperation exportOperation, string fileName)
        {
            if (exportOperation == ExportOperation.ExportPersonalDataOption &&
                userManager.CanExecute(ExportPeopleRight)) //export people
            {
                PeopleExport(fileName);
            }
            else if (exportOperation == ExportOperation.ExportLockingPlanOption
                     && userManager.CanExecute(ExportLockingPlanRight))
            {
                // Synchronization is paused around the plan export. LockingPlanExport only starts
                // background work and returns; its continuations send the resume message once that
                // work finishes.
                MessengerInstance.Send(new SeaNetStopSynchronizationMessage());
                LockingPlanExport(fileName);
            }

        }

        /// <summary>
        /// Resets the result, starts progress at 0% and runs the export off the UI thread. Both
        /// continuations turn off busy and copy the service's result text; the error one also flags
        /// the info bar.
        /// </summary>
        private void PeopleExport(string fileNamePath)
        {
            ExportResultInfo = string.Empty;
            var progressIndicator = BusyService;
            progressIndicator.ProgressHeaderFormatString = ExportStrings.ExportPeople;
            progressIndicator.SetProgressPercent(0);
            progressIndicator.IsBusyOn();
            progressIndicator.ShowCustomContent = true;

            // The first delegate runs in the background and hands BusyService to the service
            // together with the target path.
            uiServices.DispatcherService.RunAsyncAndContinue(() =>
            {
                exportService.ExportPeople(fileNamePath, BusyService);
            }, () =>
            {
                progressIndicator.SetCustomHeader(string.Empty);
                progressIndicator.IsBusyOff();
                ExportResultInfo = exportService.ExportResultInfo;
            }, (e) =>
            {
                progressIndicator.IsBusyOff();
                ExportResultInfo = exportService.ExportResultInfo;
                // The info bar gets an empty error text; the readable message is already in
                // ExportResultInfo.
                InfoBar.SetError(string.Empty);
            });
        }

        /// <summary>
        /// Unlike PeopleExport, this does not reset the progress percent. Both continuations must
        /// send the resume message, because DoExport stopped synchronization before calling here.
        /// </summary>
        private void LockingPlanExport(string fileNamePath)
        {
            MessengerInstance.Send(new ClearImportExportResult());
            var progressIndicator = BusyService;
            progressIndicator.ProgressHeaderFormatString = CommonStrings.ExportingEntities;
            progressIndicator.IsBusyOn();
            progressIndicator.ShowCustomContent = true;

            uiServices.DispatcherService.RunAsyncAndContinue(() =>
            {
                // exportOption is read from the field inside the background delegate, so it
                // reflects the last confirmed dialog.
                exportService.ExportLockingplanToFile(fileNamePath, BusyService, exportOption.LockingPlanExportOperationSelectedOption);
            }, () =>
            {
                progressIndicator.IsBusyOff();
                MessengerInstance.Send(new SeaNetResumeSynchronizationMessage());
                // The service's Message may be null; the null-conditional chain then yields an
                // empty string.
                ExportResultInfo = exportService.Message?.ToString() ?? string.Empty;
                // Deletion is offered only for a non-demo plan whose export the service reports as
                // successful. The dialog opens from this continuation, after busy has been turned
                // off.
                if (!lockingplanManager.GetCurrentLockingplanDetails().IsDemoPlan && exportService.IsSuccessful)
                {
                    PrepareDeletionDialog();
                }
            }, (e) =>
            {
                progressIndicator.IsBusyOff();
                MessengerInstance.Send(new SeaNetResumeSynchronizationMessage());
                ExportResultInfo = exportService.Message?.ToString() ?? string.Empty;
                // The error path keeps whatever the service reported and adds a generic
                // unknown-error line below it.
                ExportResultInfo = ExportResultInfo + Environment.NewLine + CommonStrings.UnknownError;
                
                InfoBar.SetError(string.Empty);
            });
        }

        /// <summary>
        /// Deletion goes ahead only when three things happen: OK in the dialog, the
        /// LockingPlanDeletion flag set, and Yes on the confirmation box. The option is read from
        /// the view's DataContext, which the binding set to the shared view model.
        /// </summary>
        private void PrepareDeletionDialog()
        {
            var deletionView = CreateLockingplanDeletionOptionsView();
            deletionDialogService = new ModalDialogService<LockingPlanDeletionViewModel>(deletionView,
                CommonStrings.LockingPlanDeletionWindowTitle, MessengerInstance);
            var dialogResult = deletionDialogService.ShowDialog();
            if (dialogResult == DialogResult.OK)
            {

                var deletionOption = deletionView.DataContext as ILockingPlanDeletionOption;
                if (deletionOption != null && deletionOption.LockingPlanDeletion)
                {
                    var msgBoxResult = uiServices.MessageBoxService.ShowMessage(ExportStrings.DeleteLockingPlanConfirmationText,
                        ExportStrings.DeleteLockingPlanConfirmationCaption, MessageBoxButton.YesNo);
                    if (msgBoxResult == MessageBoxResult.Yes)
                    {
                        DeletionLockingPlan(deletionOption);
                    }
                }
            }
        }

        private void DeletionLockingPlan(ILockingPlanDeletionOption lockingPlanDeletionOption)
        {
            BusyService.SetCustomHeader(CommonStrings.DeletingEntities);
            BusyService.IsBusyOn();
            // The plan id is captured before deleting, so the check afterwards looks up the plan
            // that was exported.
            var exportedLockingPlanId = userManager.GetCurrentLockingplanId();
            // Deletion runs on a thread-pool task. The continuation is scheduled on the captured
            // synchronization context so it can update the UI and bound properties.
            // FromCurrentSynchronizationContext therefore needs this method to start on the UI
            // thread, which holds for the first call and for the retry call from the continuation.
            Task.Run(() =>
            {
                lockingPlanDeletionService.LockingPlanDeletion(lockingPlanDeletionOption.DeletePersonalData);
            }).ContinueWith((task) =>
            {
                BusyService.IsBusyOff();
                // Because of short-circuiting, the retry prompt appears only when the plan is
                // still stored. Yes calls this method again and starts a new task; there is no
                // limit on how many times it can repeat.
                if (lockingPlanDeletionService.IsLockingPlanInDB(exportedLockingPlanId) 
                    && uiServices.MessageBoxService.ShowMessage(ExportStrings.DeleteLockingPlanFailedText,
                    ExportStrings.DeleteLockingPlanFailedCaption, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    DeletionLockingPlan(lockingPlanDeletionOption);
                }
                else
                {
                    // A faulted task appends the message of the first flattened inner exception.
                    // Otherwise the app switches to the plan chosen in the dialog, shows the
                    // current plan number, drops cached transactions and refreshes the plan
                    // options.
                    if (task.IsFaulted && task.Exception != null)
                    {
                        var innerException = task.Exception.Flatten().InnerExceptions.First();
                        ExportResultInfo = ExportResultInfo + Environment.NewLine + innerException.Message;
                        InfoBar.SetError(string.Empty);
                    }
                    else
                    {
                        //switch lockingPlan from DB
                        MessengerInstance.Send(new SwitchLockingPlanToSelectedMessage()
                        {
                            SelectedLockingPlanId = lockingPlanDeletionOption.SelectedLockingPlanId
                        });
                        uiServices.MessageBoxService.ShowMessage(string.Format(CommonStrings.SwitchLockingPlanSuccessMessage,
                            lockingplanManager.GetCurrentLockingplanDetails().LockingplanNumber));
                        //clear cached transactions as per lockingPlanNumber
                        ResetAllTransactions();
                        MessengerInstance.Send(new RefreshLockingPlanOptionsMessage());
                        ExportResultInfo = exportService.Message?.ToString() ?? string.Empty;
                    }
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Removes the cached "AllTransactionsEnabled" entry from the shared scope bag's data, cast
        /// to a string-keyed dictionary. Removing a key that is absent simply returns false.
        /// </summary>
        private void ResetAllTransactions()
        {
            ((IDictionary<string, object>)scopeBag.Data).Remove("AllTransactionsEnabled");
        }

        /// <summary>
        /// With a null license, isDemo is true and isMechanics is false, and those flags decide
        /// which plans the manager returns.
        /// </summary>
        private FrameworkElement CreateLockingplanDeletionOptionsView()
        {
            var deletionView = new LockingPlanDeletionView();
            var deletionViewModel = appContainer.ResolveNamed<LockingPlanDeletionViewModel>("LockingPlanDeletion");
            var license = userManager.CurrentLicense;
            bool isDemo = license == null || license.IsDemo;
            bool isMechanics = license != null && license.IsMechanics;
            // The current plan is left out of the list. GetCurrentLockingplanDetails is called
            // inside the lambda, once for every plan checked.
            deletionViewModel.SetAvailableLockingPlans(lockingplanManager.GetAllLockingplanInfos(isDemo, isMechanics)
                .Where(lp => lp.Id != lockingplanManager.GetCurrentLockingplanDetails().Id).ToList());

            deletionView.SetBinding(FrameworkElement.DataContextProperty, new System.Windows.Data.Binding(".") { Source = deletionViewModel, Mode = System.Windows.Data.BindingMode.TwoWay });

            return deletionView;
        }

        private FrameworkElement CreateExportOptionsView()
        {
            var exportOptionsView = new ExportOptionsView();
            var exportOptionsViewModel = this.appContainer.ResolveNamed<ExportOptionsViewModel>("ExportOptions");
            // The view model is a single instance, so without Refresh the plan number and default
            // file name would stay as they were when it was first created.
            exportOptionsViewModel.Refresh();
            exportOptionsView.SetBinding(FrameworkElement.DataContextProperty, new System.Windows.Data.Binding(".") { Source = exportOptionsViewModel, Mode = System.Windows.Data.BindingMode.TwoWay });
            
            return exportOptionsView;
        }
        #endregion
    }
}
