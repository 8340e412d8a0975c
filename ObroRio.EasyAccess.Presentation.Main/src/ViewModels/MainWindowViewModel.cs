/*
 * Acts as the view model of the main application window and as its shell screen, tying navigation,
 * ribbon pages, the main view, modal dialogs, the info bar, quick search, SeaNet synchronization
 * timers and SEP device synchronization together through messenger registrations made in the
 * constructor. The navigation and ribbon collections stay null until InitializeNavigation supplies
 * them, so that call must come before navigation, cleanup or philosophy filtering. SEP
 * synchronization is tracked by sepSyncBlocker, which holds an exit block from the start message
 * until FinishSepSynchronization. Between those two points, the import and replace queues are
 * shown one notice at a time, and failed repairs collect in repairErrors. The two SeaNet timers
 * are rescheduled after each run from their cron's next planned time.
 */
namespace ObroRio.EasyAccess.Presentation.Main.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Media;
    using System.Text;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;

    using ObroRio.EasyAccess.Common.Core;
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Common.Licensing;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Components.ElectronicComponent;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Devices;
    using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow;
    using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.StatusBar;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Communication.ProgrammingDevice;
    using ObroRio.EasyAccess.Communication.ProgrammingDevice.Elm;
    using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Crons;
    using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Messaging;
    using ObroRio.EasyAccess.Data.DataLayer.ModelExtensions;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Data.Model.LockingPlans;
    using ObroRio.EasyAccess.Presentation.AccessProfileWizard.ViewModels;
    using ObroRio.EasyAccess.Presentation.Common.Capabilities;
    using ObroRio.EasyAccess.Presentation.Common.Commands;
    using ObroRio.EasyAccess.Presentation.Common.Messages;
    using ObroRio.EasyAccess.Presentation.Common.Navigation;
    using ObroRio.EasyAccess.Presentation.Common.Navigation.Filter;
    using ObroRio.EasyAccess.Presentation.Common.Ribbon;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    using Autofac;

    using DevExpress.Utils.Extensions;

    using GalaSoft.MvvmLight;

    using DevExpress.Xpf.Ribbon;

    using ObroRio.EasyAccess.Presentation.CustomControls;

    using Utility.Logging;

    /// <summary>
    /// Implements IShellScreen for navigation and modal display, and handles most shell-level
    /// messages sent through the MVVM Light messenger.
    /// </summary>
    public sealed class MainWindowViewModel : Common.ViewModels.ViewModelBase, IShellScreen
    {
        /// <summary>
        /// Fixed prefix for TitleText, which appends the current navigation caption after a dash.
        /// </summary>
        private const string Title = "GarveDex Access";

        private readonly IUiServicesFacade uiServices;

        private readonly IElmDeviceManager elmDeviceManager;
        /// <summary>
        /// Debounces quick search: each SearchTerm change starts this timer, and the search runs on
        /// its tick 300 ms later.
        /// </summary>
        private readonly DispatcherTimer quicksearchTimer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(300) };
        private readonly ILifetimeScope container;
        private readonly ISearchManager searchManager;
        private readonly ICurrentUserManager currentUserManager;
        /// <summary>
        /// Drives periodic UIU synchronization; its Interval stays zero until
        /// InitializeSynchronizationTimers or SetTimerInterval sets it, and ResumeSynchronization
        /// relies on that zero.
        /// </summary>
        private readonly DispatcherTimer uiuSyncTimer;
        /// <summary>
        /// Same role as uiuSyncTimer, but for the VNT synchronization cron.
        /// </summary>
        private readonly DispatcherTimer vntSyncTimer;
        private readonly IJobManager jobManager;
        private readonly IUnitOfWork unitOfWork;
        private readonly IUiuSynchronizationCron uiuSynchronizationCron;
        private readonly IVntSynchronizationCron vntSynchronizationCron;
        private readonly IShowVisualization showVisualization;
        private readonly IPreventExitService preventExitService;
        private readonly IShellCommands shellCommands;
        private readonly ILogger logger;
        /// <summary>
        /// Components whose full-rewrite repair failed during the current notice sequence;
        /// FinishSepSynchronization reports them in one error and clears the list, and a non-empty
        /// list suppresses the outdated-firmware warning.
        /// </summary>
        private readonly List<ElectronicComponent> repairErrors = new List<ElectronicComponent>();

        /// <summary>
        /// Philosophy of the locking plan seen by the last RefreshUserAndLockingPlan call, compared
        /// on the next call to detect a change.
        /// </summary>
        private Philosophy currentLockingPlanPhilosophy;
        private FrameworkElement currentMainView;
        private FrameworkElement currentModalDialogView;
        private object infoBarContent;
        private bool isBackstageOpen;
        private NavigationItemViewModel navigationSelectedItem;
        private NavigationItemViewModel navigationSelectedGroup;
        private string currentLockingPlan;
        private string currentUser;
        private string currentMainViewName;
        private bool isNavigationBlocked;
        private string sepStatus;
        private string seaNetStatus;
        private bool cancelCloseBackStageView;
        private bool isInfoBarIndicatingError;
        private bool quicksearchRunning;
        private bool isQuickSearchOpen;
        /// <summary>
        /// Components waiting for an import acknowledgement; null until the first
        /// ComponentImportMessage, then replaced as a whole by each later message.
        /// </summary>
        private Queue<ElectronicComponent> componentImportList;
        /// <summary>
        /// Components waiting for a repair decision; set together with componentImportList, so it
        /// is non-null whenever that queue is.
        /// </summary>
        private Queue<ElectronicComponent> componentReplaceList;
        private BindingList<SearchItemViewModel> searchItems = new BindingList<SearchItemViewModel>();
        private bool importComponentNoticeIsVisible;
        private bool isWizardsButtonVisible;
        private string searchterm;
        private string titleText;
        /// <summary>
        /// Exit block taken when SEP synchronization starts; a non-null value means a SEP
        /// synchronization is in progress, and FinishSepSynchronization disposes it and resets it
        /// to null.
        /// </summary>
        private IDisposable sepSyncBlocker;
        /// <summary>
        /// Set when the backstage closes with a user or plan change while SEP synchronization is
        /// running, so that FinishSepSynchronization performs the deferred refresh of the main
        /// view.
        /// </summary>
        private bool postponeRefreshCurrentMainView;
        /// <summary>
        /// Id of the locking plan seen by the last RefreshUserAndLockingPlan call; starts at 0.
        /// </summary>
        private int currentLockingPlanId;
        private bool isExitingDialogVisible;
        private bool isCloseButtonEnabled = true;

        /// <summary>
        /// Stores dependencies, subscribes to messages and creates commands before the first status
        /// refresh, then creates both SeaNet timers. The timers must exist before
        /// InitializeSynchronizationTimers, which sets their intervals and starts them.
        /// </summary>
        public MainWindowViewModel(
            ILifetimeScope container,
            IUiServicesFacade uiServices,
            IPelriRel deviceManager,
            IElmDeviceManager elmDeviceManager,
            ISearchManager searchManager,
            ICurrentUserManager currentUserManager,
            IJobManager jobManager,
            IUnitOfWork unitOfWork,
            IUiuSynchronizationCron uiuSynchronizationCron,
            IVntSynchronizationCron vntSynchronizationCron,
            IShowVisualization showVisualization,
            IPreventExitService preventExitService,
            IShellCommands shellCommands,
            ILogger logger)
        {
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container));
            }

            this.container = container;

            if (uiServices == null)
            {
                throw new ArgumentNullException(nameof(uiServices));
            }

            if (deviceManager == null)
            {
                throw new ArgumentNullException(nameof(deviceManager));
            }

            if (elmDeviceManager == null)
            {
                throw new ArgumentNullException(nameof(elmDeviceManager));
            }

            if (searchManager == null)
            {
                throw new ArgumentException(nameof(searchManager));
            }

            if (currentUserManager == null)
            {
                throw new ArgumentException(nameof(currentUserManager));
            }

            if (showVisualization == null)
            {
                throw new ArgumentNullException(nameof(showVisualization));
            }

            this.uiServices = uiServices;
            this.elmDeviceManager = elmDeviceManager;
            this.IsRestartActive = false;
            this.searchManager = searchManager;
            this.currentUserManager = currentUserManager;
            this.jobManager = jobManager;
            this.unitOfWork = unitOfWork;
            this.uiuSynchronizationCron = uiuSynchronizationCron;
            this.vntSynchronizationCron = vntSynchronizationCron;
            this.showVisualization = showVisualization;
            this.preventExitService = preventExitService;
            this.shellCommands = shellCommands;
            this.logger = logger;

            this.quicksearchTimer.Tick += this.QuicksearchtimerOnTick;
            // Lets the window close by itself once the exit service allows it while the exiting
            // dialog is shown.
            this.preventExitService.PropertyChanged += this.PreventExitServiceOnPropertyChanged;

            if (this.IsInDesignMode)
            {
                this.currentModalDialogView = null;
            }

            // Registration ////
            this.MessengerInstance.Register<OpenInfoBarMessage>(this, true, this.OpenInfoBar);
            // The true argument also delivers messages of derived types; the registrations passing
            // false, and those using the overload without the flag, receive only the exact message
            // type.
            this.MessengerInstance.Register<CloseInfoBarMessage>(this, true, this.CloseInfoBar);

            this.MessengerInstance.Register<BackstageCloseMessage>(this, true, this.OnCloseBackstage);
            this.MessengerInstance.Register<BackstageOpenedMessage>(this, true, this.OnOpenBackstage);
            this.MessengerInstance.Register<ExportGridToXlsMessage>(this, true, this.ExportGridToXls);
            this.MessengerInstance.Register<GridPrintPreviewMessage>(this, true, this.ShowPrintPreview);
            this.MessengerInstance.Register<ShowVisualizationMessage>(this, true, this.ShowVisualization);
            this.MessengerInstance.Register<RefreshFinishedMessage>(this, true, this.GridRefreshFinished);
            this.MessengerInstance.Register<BlockBackStageViewClosing>(this, true, this.BlockBackStageViewClosing);
            this.MessengerInstance.Register<ClosePopUpMessage>(this, true, this.CloseQuickSearchPopUp);

            this.MessengerInstance.Register<DeviceMessage>(this, true, this.DeviceConnectionChange);
            this.MessengerInstance.Register<DeviceSyncingMessage>(this, true, this.DeviceConnectionChange);
            this.MessengerInstance.Register<ComponentImportMessage>(this, true, this.ComponentImportChange);

            this.MessengerInstance.Register<LockingplanChangedMessage>(this, true, this.LockingPlanChanged);
            this.MessengerInstance.Register<PrintLockingplanMatrixMessage>(this, this.PrintLockingplanMatrix);
            this.MessengerInstance.Register<SynchroIntervalVntChangedMessage>(this, true, this.SynchroIntervalVntChange);
            this.MessengerInstance.Register<SynchroIntervalUiuChangedMessage>(this, true, this.SynchroIntervalUiuChange);
            this.MessengerInstance.Register<SeaNetStopSynchronizationMessage>(this, true, this.StopSynchronization);
            this.MessengerInstance.Register<SeaNetResumeSynchronizationMessage>(this, true, this.ResumeSynchronization);
            this.MessengerInstance.Register<UiuSynchronizeComponentRequest>(this, false, this.SynchronizeUiuComponent);
            this.MessengerInstance.Register<VntSynchronizeMediumRequest>(this, false, this.SynchronizeVntMedium);
            this.MessengerInstance.Register<IFocusMessage>(this, true, this.OnFocusMessage);
            this.MessengerInstance.Register<WizardAvailabilityChangedMessage>(this, true, this.UpdateWizardAvailability);

            // OK and Cancel share one handler; the flag only decides whether a pending repair is
            // actually run.
            this.ImportComponentNoticeOk = new SafeRelayCommand(
                () => this.ExecuteComponentNoticeAction(true),
                this.logger);

            this.ImportComponentNoticeCancel = new SafeRelayCommand(
                () => this.ExecuteComponentNoticeAction(false),
                this.logger);

            CancelExitingDialogCommand = new SafeRelayCommand(CancelExit, this.logger);

            // Fills the user and locking plan labels and caches the plan id and philosophy, so the
            // first backstage close compares against the state at startup.
            this.RefreshUserAndLockingPlan();

            // Can execute only while a SeaNet status text is shown; the SeaNetStatus setter raises
            // the property this depends on.
            this.SeaNetSynchroCancel = new SafeRelayCommand(this.StopSeaNetSynchronization, () => this.IsSeaNetCancelButtonVisible);

            this.CloseModalDialogCommand = new SafeRelayCommand(this.CloseModalDialog, this.logger);

            // Created without an interval, so Interval is zero until a SeaNet plan initializes it.
            this.uiuSyncTimer = new DispatcherTimer();
            this.uiuSyncTimer.Tick += this.UiuSyncTimerOnTick;

            this.vntSyncTimer = new DispatcherTimer();
            this.vntSyncTimer.Tick += this.VntSyncTimerOnTick;

            this.MessengerInstance.Register<ElmSynchronizingMessage>(this, this.OnElmSynchronizing);

            // Called with no message so that the wizard button is correct before any
            // WizardAvailabilityChangedMessage arrives.
            this.UpdateWizardAvailability();
            this.InitializeSynchronizationTimers();
        }

        public ICommand RefreshViewCommand => this.shellCommands.RefreshViewCommand;

        public ICommand SeaNetSynchroCancel { get; }

        /// <summary>
        /// Null while the ELM device manager is idle; OnElmSynchronizing raises the change so the
        /// status bar re-reads it.
        /// </summary>
        public string ElmStatus
        {
            get
            {
                if (!this.elmDeviceManager.IsSynchronizing)
                {
                    return null;
                }

                return StatusBarStrings.ElmSynchronizingLabel;
            }
        }

        /// <summary>
        /// Raises change notifications even for an unchanged value, and also for
        /// IsSeaNetCancelButtonVisible, which derives from this text.
        /// </summary>
        public string SeaNetStatus
        {
            get => this.seaNetStatus;
            set
            {
                this.seaNetStatus = value;
                this.RaisePropertyChanged(() => this.SeaNetStatus);
                this.RaisePropertyChanged(() => this.IsSeaNetCancelButtonVisible);
            }
        }

        /// <summary>
        /// A null, empty or whitespace status hides the cancel button.
        /// </summary>
        public bool IsSeaNetCancelButtonVisible => !string.IsNullOrWhiteSpace(this.seaNetStatus);

        public bool IsWizardsButtonVisible
        {
            get => this.isWizardsButtonVisible;
            set
            {
                this.isWizardsButtonVisible = value;
                this.RaisePropertyChanged(() => this.IsWizardsButtonVisible);
            }
        }

        public IActivateWindow ActivatableWindow { get; set; }
        public ICommand ImportComponentNoticeOk { get; private set; }
        public ICommand ImportComponentNoticeCancel { get; private set; }

        public bool ImportComponentNoticeIsActive
        {
            get => this.importComponentNoticeIsVisible;
            set
            {
                this.importComponentNoticeIsVisible = value;
                this.RaisePropertyChanged(() => this.ImportComponentNoticeIsActive);
            }
        }

        /// <summary>
        /// True only when the import queue exists and is empty while repairs remain, meaning the
        /// notice currently on screen asks about a repair.
        /// </summary>
        public bool IsRepairNotice => (this.componentImportList != null) && !this.componentImportList.Any() && this.componentReplaceList.Any();

        /// <summary>
        /// Shows the head of the import queue first and only then the head of the replace queue;
        /// Peek leaves the item in place, and ExecuteComponentNoticeAction dequeues it once the
        /// user answers.
        /// </summary>
        public string ImportComponentNoticeText
        {
            get
            {
                if ((this.componentImportList != null) && this.componentImportList.Any())
                {
                    ElectronicComponent component = this.componentImportList.Peek();
                    return string.Format(ElectronicComponentStrings.ElectronicComponentImportInitMessage, component.CylinderCode);
                }
                else if ((this.componentReplaceList != null) && this.componentReplaceList.Any())
                {
                    ElectronicComponent component = this.componentReplaceList.Peek();
                    return string.Format(ElectronicComponentStrings.ElectronicComponentRepairMessage, component.CylinderCode);
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Only a real change stores the value and starts the debounce timer; any exception is
        /// shown in a message box rather than propagated to the binding.
        /// </summary>
        public string SearchTerm
        {
            get => this.searchterm;
            set
            {
                if (value != this.searchterm)
                {
                    try
                    {
                        this.searchterm = value;
                        this.quicksearchTimer.Start();
                        this.RaisePropertyChanged(() => this.SearchTerm);
                    }
                    catch (Exception e)
                    {
                        this.uiServices.MessageBoxService.ShowMessage(e.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Cleans and removes every ribbon page before the base cleanup; RibbonPages must already
        /// be set by InitializeNavigation.
        /// </summary>
        public override void Cleanup()
        {
            foreach (RibbonPageViewModel ribbonPage in this.RibbonPages)
            {
                ribbonPage.Cleanup();
            }

            this.RibbonPages.Clear();

            base.Cleanup();
        }

        public NavigationItemViewModel NavigationSelectedItem
        {
            get => this.navigationSelectedItem;
            set => Set(() => this.NavigationSelectedItem, ref this.navigationSelectedItem, value);
        }

        /// <summary>
        /// Selects the group whose children contain the selected item, or null when no group
        /// contains it.
        /// </summary>
        public void RefreshNavBar()
        {
            this.NavigationSelectedGroup = this.NavigationItems.FirstOrDefault(i => i.Children.Contains(this.navigationSelectedItem));
        }

        public NavigationItemViewModel NavigationSelectedGroup
        {
            get => this.navigationSelectedGroup;
            set
            {
                this.navigationSelectedGroup = value;
                this.RaisePropertyChanged(() => this.NavigationSelectedGroup);
            }
        }

        public ObservableCollection<RibbonPageViewModel> RibbonPages { get; private set; }

        public ObservableCollection<NavigationItemViewModel> NavigationItems { get; private set; }

        public ObservableCollection<object> BackstageItems { get; set; }

        public BindingList<SearchItemViewModel> SearchItems
        {
            get => this.searchItems;
            set
            {
                this.searchItems = value;
                this.RaisePropertyChanged(() => this.SearchItems);
            }
        }

        public FrameworkElement CurrentMainView
        {
            get => this.currentMainView;
            set => this.Set(() => this.CurrentMainView, ref this.currentMainView, value);
        }

        /// <summary>
        /// Also disables the window close button while a dialog is shown and re-enables it when the
        /// view is set back to null.
        /// </summary>
        public FrameworkElement CurrentModalDialogView
        {
            get => this.currentModalDialogView;
            set
            {
                this.Set(() => this.CurrentModalDialogView, ref this.currentModalDialogView, value);
                this.RaisePropertyChanged(() => this.IsModalDialogVisible);
                this.IsCloseButtonEnabled = !this.IsModalDialogVisible;
            }
        }

        public bool IsModalDialogVisible => this.currentModalDialogView != null;

        /// <summary>
        /// Asks the search manager each time the binding reads it; nothing here raises a change for
        /// it.
        /// </summary>
        public bool IsQuickSearchVisible => this.searchManager.IsQuickSearchInstalled();

        public bool IsQuickSearchOpen
        {
            get => this.isQuickSearchOpen;
            set
            {
                this.isQuickSearchOpen = value;
                this.RaisePropertyChanged(() => this.IsQuickSearchOpen);
            }
        }

        /// <summary>
        /// Shown when an exit is postponed by the exit service; CancelExit and
        /// PreventExitServiceOnPropertyChanged hide it again.
        /// </summary>
        public bool IsExitingDialogVisible
        {
            get => this.isExitingDialogVisible;
            private set => Set(ref this.isExitingDialogVisible, value);
        }

        public ICommand CancelExitingDialogCommand { get; }

        /// <summary>
        /// Builds a new command on every read. Closing is allowed at once during a restart. It is
        /// refused with a beep while a modal dialog is open. Otherwise the user must confirm,
        /// unless the exit service already reports exiting. If the service then cannot exit, the
        /// backstage is closed, the exiting dialog is shown and closing is cancelled. Only a close
        /// that passes all checks stops SeaNet synchronization and logs the user out.
        /// </summary>
        public ICommand WindowClosingCommand => new SafeRelayCommand<CancelEventArgs>(
        args =>
        {
        if (this.IsRestartActive)
        {
        args.Cancel = false;
        return;
        }

        if (this.IsModalDialogVisible)
        {
        args.Cancel = true;
        SystemSounds.Beep.Play();
        return;
        }

        // When PreventExitServiceOnPropertyChanged closes the window, this check can skip the
        // question because the service already reports exiting.
        if (!this.preventExitService.IsExiting
        && this.uiServices.MessageBoxService.ShowMessage(
        MainWindowStrings.ExitApplicationConfirmationMessage,
        MainWindowStrings.ExitApplicationConfirmationTitle,
        MessageBoxButton.YesNo) != MessageBoxResult.Yes)
        {
        args.Cancel = true;
        return;
        }

        // PrepareExit must run before CanExit is read; a blocker such as sepSyncBlocker makes
        // CanExit false here.
        this.preventExitService.PrepareExit();
        if (!this.preventExitService.CanExit)
        {
        IsBackstageOpen = false;
        this.IsExitingDialogVisible = true;
        args.Cancel = true;
        return;
        }

        this.StopSeaNetSynchronization();
        this.currentUserManager.LogOut();
        },
        this.logger);

        /// <summary>
        /// Opens the access profile wizard as a modal dialog through a message carrying the view
        /// name "InitialWizardScreen" and no parameter.
        /// </summary>
        public ICommand LaunchAccessProfileWizard => new SafeRelayCommand(
        () => this.MessengerInstance.Send(
        new OpenModalDialogMessage<InitialWizardScreenViewModel>("InitialWizardScreen", null)),
        this.logger);

        public ICommand CloseModalDialogCommand { get; }

        /// <summary>
        /// When true, WindowClosingCommand lets the window close without confirmation, exit
        /// preparation or logout.
        /// </summary>
        public bool IsRestartActive { get; set; }

        /// <summary>
        /// Builds a new command on every read; NavigateTo executes it directly to clear any info
        /// bar before switching views.
        /// </summary>
        public ICommand CloseInfoBarCommand =>
        new SafeRelayCommand(
        () => { this.InfoBarContent = null; },
        this.logger);

        /// <summary>
        /// Also raises IsInfoBarVisible, which is true for any non-null content.
        /// </summary>
        public object InfoBarContent
        {
            get => this.infoBarContent;
            set
            {
                this.Set(() => this.InfoBarContent, ref this.infoBarContent, value);
                this.RaisePropertyChanged(() => this.IsInfoBarVisible);
            }
        }

        public bool IsInfoBarVisible => this.infoBarContent != null;

        public bool IsInfoBarIndicatingError
        {
            get => this.isInfoBarIndicatingError;
            set => this.Set(() => this.IsInfoBarIndicatingError, ref this.isInfoBarIndicatingError, value);
        }

        /// <summary>
        /// Only a real change notifies; the sent message also reaches this class, so opening saves
        /// the current view's layout and closing refreshes user and plan state.
        /// </summary>
        public bool IsBackstageOpen
        {
            get => this.isBackstageOpen;
            set
            {
                if (this.isBackstageOpen == value)
                {
                    return;
                }

                this.isBackstageOpen = value;
                this.RaisePropertyChanged(() => this.IsBackstageOpen);

                if (this.isBackstageOpen)
                {
                    this.MessengerInstance.Send(new BackstageOpenedMessage());
                }
                else
                {
                    this.MessengerInstance.Send(new BackstageCloseMessage());
                }
            }
        }

        public string SepStatus
        {
            get => this.sepStatus;
            set => this.Set(() => this.SepStatus, ref this.sepStatus, value);
        }

        public string CurrentLockingPlan
        {
            get => this.currentLockingPlan;
            set => this.Set(() => this.CurrentLockingPlan, ref this.currentLockingPlan, value);
        }

        public string CurrentUser
        {
            get => this.currentUser;
            set => this.Set(() => this.CurrentUser, ref this.currentUser, value);
        }

        /// <summary>
        /// A caption "Users" gives "GarveDex Access - Users"; an empty caption gives the bare title.
        /// </summary>
        public string TitleText
        {
            get
            {
                if (!string.IsNullOrEmpty(this.titleText))
                {
                    return $"{MainWindowViewModel.Title} - {this.titleText}";
                }

                return MainWindowViewModel.Title;
            }
            set
            {
                this.titleText = value;
                this.RaisePropertyChanged(() => this.TitleText);
            }
        }

        /// <summary>
        /// Driven by CurrentModalDialogView, so the close button is disabled exactly while a modal
        /// view is set.
        /// </summary>
        public bool IsCloseButtonEnabled
        {
            get => this.isCloseButtonEnabled;
            set => Set(ref this.isCloseButtonEnabled, value);
        }

        public bool IsNavigationBlocked
        {
            get => this.isNavigationBlocked;
            set => this.Set(() => this.IsNavigationBlocked, ref this.isNavigationBlocked, value);
        }

        /// <summary>
        /// Set from BlockBackStageViewClosing messages, together with disabling every backstage
        /// tab.
        /// </summary>
        public bool CancelCloseBackStageView
        {
            get => this.cancelCloseBackStageView;
            set => this.Set(() => this.CancelCloseBackStageView, ref this.cancelCloseBackStageView, value);
        }

        /// <summary>
        /// When the exiting dialog is shown, it takes precedence and is cancelled. Otherwise a
        /// modal view is closed only indirectly, through ModalDialogClosedMessage. Exceptions are
        /// logged and not rethrown.
        /// </summary>
        private void CloseModalDialog()
        {
            try
            {
                if (this.IsExitingDialogVisible)
                {
                    this.CancelExit();
                }
                else if (this.currentModalDialogView != null)
                {
                    this.MessengerInstance.Send(new ModalDialogClosedMessage());
                }
            }
            catch (Exception e)
            {
                this.logger.Error(e, "CloseModalDialog failed");
            }
        }

        /// <summary>
        /// Tells the exit service to cancel before hiding the dialog, so a later property change no
        /// longer closes the window.
        /// </summary>
        private void CancelExit()
        {
            this.preventExitService.CancelExit();
            this.IsExitingDialogVisible = false;
        }

        /// <summary>
        /// Runs on any property change of the exit service, but acts only while the exiting dialog
        /// is shown and exiting has become possible. The dispatched action checks the dialog again,
        /// because the user may cancel before it runs. Closing MainWindow goes back through
        /// WindowClosingCommand, which now finds no modal dialog and the service already exiting.
        /// </summary>
        private void PreventExitServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!this.IsExitingDialogVisible || !this.preventExitService.CanExit)
            {
                return;
            }

            this.uiServices.DispatcherService.BeginInvoke(() =>
                {
                    if (!this.IsExitingDialogVisible)
                    {
                        return;
                    }

                    this.IsExitingDialogVisible = false;
                    Application.Current.MainWindow?.Close();
                });
        }

        /// <summary>
        /// Selects the first child item across all groups whose Name equals viewName, or clears the
        /// selection when none matches.
        /// </summary>
        public void UpdateNavBar(string viewName)
        {
            NavigationItemViewModel navigationItem = this.NavigationItems.SelectMany(model => model.Children)
                .FirstOrDefault(item => item.Name == viewName);
            this.NavigationSelectedItem = navigationItem;
        }

        /// <summary>
        /// Closes the info bar, then shows the view. When a child item matches viewName, only the
        /// ribbon page with that item's key is selected, and the window title takes the item's
        /// caption. An unmatched name clears the selection and keeps the previous title and ribbon
        /// selection. Ribbon visibility is then re-filtered for the new view name. Focus is set
        /// synchronously at Background dispatcher priority, below layout and rendering work. The
        /// view must not be null.
        /// </summary>
        public void NavigateTo(string viewName, FrameworkElement view)
        {
            this.CloseInfoBarCommand.Execute(null);
            this.CurrentMainView = view;
            this.currentMainViewName = viewName;

            NavigationItemViewModel navigationItem = this.NavigationItems.SelectMany(model => model.Children)
                .FirstOrDefault(item => item.Name == viewName);

            if (navigationItem != null)
            {
                RibbonPageKey pageKey = navigationItem.RibbonPageKey;
                foreach (RibbonPageViewModel ribbonPage in this.RibbonPages)
                {
                    ribbonPage.IsSelected = ribbonPage.Key == pageKey;
                }
            }

            this.NavigationSelectedItem = navigationItem;

            if (navigationItem != null)
            {
                this.TitleText = navigationItem.Caption;
            }

            NavigationFilterContext context = new NavigationFilterContext(this.currentMainViewName, this.currentUserManager);
            this.RibbonPages.ForEach(p => p.UpdateVisibility(context));
            // Uses currentMainView's dispatcher, so a null view throws here.
            this.currentMainView.Dispatcher.Invoke(this.SetFocusToFocusControl, DispatcherPriority.Background);
        }

        public void BlockNavigationControls(bool block)
        {
            this.IsNavigationBlocked = block;
        }

        public void ShowInModalWindow(FrameworkElement view)
        {
            this.CurrentModalDialogView = view;
        }

        public bool IsModalWindowDisplayed => this.IsModalDialogVisible || this.CurrentModalDialogView != null;

        /// <summary>
        /// Clearing the view also re-enables the close button through the CurrentModalDialogView
        /// setter, and then focus returns to the main view's auto-focus element.
        /// </summary>
        public void CloseModalWindow()
        {
            this.CurrentModalDialogView = null;
            this.SetFocusToFocusControl();
        }

        /// <summary>
        /// Copies both lists into new observable collections and immediately applies the philosophy
        /// and license visibility filters to them.
        /// </summary>
        public void InitializeNavigation(List<RibbonPageViewModel> ribbonPages, List<NavigationItemViewModel> navigationItems)
        {
            this.NavigationItems = new ObservableCollection<NavigationItemViewModel>(navigationItems);
            this.RibbonPages = new ObservableCollection<RibbonPageViewModel>(ribbonPages);
            this.ShowNavigationItemsByPhilosophy();
            this.ShowRibbonsByPhilosophy();
        }

        /// <summary>
        /// The message is ignored and defaults to null so the constructor can call this too; the
        /// button is visible only when the current plan's philosophy is FocusPro.
        /// </summary>
        private void UpdateWizardAvailability(WizardAvailabilityChangedMessage message = null)
        {
            this.IsWizardsButtonVisible = this.currentUserManager.GetCurrentLockingPlanPhilosophy() == Philosophy.FocusPro;
        }

        /// <summary>
        /// A tick that arrives while UIU synchronization is still running is skipped. After the
        /// awaited run, the timer is rescheduled from the cron's next planned time. The shared
        /// SeaNetStatus text is cleared only if the VNT cron is idle, because both crons report
        /// through that one property.
        /// </summary>
        private async void UiuSyncTimerOnTick(object sender, EventArgs eventArgs)
        {
            if (this.uiuSynchronizationCron.IsSynchronizing)
            {
                Console.WriteLine("Skipped sea net synchronization timer tick");
                return;
            }

            this.SeaNetStatus = "SeaNet Synchro";
            await this.uiuSynchronizationCron.StartSynchronization(false);
            this.SetSynchronizationTimerInterval(this.uiuSyncTimer, this.uiuSynchronizationCron);
            if (!this.vntSynchronizationCron.IsSynchronizing)
            {
                this.SeaNetStatus = string.Empty;
            }
        }

        /// <summary>
        /// Mirrors UiuSyncTimerOnTick for the VNT cron and leaves the shared status alone while UIU
        /// synchronization still runs.
        /// </summary>
        private async void VntSyncTimerOnTick(object sender, EventArgs eventArgs)
        {
            if (this.vntSynchronizationCron.IsSynchronizing)
            {
                Console.WriteLine("Skipped sea net synchronization timer tick");
                return;
            }

            this.SeaNetStatus = "SeaNet Synchro";
            await this.vntSynchronizationCron.StartSynchronization(false);
            this.SetSynchronizationTimerInterval(this.vntSyncTimer, this.vntSynchronizationCron);
            if (!this.uiuSynchronizationCron.IsSynchronizing)
            {
                this.SeaNetStatus = string.Empty;
            }
        }

        /// <summary>
        /// Stops both the running synchronizations and the timers, but keeps the timers' intervals,
        /// so ResumeSynchronization can start them again.
        /// </summary>
        private void StopSeaNetSynchronization()
        {
            this.uiuSynchronizationCron.StopSynchronization();
            this.vntSynchronizationCron.StopSynchronization();
            this.uiuSyncTimer.Stop();
            this.vntSyncTimer.Stop();
            this.SeaNetStatus = string.Empty;
        }

        private void CloseQuickSearchPopUp(ClosePopUpMessage message)
        {
            this.IsQuickSearchOpen = false;
        }

        /// <summary>
        /// On a tick the timer stops, and an empty term just clears the results. Otherwise the term
        /// and the current plan id are captured, and the search runs through the dispatcher
        /// service. The last delegate resets quicksearchRunning, and search errors are ignored. If
        /// the term changed while searching, the results for the old term are shown and the timer
        /// is restarted. For example, typing "ab" and then "abc" shows hits for "ab" first,
        /// followed by a search for "abc".
        /// </summary>
        private void QuicksearchtimerOnTick(object sender, EventArgs e)
        {
            try
            {
                if (!this.quicksearchRunning)
                {
                    this.quicksearchTimer.Stop();
                    if (string.IsNullOrEmpty(this.SearchTerm))
                    {
                        this.SearchItems.Clear();
                        return;
                    }

                    var currentSearchTerm = this.SearchTerm;
                    int currentlockingplanId = this.container.Resolve<ILockingplanManager>().GetCurrentLockingplanDetails().Id;

                    this.uiServices.DispatcherService.RunAsyncAndContinue(
                        () => this.searchManager.Search(currentSearchTerm, currentlockingplanId),
                        result =>
                        {
                            List<SearchItemViewModel> viewModels = result
                                .Select(item => new SearchItemViewModel(item, this.uiServices)).ToList();

                            this.SearchItems = new BindingList<SearchItemViewModel>(viewModels);

                            if (currentSearchTerm != this.SearchTerm)
                            {
                                this.quicksearchTimer.Start();
                            }
                        },
                        exception => { },
                        () => this.quicksearchRunning = false);
                }
            }
            catch (Exception exception)
            {
                this.uiServices.MessageBoxService.ShowMessage(exception.ToString());
            }
        }

        /// <summary>
        /// Replaces both queues; a null list gives an empty queue, so after the first message
        /// neither queue is null. The notices are shown later, when FinishedSep arrives.
        /// </summary>
        private void ComponentImportChange(ComponentImportMessage msg)
        {
            this.componentImportList = msg.ImportedComponents == null ? new Queue<ElectronicComponent>() : new Queue<ElectronicComponent>(msg.ImportedComponents);
            this.componentReplaceList = msg.ReplacedComponents == null ? new Queue<ElectronicComponent>() : new Queue<ElectronicComponent>(msg.ReplacedComponents);
        }

        /// <summary>
        /// Leaving a SeaNet plan stops both timers and crons and clears the crons; entering or
        /// staying on one re-initializes the crons and restarts both timers at 60 seconds.
        /// </summary>
        private void LockingPlanChanged(LockingplanChangedMessage msg)
        {
            if (!this.currentUserManager.IsCurrentLockingPlanSeaNet())
            {
                this.vntSyncTimer.Stop();
                this.uiuSyncTimer.Stop();
                this.uiuSynchronizationCron.StopSynchronization();
                this.vntSynchronizationCron.StopSynchronization();
                this.uiuSynchronizationCron.Clear();
                this.vntSynchronizationCron.Clear();
            }
            else
            {
                this.InitializeSynchronizationTimers();
            }
        }

        /// <summary>
        /// Only views implementing ICanSaveMyLayout save anything; a failure is logged and shown in
        /// a message box but does not stop the backstage from opening.
        /// </summary>
        private void SaveLayoutForViewUnderBackstage()
        {
            try
            {
                ((this.currentMainView as ICanSaveMyLayout))?.SaveLayout();
            }
            catch (Exception e)
            {
                this.logger.Error(e, "SaveLayoutForViewUnderBackstage failed");
                this.uiServices.MessageBoxService.ShowMessage(e.ToString());
            }
        }

        /// <summary>
        /// Does nothing for non-SeaNet plans. Otherwise the first tick of each timer comes 60
        /// seconds after start, and later intervals come from SetTimerInterval.
        /// </summary>
        private void InitializeSynchronizationTimers()
        {
            if (!this.currentUserManager.IsCurrentLockingPlanSeaNet())
            {
                return;
            }

            this.uiuSynchronizationCron.Initialize();
            this.vntSynchronizationCron.Initialize();

            this.uiuSyncTimer.Interval = new TimeSpan(0, 0, 60);
            this.uiuSyncTimer.Start();
            this.vntSyncTimer.Interval = new TimeSpan(0, 0, 60);
            this.vntSyncTimer.Start();
        }

        /// <summary>
        /// The status text is set through the dispatcher service because the message may arrive off
        /// the UI thread.
        /// </summary>
        private void DeviceConnectionChange(DeviceMessage msg)
        {
            this.uiServices.DispatcherService
                .BeginInvoke(() => this.SepStatus = msg.IsConnected ? DevicesStrings.DeviceConnected : DevicesStrings.DeviceDisconnected);
        }

        /// <summary>
        /// The status text is chosen on the calling thread, and any other state gives an empty text
        /// that clears the status. If the main view's DataContext is not an IViewModelBase, the
        /// status is all that changes: there is no exit block, busy indicator, notice or finish
        /// step.
        /// </summary>
        private void DeviceConnectionChange(DeviceSyncingMessage msg)
        {
            string state = string.Empty;

            switch (msg.SyncingState)
            {
                case DeviceSyncingState.StartedSep:
                    {
                        state = DevicesStrings.DeviceSyncingStart;
                        break;
                    }

                case DeviceSyncingState.FinishedSep:
                    {
                        state = DevicesStrings.DeviceSyncingFinish;
                        break;
                    }

                case DeviceSyncingState.FailedSep:
                    {
                        state = string.Format(DevicesStrings.DeviceSyncingError, msg.Device.DeviceName);
                        break;
                    }
            }

            this.uiServices.DispatcherService.BeginInvoke(() =>
                {
                    this.SepStatus = state;

                    var viewmodel = this.CurrentMainView?.DataContext as IViewModelBase;
                    if (viewmodel is null)
                    {
                        return;
                    }

                    switch (msg.SyncingState)
                    {
                        case DeviceSyncingState.StartedSep:
                            // Takes the exit block before showing the busy indicator, so the
                            // application cannot exit while the device is synchronizing.
                            this.StartSepSynchronization();
                            viewmodel.BusyService.SetCustomHeader(DevicesStrings.DeviceSynchronization);
                            viewmodel.BusyService.IsBusyOn();
                            break;
                        case DeviceSyncingState.FailedSep:
                            // Only views marked ISynchronizationAware are refreshed after a
                            // failure; the error info bar and the finish step run for every view.
                            if (this.CurrentMainView is ISynchronizationAware)
                            {
                                this.RefreshCurrentMainView();
                            }

                            this.MessengerInstance.Send(OpenInfoBarMessage.CreateError(
                                string.Format(DevicesStrings.DeviceSyncingError, msg.Device.DeviceName)));
                            this.FinishSepSynchronization();
                            break;
                        case DeviceSyncingState.FinishedSep:
                            // Take backward compatibility as warning
                            if ((this.repairErrors.Count == 0) && (msg.Device != null)
                                                               && Version.TryParse(msg.Device.FirmwareVersion, out var firmwareVersion)
                                                               // 1.2.x is starting point for qualified version (after base mutation synchro is implemented)
                                                               && firmwareVersion < new Version(1, 2))
                            {
                                this.MessengerInstance.Send(OpenInfoBarMessage.CreateWarning(string.Format(DevicesStrings.OutdatedSepVersionFormat, firmwareVersion)));
                            }

                            // Pending imports or repairs show the notice and delay
                            // FinishSepSynchronization until CheckRemainingNotices has emptied
                            // both queues; the exit block stays held until then.
                            if (this.componentImportList != null)
                            {
                                if (this.componentImportList.Any() || this.componentReplaceList.Any())
                                {
                                    this.ImportComponentNoticeIsActive = true;
                                    this.RaisePropertyChanged(() => this.ImportComponentNoticeText);
                                    this.RaisePropertyChanged(() => this.IsRepairNotice);
                                }
                                else
                                {
                                    this.FinishSepSynchronization();
                                }
                            }
                            else
                            {
                                this.FinishSepSynchronization();
                            }

                            break;
                    }
                });
        }

        /// <summary>
        /// Takes the block only once, so repeated start messages do not stack blockers.
        /// </summary>
        private void StartSepSynchronization()
        {
            if (this.sepSyncBlocker is null)
            {
                this.sepSyncBlocker = this.preventExitService.StartBlocking();
            }
        }

        /// <summary>
        /// Reports all failed repairs in one error. For example, cylinder codes 12 and 34 give
        /// "SC12, SC34". It then releases the exit block, turns the busy indicator off and
        /// refreshes the view if a refresh was postponed or the view is synchronization-aware.
        /// CurrentMainView must not be null.
        /// </summary>
        private void FinishSepSynchronization()
        {
            var viewmodel = this.CurrentMainView.DataContext as IViewModelBase;

            if (this.repairErrors.Count > 0)
            {
                var failedComponents = new StringBuilder();
                failedComponents.Append("SC");
                failedComponents.Append(this.repairErrors[0].CylinderCode);

                for (int i = 1; i < this.repairErrors.Count; i++)
                {
                    failedComponents.Append(", SC");
                    failedComponents.Append(this.repairErrors[i].CylinderCode);
                }

                this.MessengerInstance.Send(
                    OpenInfoBarMessage.CreateError(
                        string.Format(
                            ElectronicComponentStrings.ElectronicComponentRepairFullMutationFailMessage,
                            failedComponents)));
                this.repairErrors.Clear();
            }

            this.sepSyncBlocker?.Dispose();
            this.sepSyncBlocker = null;

            if (viewmodel is null)
            {
                return;
            }

            viewmodel.BusyService.IsBusyOff();

            if (this.postponeRefreshCurrentMainView || this.CurrentMainView is ISynchronizationAware)
            {
                this.postponeRefreshCurrentMainView = false;
                this.RefreshCurrentMainView();
            }
        }

        /// <summary>
        /// BackstageItems must be set; only items that are BackstageTabItem are enabled or
        /// disabled.
        /// </summary>
        private void BlockBackStageViewClosing(BlockBackStageViewClosing msg)
        {
            this.CancelCloseBackStageView = msg.IsBlock;

            foreach (object item in this.BackstageItems)
            {
                if (item is BackstageTabItem view)
                {
                    view.IsEnabled = !msg.IsBlock;
                }
            }
        }

        /// <summary>
        /// Direct content wins; otherwise a view is resolved by name from the container and given
        /// the message's view model as DataContext. The error flag is taken from the message in
        /// both cases.
        /// </summary>
        private void OpenInfoBar(OpenInfoBarMessage message)
        {
            if (message.Content != null)
            {
                this.InfoBarContent = message.Content;
            }
            else
            {
                FrameworkElement view = this.container.ResolveOptionalNamed<FrameworkElement>(message.ViewName);
                view.DataContext = message.ViewModel;
                this.InfoBarContent = view;
            }

            this.IsInfoBarIndicatingError = message.IndicatesError;
        }

        private void CloseInfoBar(CloseInfoBarMessage message)
        {
            this.InfoBarContent = null;
            this.isInfoBarIndicatingError = false;
        }

        /// <summary>
        /// Reuses the grid refresh handler, which ignores its message, to focus the view's
        /// auto-focus element.
        /// </summary>
        private void SetFocusToFocusControl()
        {
            this.GridRefreshFinished(null);
        }

        /// <summary>
        /// Reads the element name from FocusControl.AutoFocusNameProperty on the main view and
        /// looks it up in the view's name scope. A null view, a blank name, a missing element, an
        /// element that cannot take focus or one that already has focus is left alone.
        /// </summary>
        private void GridRefreshFinished(RefreshFinishedMessage message)
        {
            var elementToFocusName = (string)this.currentMainView?.GetValue(FocusControl.AutoFocusNameProperty);
            if (!string.IsNullOrWhiteSpace(elementToFocusName))
            {
                FrameworkElement elementToFocus = (FrameworkElement)this.currentMainView.FindName(elementToFocusName);

                if (elementToFocus != null && elementToFocus.Focusable && !elementToFocus.IsFocused)
                {
                    elementToFocus.Focus();
                }
            }
        }

        private void OnOpenBackstage(BackstageOpenedMessage obj)
        {
            this.SaveLayoutForViewUnderBackstage();
        }

        /// <summary>
        /// When the user, plan or philosophy changed, the navigation and ribbon filters are applied
        /// again. The view is refreshed at once, or only after SEP synchronization ends if it is
        /// still running. Without such a change, the view is refreshed only if an import touched
        /// the current plan, and the import flag is reset in every case.
        /// </summary>
        private void OnCloseBackstage(BackstageCloseMessage message)
        {
            if (this.RefreshUserAndLockingPlan())
            {
                this.ShowNavigationItemsByPhilosophy();
                this.ShowRibbonsByPhilosophy();

                if (this.sepSyncBlocker != null)
                {
                    this.postponeRefreshCurrentMainView = true;
                }
                else
                {
                    this.RefreshCurrentMainView();
                }
            }
            else
            {
                if (GarveDexApplication.IsDataRefreshAfterImportRequired)
                {
                    int currentLPId = this.container.Resolve<ICurrentUserManager>().GetCurrentLockingplanId();

                    if (GarveDexApplication.LastImportedPlanId == currentLPId)
                    {
                        this.RefreshCurrentMainView();
                    }

                    GarveDexApplication.IsDataRefreshAfterImportRequired = false;
                }
            }
        }

        /// <summary>
        /// Reopens the view by name through a message, so a name replaced by
        /// ShowNavigationItemsByPhilosophy opens the replacement view.
        /// </summary>
        private void RefreshCurrentMainView()
        {
            this.MessengerInstance.Send(new OpenViewWithFocusMessage(this.currentMainViewName, null));
        }

        /// <summary>
        /// Throws InvalidOperationException when the current view does not implement
        /// ICanExportGrid; PrintLockingplanMatrix and ShowPrintPreview follow the same pattern.
        /// </summary>
        private void ExportGridToXls(ExportGridToXlsMessage message)
        {
            if (this.CurrentMainView is ICanExportGrid exportableView)
            {
                exportableView.ExportToXls();
            }
            else
            {
                throw new InvalidOperationException("No possible call Export grid of no exportable view.");
            }
        }

        private void PrintLockingplanMatrix(PrintLockingplanMatrixMessage message)
        {
            if (this.CurrentMainView is ICanPrintLockinplanMatrix printableView)
            {
                printableView.PrintLockinplanMatrix();
            }
            else
            {
                throw new InvalidOperationException("No possible call for print locking plan matrix.");
            }
        }

        private void ShowPrintPreview(GridPrintPreviewMessage message)
        {
            if (this.CurrentMainView is ICanPrintPreviewGrid printableView)
            {
                printableView.ShowPrintPreview();
            }
            else
            {
                throw new InvalidOperationException("No possible call for show print preview.");
            }
        }

        private void ShowVisualization(ShowVisualizationMessage message)
        {
            this.showVisualization.ShowVisualization();
        }

        /// <summary>
        /// On-demand request: ignored while UIU synchronization runs, and it passes true where the
        /// timer passes false; the timer is not rescheduled here.
        /// </summary>
        private async void SynchronizeUiuComponent(UiuSynchronizeComponentRequest msg)
        {
            if (this.uiuSynchronizationCron.IsSynchronizing)
            {
                return;
            }

            await this.uiuSynchronizationCron.StartSynchronization(true);
        }

        /// <summary>
        /// Same as SynchronizeUiuComponent, for the VNT cron.
        /// </summary>
        private async void SynchronizeVntMedium(VntSynchronizeMediumRequest msg)
        {
            if (this.vntSynchronizationCron.IsSynchronizing)
            {
                return;
            }

            await this.vntSynchronizationCron.StartSynchronization(true);
        }

        /// <summary>
        /// Re-plans first, then reschedules the timer unless a synchronization is running; in that
        /// case the tick handler reschedules once the run completes.
        /// </summary>
        private void SynchroIntervalVntChange(SynchroIntervalVntChangedMessage msg)
        {
            this.vntSynchronizationCron.PlanNextSynchronization();

            if (this.vntSynchronizationCron.IsSynchronizing)
            {
                return;
            }

            this.SetSynchronizationTimerInterval(this.vntSyncTimer, this.vntSynchronizationCron);
        }

        /// <summary>
        /// Mirrors SynchroIntervalVntChange for the UIU cron and timer.
        /// </summary>
        private void SynchroIntervalUiuChange(SynchroIntervalUiuChangedMessage msg)
        {
            this.uiuSynchronizationCron.PlanNextSynchronization();

            if (this.uiuSynchronizationCron.IsSynchronizing)
            {
                return;
            }

            this.SetSynchronizationTimerInterval(this.uiuSyncTimer, this.uiuSynchronizationCron);
        }

        private void StopSynchronization(SeaNetStopSynchronizationMessage msg)
        {
            this.StopSeaNetSynchronization();
            Console.WriteLine("Synchronization stopped due to locking plan manipulation (Backup, Export, Restore)");
        }

        /// <summary>
        /// Restarts only stopped timers that have a non-zero interval. A timer that never got an
        /// interval, because no SeaNet plan was initialized, stays off.
        /// </summary>
        private void ResumeSynchronization(SeaNetResumeSynchronizationMessage msg)
        {
            if (!this.uiuSyncTimer.IsEnabled && this.uiuSyncTimer.Interval != new TimeSpan(0, 0, 0))
            {
                this.uiuSyncTimer.Start();
            }

            if (!this.vntSyncTimer.IsEnabled && this.vntSyncTimer.Interval != new TimeSpan(0, 0, 0))
            {
                this.vntSyncTimer.Start();
            }

            Console.WriteLine("Synchronization resumed");
        }

        /// <summary>
        /// The active check makes a second click a no-op, because the notice is hidden first. An
        /// import notice is simply removed. A replace notice is removed too, and when repair is
        /// chosen, a full-rewrite change for that component is generated and saved through the
        /// dispatcher service. Success goes straight on to CheckRemainingNotices, and failure
        /// records the component before doing so. The early return keeps CheckRemainingNotices from
        /// running twice. Cancel on a repair notice drops it without repairing.
        /// </summary>
        private void ExecuteComponentNoticeAction(bool performRepair)
        {
            if (!this.ImportComponentNoticeIsActive)
            {
                return;
            }

            this.ImportComponentNoticeIsActive = false;

            if (this.componentImportList.Any())
            {
                this.componentImportList.Dequeue();
            }
            else if (this.componentReplaceList.Any())
            {
                ElectronicComponent component = this.componentReplaceList.Dequeue();

                if (performRepair)
                {
                    FullRewriteModification change = new FullRewriteModification(ModifiedEntityType.ElectronicComponent, component.Id);
                    this.uiServices.DispatcherService.RunAsyncAndContinue(
                        () =>
                        {
                            this.jobManager.GenerateChanges(new[] { change }, null);
                            this.unitOfWork.SaveChanges();
                        },
                        this.CheckRemainingNotices,
                        e =>
                        {
                            this.repairErrors.Add(component);
                            this.CheckRemainingNotices();
                        });
                    return;
                }
            }

            this.CheckRemainingNotices();
        }

        /// <summary>
        /// Shows the notice again with the next text. For example, with one import and one replace
        /// queued, OK on the import brings up the repair notice. Once both queues are empty, the
        /// notice is hidden and SEP synchronization is finished.
        /// </summary>
        private void CheckRemainingNotices()
        {
            this.ImportComponentNoticeIsActive = true;
            this.RaisePropertyChanged(() => this.ImportComponentNoticeText);
            this.RaisePropertyChanged(() => this.IsRepairNotice);

            if (!this.componentImportList.Any()
                && !this.componentReplaceList.Any())
            {
                this.ImportComponentNoticeIsActive = false;
                this.FinishSepSynchronization();
            }
        }

        /// <summary>
        /// Returns true when the formatted user label differs under a current-culture comparison,
        /// or when the plan id or philosophy differs from the cached values. The very first call
        /// therefore returns true because CurrentUser starts null. The plan is read in a child
        /// lifetime scope that is disposed right after. A null plan leaves the plan label and the
        /// cached values unchanged.
        /// </summary>
        private bool RefreshUserAndLockingPlan()
        {
            bool isChanged = false;
            ICurrentUserManager currentUserManager = this.container.Resolve<ICurrentUserManager>();
            string currentUser = string.Format(StatusBarStrings.CurrentUserLabel, currentUserManager.GetCurrentUserLogin());

            if (string.Compare(this.CurrentUser, currentUser, System.StringComparison.CurrentCulture) != 0)
            {
                isChanged = true;
            }

            this.CurrentUser = currentUser;

            Lockingplan lockingplan;
            using (var context = this.container.Resolve<ILifetimeScope>().BeginLifetimeScope())
            {
                lockingplan = context.Resolve<ILockingplanManager>().GetCurrentLockingplanDetails();
            }

            if (lockingplan != null)
            {

                // Non-imported plans get an "F" prefix: plan number 123 shows as "F123" when not
                // imported and as "123" when imported.
                var reservedPrefix = lockingplan.Imported ? string.Empty : "F";
                string number = $"{reservedPrefix}{lockingplan.LockingplanNumber}";
                string currentLockingPlan = string.Format(StatusBarStrings.CurrentLockingPlanLabel, number, lockingplan.Name);

                if (this.currentLockingPlanId != lockingplan.Id
                    || this.currentLockingPlanPhilosophy != lockingplan.GetPhilosophy())
                {
                    isChanged = true;
                }

                this.currentLockingPlanId = lockingplan.Id;
                this.currentLockingPlanPhilosophy = lockingplan.GetPhilosophy();

                this.CurrentLockingPlan = currentLockingPlan;
            }

            return isChanged;
        }

        /// <summary>
        /// Updates the visibility of every group and every child from a snapshot taken with
        /// ToArray. If the selected item's group or any of its children is now hidden, only
        /// currentMainViewName changes. It becomes the first visible child of that group, or the
        /// first visible group that has a visible child. The caller's refresh then opens that name.
        /// Single requires the selected item to belong to exactly one group.
        /// </summary>
        private void ShowNavigationItemsByPhilosophy()
        {
            NavigationFilterContext context = new NavigationFilterContext(this.currentMainViewName, this.currentUserManager);

            foreach (NavigationItemViewModel viewModel in this.NavigationItems
                .Concat(this.NavigationItems.SelectMany(g => g.Children))
                .ToArray())
            {
                viewModel.UpdateVisibility(context);
            }

            if (this.NavigationSelectedItem is null)
            {
                return;
            }

            NavigationItemViewModel navigationGroupItem = this.NavigationItems
                .Single(ni => ni.Children.Contains(this.NavigationSelectedItem));

            if (!navigationGroupItem.IsVisible || navigationGroupItem.Children.Any(i => !i.IsVisible))
            {
                NavigationItemViewModel firstVisibleItem = navigationGroupItem.IsVisible
                    ? navigationGroupItem.Children.First(i => i.IsVisible)
                    : this.NavigationItems.First(n => n.IsVisible && n.Children.FirstOrDefault(c => c.IsVisible) != null);
                this.currentMainViewName = firstVisibleItem.Name;
            }
        }

        private void ShowRibbonsByPhilosophy()
        {
            NavigationFilterContext context = new NavigationFilterContext(this.currentMainViewName, this.currentUserManager);
            this.RibbonPages.ForEach(p => p.UpdateVisibility(context));
        }

        /// <summary>
        /// Reads the cron's next planned time and measures it against the local clock.
        /// </summary>
        private void SetSynchronizationTimerInterval(DispatcherTimer timer, ISynchronizationCron synchronizationCron)
        {
            DateTime? plannedSynchronization = synchronizationCron.GetNextSynchronization();
            this.SetTimerInterval(timer, DateTime.Now, plannedSynchronization);
        }

        /// <summary>
        /// With no planned time, the timer stops. Otherwise the interval is 30 seconds when the
        /// plan is due within 30 seconds or already past, and the exact remaining time when it is
        /// later. For example, a plan 20 seconds ahead gives 30 s, and one 5 minutes ahead gives 5
        /// min. A stopped timer is then started.
        /// </summary>
        private void SetTimerInterval(DispatcherTimer timer, DateTime currentTime, DateTime? nextPlanned)
        {
            if (!nextPlanned.HasValue)
            {
                timer.Stop();
                Console.WriteLine("Synchronization timer has been stopped");
                return;
            }

            timer.Interval =
                (currentTime.AddSeconds(30) > nextPlanned)
                    ? new TimeSpan(0, 0, 30)
                    : nextPlanned.Value - currentTime;

            if (!timer.IsEnabled)
            {
                timer.Start();
            }

            Console.WriteLine("Interval set to: {0}", timer.Interval);
            Console.WriteLine("Next synchronization at: {0}", nextPlanned);
        }

        /// <summary>
        /// ActivatableWindow must be assigned before any IFocusMessage arrives.
        /// </summary>
        private void OnFocusMessage(IFocusMessage message)
        {
            this.ActivatableWindow.Activate();
        }

        private void OnElmSynchronizing(ElmSynchronizingMessage message)
        {
            this.RaisePropertyChanged(() => this.ElmStatus);
        }

        /// <summary>
        /// ViewName is fixed when the context is created, while philosophy, SeaNet flag and license
        /// are read from the user manager each time they are accessed.
        /// </summary>
        private class NavigationFilterContext : INavigationFilterContext
        {
            private readonly ICurrentUserManager currentUserManager;

            public NavigationFilterContext(string viewName, ICurrentUserManager currentUserManager)
            {
                this.ViewName = viewName;
                this.currentUserManager = currentUserManager;
            }

            public string ViewName { get; }
            public Philosophy Philosophy => this.currentUserManager.GetCurrentLockingPlanPhilosophy();
            public bool IsSeaNet => this.currentUserManager.IsCurrentLockingPlanSeaNet();
            public ILicenseInfo License => this.currentUserManager.CurrentLicense;
        }
    }
}
