/*
 * A grid row view model for one electronic component, paired with its entry point and that entry
 * point's mechanical component, that loads expandable detail lists on demand. SetEntity sets Id
 * and replaces the three child view models, which start as the Null view models built in the
 * constructor. The hyperlink commands read those child view models to send an
 * OpenViewWithFocusMessage naming another grid and the linked item's Id. Loading details fetches
 * media lists, job transfers with pending and transferred counts, and door groups from the grid
 * query on background tasks, and wraps each in a new BindingList. Collapsing sets those lists back
 * to null. RefreshRowAsync re-reads the row and then reloads either only the job counts, when
 * collapsed, or all details, when expanded.
 */
using System;
using DevExpress.Xpf.Grid;
using System.Linq;
using System.Windows.Input;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Collections.Generic;
using GalaSoft.MvvmLight.CommandWpf;

using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.Security;

using Utility.Logging;

using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Data.ReadStore.Components;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus, Philosophy.FocusPro)]
    public class ElectronicComponentsGridRowViewModel : ComponentGridRowViewModelBase
    {
        #region Fields

        readonly IMediaManager mediaManager;
        readonly IJobManager jobsManager;
        readonly ICurrentUserManager currentUserManager;
        readonly ILogger logger;
        readonly IChangeHandlerManager changeHandlerManager;
        /// <summary>
        /// The only dependency checked for null, and the source of all component, media, transfer,
        /// job count and door group data read in this class.
        /// </summary>
        readonly IElectronicComponentsGridQuery dataQuery;

        /// <summary>
        /// These back JobStatusText and should be changed through PendingJobs and TransferredJobs,
        /// so that both change notifications fire.
        /// </summary>
        int pendingJobs;
        int transferredJobs;

        /// <summary>
        /// These five lists stay null until details are loaded, and OnCollapseDetails nulls them
        /// again. Each load assigns a new list through its property instead of changing the old
        /// one, so bindings receive a property change.
        /// </summary>
        BindingList<MediumRowItemViewModel> allowedMedia;
        BindingList<MediumRowItemViewModel> whiteListedMedia;
        BindingList<MediumRowItemViewModel> blackListedMedia;
        BindingList<TransferRowItemViewModel> transfers;
        BindingList<DoorGroupRowItemViewModel> assignedDoorGroupList;
        #endregion

        #region Construction

        /// <summary>
        /// Only dataQuery is validated. Several arguments (entryPointsManager, componentsManager,
        /// uiServices, unitOfWork, entryPointPositionManager, datesValidator, commandBus) are only
        /// passed on to the Null child view models and are not stored.
        /// </summary>
        public ElectronicComponentsGridRowViewModel(IEntryPointsManager entryPointsManager,
            IComponentsManager componentsManager,
            IJobManager jobsManager,
            IMediaManager mediaManager,
            IChangeHandlerManager changeHandlerManager,
            ICurrentUserManager currentUserManager,
            IUiServicesFacade uiServices,
            IUnitOfWorkService unitOfWork,
            IEntryPointMapPositionManager entryPointPositionManager,
            IDatesValidator datesValidator,
            ILogger logger,
            IElectronicComponentsGridQuery dataQuery,
            Data.WriteStore.ICommandBus commandBus)
        {
            if (dataQuery == null)
            {
                throw new ArgumentNullException(nameof(dataQuery));
            }

            this.dataQuery = dataQuery;

            this.mediaManager = mediaManager;
            this.changeHandlerManager = changeHandlerManager;
            this.jobsManager = jobsManager;
            this.currentUserManager = currentUserManager;
            this.logger = logger;

            // Until SetEntity runs, the three child properties hold these Null instances rather
            // than null, which the entry point and mechanical link handlers rely on because they
            // do not null-check.
            this.ElectronicComponentViewModel = new NullElectronicComponentViewModel(componentsManager,
                jobsManager,
                mediaManager,
                currentUserManager,
                uiServices,
                datesValidator,
                unitOfWork,
                logger,
                commandBus);

            this.MechanicalComponentViewModel = new NullMechanicalComponentViewModel(componentsManager, uiServices, this.logger);

            this.EntryPointViewModel = new NullEntryPointViewModel(entryPointsManager, unitOfWork, uiServices, entryPointPositionManager);
        }
        #endregion

        #region Commands handlers
        #region HyperLink command handlers
        /// <summary>
        /// Each link command is created on the first get and then cached by the ??= pattern. It can
        /// execute only while Id is non-zero, that is, after an Id has been assigned, for example
        /// by SetEntity.
        /// </summary>
        SafeRelayCommand entryPointIdLinkClickedCommand;
        public ICommand EntryPointIdLinkClicked
        {
            get
            {
                return entryPointIdLinkClickedCommand ??
                    (entryPointIdLinkClickedCommand = new SafeRelayCommand(OnEntryPointIdLinkClicked, () => Id != 0));
            }
        }

        SafeRelayCommand mechanicalComponentCylinderNumberLinkClickedCommand;
        public ICommand MechanicalComponentCylinderNumberLinkClicked
        {
            get
            {
                return mechanicalComponentCylinderNumberLinkClickedCommand ??
                    (mechanicalComponentCylinderNumberLinkClickedCommand = new SafeRelayCommand(OnMechanicalComponentCylinderNumberLinkClicked, () => Id != 0));
            }
        }

        SafeRelayCommand componentTimeProfileIdLinkClickedCommand;
        public ICommand ComponentTimeProfileIdLinkClicked
        {
            get
            {
                return componentTimeProfileIdLinkClickedCommand ??
                    (componentTimeProfileIdLinkClickedCommand = new SafeRelayCommand(OnComponentTimeProfileIdLinkClicked, () => Id != 0));
            }
        }

        SafeRelayCommand componentCalendarIdLinkClickedCommand;
        public ICommand ComponentCalendarIdLinkClicked
        {
            get
            {
                return componentCalendarIdLinkClickedCommand ??
                    (componentCalendarIdLinkClickedCommand = new SafeRelayCommand(OnComponentCalendarIdLinkClicked, () => Id != 0));
            }
        }

        SafeRelayCommand componentUiuDeviceIdLinkClickedCommand;
        public ICommand ComponentUiuDeviceIdLinkClicked
        {
            get
            {
                return componentUiuDeviceIdLinkClickedCommand ??
                    (componentUiuDeviceIdLinkClickedCommand = new SafeRelayCommand(OnComponentUiuDeviceIdLinkClicked, () => Id != 0));
            }
        }
        #endregion
        #endregion

        #region Properties
        public IEntryPointViewModel EntryPointViewModel { get; private set; }
        public IMechanicalComponentViewModel MechanicalComponentViewModel { get; private set; }
        public IElectronicComponentViewModel ElectronicComponentViewModel { get; private set; }

        /// <summary>
        /// The null-conditional yields null instead of throwing if the electronic component view
        /// model is null.
        /// </summary>
        public Boolean? StartDateActive => this.ElectronicComponentViewModel?.StartDateActive;
        public Boolean? EndDateActive => this.ElectronicComponentViewModel?.EndDateActive;

        /// <summary>
        /// The setter does not compare with the old value, so every assignment raises both
        /// notifications. JobStatusText is raised too because it is derived from this field.
        /// </summary>
        public int PendingJobs
        {
            get { return pendingJobs; }
            set
            {
                pendingJobs = value;
                RaisePropertyChanged(() => PendingJobs);
                RaisePropertyChanged(() => JobStatusText);
            }
        }

        public int TransferredJobs
        {
            get { return transferredJobs; }
            set
            {
                transferredJobs = value;
                RaisePropertyChanged(() => TransferredJobs);
                RaisePropertyChanged(() => JobStatusText);
            }
        }

        /// <summary>
        /// For example, 3 pending and 5 transferred gives "3 / 5".
        /// </summary>
        public string JobStatusText => pendingJobs + " / " + transferredJobs;

        public BindingList<MediumRowItemViewModel> BlackListedMedia
        {
            get { return blackListedMedia; }
            set
            {
                blackListedMedia = value;
                RaisePropertyChanged(() => BlackListedMedia);
            }
        }

        public BindingList<MediumRowItemViewModel> WhiteListedMedia
        {
            get { return whiteListedMedia; }
            set
            {
                whiteListedMedia = value;
                RaisePropertyChanged(() => WhiteListedMedia);
            }
        }

        public BindingList<MediumRowItemViewModel> AllowedMedia
        {
            get { return allowedMedia; }
            set
            {
                allowedMedia = value;
                this.RaisePropertyChanged(() => AllowedMedia);
            }
        }

        public BindingList<TransferRowItemViewModel> Transfers
        {
            get { return transfers; }
            set
            {
                transfers = value;
                RaisePropertyChanged(() => Transfers);
            }
        }

        public BindingList<DoorGroupRowItemViewModel> AssignedDoorGroupList
        {
            get { return assignedDoorGroupList; }
            set
            {
                assignedDoorGroupList = value;
                RaisePropertyChanged(() => AssignedDoorGroupList);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// The three loads run one after another. Each helper catches and logs its own exceptions,
        /// so a failure loading media does not stop jobs or door groups from loading.
        /// </summary>
        protected override async Task LoadDetailsAsync()
        {
            await LoadMediaDataAsync();
            await LoadJobsDataAsync();
            await LoadDoorGroupsDataAsync();
        }

        async Task LoadMediaDataAsync()
        {
            try
            {
                // Each query runs on a background task through StartNew, but the awaits are
                // sequential, so the queries run one at a time. Without ConfigureAwait, the code
                // after each await resumes on the caller's captured context when there is one.
                ElectronicMediumDetailsItem[] whiteList = await Task.Factory.StartNew(() => dataQuery.GetWhiteListedMedia(this.Id).ToArray());
                ElectronicMediumDetailsItem[] blacklist = await Task.Factory.StartNew(() => dataQuery.GetBlackListedMedia(Id).ToArray());
                List<ElectronicMediumDetailsItem> allowed = (await Task.Factory.StartNew(() => dataQuery.GetAllowedMedia(this.Id))).CastToList();
                var entityEqualthComparer = new EntityIdComparer<ElectronicMediumDetailsItem>();

                // Effective allowed media = (allowed ∪ white list) minus black list, matched
                // through the comparer. For example, allowed {1,2}, white {3} and black {2} give
                // {1,3}. Union also drops duplicates and keeps the first instance met, so a medium
                // that is both allowed and white-listed comes from the allowed list.
                var effectiveAllowed = allowed.Union(whiteList, entityEqualthComparer).Except(blacklist, entityEqualthComparer).ToList();

                // Black-listed and white-listed rows always get the fixed flags (true, false),
                // whatever the other lists contain.
                IEnumerable<MediumRowItemViewModel> blackListedMediaViewModels = blacklist.Select(m => new MediumRowItemViewModel(m, true, false, mediaManager));
                IEnumerable<MediumRowItemViewModel> whiteListedMediaViewModels = whiteList.Select(m => new MediumRowItemViewModel(m, true, false, mediaManager));
                // The two flags are taken from the raw lists, not from effectiveAllowed, so each row shows
                // whether it is white-listed and whether it was directly allowed. A medium that is
                // only white-listed gets (true, false).
                IEnumerable<MediumRowItemViewModel> allowedMediaViewModels = effectiveAllowed.Select(m => new MediumRowItemViewModel(m,
                    whiteList.Any(w => w.Id == m.Id),
                    allowed.Any(a => a.Id == m.Id),
                    mediaManager));

                // The properties are assigned only after all three queries have succeeded. If any
                // query throws, the previous lists, possibly null, stay in place.
                this.BlackListedMedia = new BindingList<MediumRowItemViewModel>(blackListedMediaViewModels.ToList());
                this.WhiteListedMedia = new BindingList<MediumRowItemViewModel>(whiteListedMediaViewModels.ToList());
                this.AllowedMedia = new BindingList<MediumRowItemViewModel>(allowedMediaViewModels.ToList());
            }
            catch (Exception ex)
            {
                // Only the message is logged and the exception is swallowed, so LoadDetailsAsync
                // goes on to the next loader.
                logger.Error(ex.Message);
            }
        }

        async Task LoadJobsDataAsync()
        {
            try
            {
                // The philosophy is used only for the last constructor argument of each transfer
                // row: false under FocusPro, true otherwise.
                var philosophy = await Task.Factory.StartNew(() => currentUserManager.GetCurrentLockingPlanPhilosophy());
                IEnumerable<JobTransfer> jobTransfers = await Task.Factory.StartNew(() => dataQuery.GetTransfersForComponent(this.Id));
                // Item1 is used as the pending count and Item2 as the transferred count below.
                Tuple<int, int> jobsCount = await Task.Factory.StartNew(() => dataQuery.GetUnfinishedJobsCount(this.Id));

                // One translation manager is shared by every transfer row built in this load.
                var translationManager = new ChangeTranslationManager(changeHandlerManager);
                // Select is lazy, so the row view models are built by the ToList below, after the
                // awaits, on the resumed context.
                IEnumerable<TransferRowItemViewModel> transferRowItemViewModels =
                    jobTransfers.Select(jd => new TransferRowItemViewModel(jd, this.jobsManager, translationManager, this.logger, philosophy != Philosophy.FocusPro));
                this.Transfers = new BindingList<TransferRowItemViewModel>(transferRowItemViewModels.ToList());
                this.PendingJobs = jobsCount.Item1;
                this.TransferredJobs = jobsCount.Item2;
            }
            catch (Exception ex)
            {
                // A failure leaves Transfers and both job counts at their previous values.
                logger.Error(ex.Message);
            }
        }

        async Task LoadDoorGroupsDataAsync()
        {
            try
            {
                // The door groups are turned into rows after the await, and the list is replaced
                // only if the query succeeds.
                IEnumerable<DoorGroup> doorGroups = await Task.Factory.StartNew(() => dataQuery.GetDoorGroups(this.Id));

                IEnumerable<DoorGroupRowItemViewModel> doorGroupItems = doorGroups.Select(dg => new DoorGroupRowItemViewModel(dg));
                this.AssignedDoorGroupList = new BindingList<DoorGroupRowItemViewModel>(doorGroupItems.ToList());
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// Each link handler sends the name of the target grid and the Id of the linked item. These
        /// two handlers have no null check and read Id straight from the child view model.
        /// </summary>
        void OnEntryPointIdLinkClicked() { MessengerInstance.Send(new OpenViewWithFocusMessage("EntryPointsGrid", this.EntryPointViewModel.Id)); }
        void OnMechanicalComponentCylinderNumberLinkClicked() { MessengerInstance.Send(new OpenViewWithFocusMessage("MechanicalComponentsGrid", this.MechanicalComponentViewModel.Id)); }
        /// <summary>
        /// Does nothing when the component has no time profile. The calendar and UIU device
        /// handlers below follow the same pattern.
        /// </summary>
        void OnComponentTimeProfileIdLinkClicked()
        {
            if (this.ElectronicComponentViewModel?.TimeProfile != null)
            {
                MessengerInstance.Send(new OpenViewWithFocusMessage("ComponentTimeProfilesGrid", this.ElectronicComponentViewModel.TimeProfile.Id));
            }
        }

        void OnComponentCalendarIdLinkClicked()
        {
            if (this.ElectronicComponentViewModel?.Calendar != null)
            {
                MessengerInstance.Send(new OpenViewWithFocusMessage("CalendarGrid", this.ElectronicComponentViewModel.Calendar.Id));
            }
        }

        void OnComponentUiuDeviceIdLinkClicked()
        {
            if (this.ElectronicComponentViewModel?.UiuDevice != null)
            {
                MessengerInstance.Send(new OpenViewWithFocusMessage("UiuGrid", this.ElectronicComponentViewModel.UiuDevice.Id));
            }
        }

        /// <summary>
        /// The base handling runs first, then the detail lists are released. They are rebuilt only
        /// by the next LoadDetailsAsync.
        /// </summary>
        protected override void OnCollapseDetails(RowAllowEventArgs args)
        {
            base.OnCollapseDetails(args);

            this.BlackListedMedia = null;
            this.WhiteListedMedia = null;
            this.AllowedMedia = null;
            this.Transfers = null;
            this.AssignedDoorGroupList = null;
        }

        /// <summary>
        /// component must not be null because its Id is read directly. entryPoint may be null here,
        /// in which case the mechanical view model is not replaced and keeps its previous value.
        /// </summary>
        public void SetEntity(ElectronicComponent component, EntryPoint entryPoint)
        {
            this.Id = component.Id;
            // The property takes whatever view model SetEntityElectronicComponent returns, and the
            // same holds for the entry point and mechanical calls.
            this.ElectronicComponentViewModel = this.ElectronicComponentViewModel.SetEntityElectronicComponent(component);
            this.EntryPointViewModel = this.EntryPointViewModel.SetEntityEntryPoint(entryPoint);

            if (entryPoint?.MechanicalComponent != null)
            {
                this.MechanicalComponentViewModel = this.MechanicalComponentViewModel.SetEntityMechanicalComponent(entryPoint.MechanicalComponent);
            }
        }

        /// <summary>
        /// Because this method is async void, callers cannot await it. doneCallback is their only
        /// signal that the reload has finished, and it runs after IsBusy has been cleared.
        /// </summary>
        public override async void RefreshExpandedDetails(Action doneCallback = null)
        {
            this.IsBusy = true;
            await this.LoadDetailsAsync();
            this.IsBusy = false;

            doneCallback?.Invoke();
        }

        /// <summary>
        /// GetElectronicComponent runs synchronously on the calling thread before the first await,
        /// and its result is used without a null check.
        /// </summary>
        public override async Task RefreshRowAsync()
        {
            ElectronicComponentGridRowItem componentItem = dataQuery.GetElectronicComponent(this.Id);

            this.SetEntity(componentItem.ElectronicComponent, componentItem.EntryPoint);

            // A collapsed row has no detail lists, so only the job counts behind JobStatusText are
            // refreshed. An expanded row reloads everything, and that reload also sets the counts
            // through LoadJobsDataAsync.
            if (!this.IsExpanded)
            {
                // This query is not inside a try block, so its exceptions reach the caller of
                // RefreshRowAsync, whereas the detail loaders log and swallow theirs.
                Tuple<int, int> jobCounts = await Task.Factory.StartNew(() => dataQuery.GetUnfinishedJobsCount(this.Id));

                this.PendingJobs = jobCounts.Item1;
                this.TransferredJobs = jobCounts.Item2;
            }
            else
            {
                this.IsBusy = true;
                await LoadDetailsAsync();
                this.IsBusy = false;
            }
        }
        #endregion
    }
}
