/*
 * Backs one electronic-component row of a grid, together with the entry point it is assigned to,
 * and loads that row's detail lists on demand. Expanding a row awaits five loaders in turn. Each
 * loader fetches through a manager on the thread pool and then, back on the calling context,
 * stores view-model lists on ElectronicComponentViewModel or on AllowedMedia. IsBusy and
 * isExpanded are shared by expand, collapse and refresh: expand and refresh set IsBusy, and either
 * the end of a detail load or a count-only reload clears it. Collapsing drops the lists again, and
 * the link commands send OpenViewWithFocusMessage to open another grid focused on a related id.
 * Assigning an entry point needs LoadEntryPoints to have run first, since both the assignment
 * setter and SetEntryPointComponentsRelations search EntryPoints.
 */
using DevExpress.Xpf.Grid;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.AccessRights;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.ReadStore.Jobs;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    /// <summary>
    /// Carries the electronic component as the base Entity and adds entry-point assignment, detail
    /// loading and navigation links; the attribute lists the Standard, Focus and FocusPro
    /// philosophies.
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus, Philosophy.FocusPro)]
    public class ElectronicComponentEntryPointComponentsViewModel : EntryPointComponentsViewModel<ElectronicComponent>, ObroRio.EasyAccess.Presentation.Common.ViewModels.IResetEntity
    {
        /// <summary>
        /// Kept alongside the base class's ComponentsManager property; this field is the one used
        /// by ResetEntity and OnEndEdit.
        /// </summary>
        private readonly IComponentsManager componentsManager;
        private readonly IJobManager jobsManager;
        private readonly IChangeHandlerManager changeHandlerManager;
        private readonly IMediaManager mediaManager;
        private readonly IAccessRightsManager accessRightsManager;
        private readonly ICurrentUserManager currentUserManager;
        private readonly IHierarchyLogic hierarchyLogic;


        /// <summary>
        /// Null until LoadEntryPoints runs, which replaces it with a new collection each time;
        /// EntryPoints returns it as it is.
        /// </summary>
        private ObservableCollection<EntryPointItemForReorder> entryPoints;
        /// <summary>
        /// Set to true once a detail load finishes, or when a count-only reload fails, and to false
        /// by CollapseDetails; RefreshExpandedDetails reads it to choose between a full reload and
        /// a count-only reload.
        /// </summary>
        private bool isExpanded;

        public int? AssignedEntryPointId
        {
            // An Id of 0 is reported as no assignment, so a new or cleared entry point view model
            // yields null.
            get => EntryPointViewModel.Id != 0 ? (int?)EntryPointViewModel.Id : null;
            set
            {
                // Looks the id up in EntryPoints, so LoadEntryPoints must have run. A null id, or
                // one not in the list, gives a null entry point and a null mechanical component,
                // which clears the assignment; for example, setting 7 when the list holds ids 3
                // and 5 passes nulls to SetEntities.
                var entryPoint = this.EntryPoints.FirstOrDefault((EntryPointItemForReorder ep) => ep.Id == value)?.EntryPoint;
                var mechComp = entryPoint?.MechanicalComponent;
                SetEntities(entryPoint, mechComp, base.Entity);
                // An empty property name reports every property as changed, so all bindings on
                // this row re-read, not only this one.
                RaisePropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Forwards whatever list ElectronicComponentViewModel currently holds;
        /// LoadBlackListedMedia replaces that list and CollapseDetails sets it to null.
        /// </summary>
        public BindingList<ObroRio.EasyAccess.Presentation.Common.ViewModels.MediumItemViewModel> BlackListedMedia
            => ElectronicComponentViewModel.DeniedElectronicMediumList;

        public ObservableCollection<EntryPointItemForReorder> EntryPoints => entryPoints;

        public ElectronicComponentEntryPointComponentsViewModel(
            IEntryPointsManager entryPointsManager,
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
            IDatesValidator datesValidator,
            ILogger logger,
            ICommandBus commandBus,
            ViewModelParameters viewModelParameters = null)
            : base(componentsManager.ElectronicComponentManipulator, entryPointsManager, componentsManager, jobsManager,
                  mediaManager, currentUserManager, uiServices, unitOfWork, entryPointPositionManager, datesValidator, logger, commandBus, viewModelParameters)
        {
            // Only these three dependencies are checked; the others are stored as given.
            if (componentsManager == null)
            {
                throw new ArgumentNullException(nameof(componentsManager));
            }
            if (jobsManager == null)
            {
                throw new ArgumentNullException(nameof(jobsManager));
            }
            if (changeHandlerManager == null)
            {
                throw new ArgumentNullException(nameof(changeHandlerManager));
            }
            this.componentsManager = componentsManager;
            this.jobsManager = jobsManager;
            this.mediaManager = mediaManager;
            this.accessRightsManager = accessRightsManager;
            this.changeHandlerManager = changeHandlerManager;
            this.currentUserManager = currentUserManager;
            this.hierarchyLogic = hierarchyLogic;
        }

        #region Links
        private SafeRelayCommand entryPointIdLinkClickedCommand;
        private SafeRelayCommand mechanicalComponentCylinderNumberLinkClickedCommand;
        private SafeRelayCommand componentTimeProfileIdLinkClickedCommand;
        private SafeRelayCommand componentCalendarIdLinkClickedCommand;
        private SafeRelayCommand componentUiuDeviceIdLinkClickedCommand;

        /// <summary>
        /// Each link command is created on first access and then reused; it can execute only while
        /// the row's Id is nonzero.
        /// </summary>
        public ICommand EntryPointIdLinkClicked => this.entryPointIdLinkClickedCommand
            ?? (this.entryPointIdLinkClickedCommand = new SafeRelayCommand(
                () => OnEntryPointIdLinkClicked(),
                () => this.Id != 0));

        public ICommand MechanicalComponentCylinderNumberLinkClicked =>
            this.mechanicalComponentCylinderNumberLinkClickedCommand ??
            (this.mechanicalComponentCylinderNumberLinkClickedCommand = new SafeRelayCommand(
                () => OnMechanicalComponentCylinderNumberLinkClicked(),
                () => this.Id != 0));

        public ICommand ComponentTimeProfileIdLinkClicked => this.componentTimeProfileIdLinkClickedCommand
            ?? (this.componentTimeProfileIdLinkClickedCommand = new SafeRelayCommand(
                () => OnComponentTimeProfileIdLinkClicked(),
                () => this.Id != 0));

        public ICommand ComponentCalendarIdLinkClicked => this.componentCalendarIdLinkClickedCommand
            ?? (this.componentCalendarIdLinkClickedCommand = new SafeRelayCommand(
                () => OnComponentCalendarIdLinkClicked(),
                () => this.Id != 0));

        public ICommand ComponentUiuDeviceIdLinkClicked => this.componentUiuDeviceIdLinkClickedCommand
            ?? (this.componentUiuDeviceIdLinkClickedCommand = new SafeRelayCommand(
                () => OnComponentUiuDeviceIdLinkClicked(),
                () => this.Id != 0));

        private void OnEntryPointIdLinkClicked()
        {
            // open the EntryPoints Grid
            MessengerInstance.Send(new OpenViewWithFocusMessage("EntryPointsGrid",
                this.EntryPointViewModel.Id));
        }

        private void OnMechanicalComponentCylinderNumberLinkClicked()
        {
            // open the MechanicalComponents Grid
            MessengerInstance.Send(new OpenViewWithFocusMessage("MechanicalComponentsGrid",
                this.MechanicalComponentViewModel.Id));
        }

        private void OnComponentTimeProfileIdLinkClicked()
        {
            // Sends nothing when either the component view model or its time profile is missing,
            // so a click on an empty link has no effect.
            if ((ElectronicComponentViewModel != null) && ElectronicComponentViewModel.TimeProfile != null)
            {
                // open the TimeProfiles Grid
                MessengerInstance.Send(new OpenViewWithFocusMessage("ComponentTimeProfilesGrid",
                    ElectronicComponentViewModel.TimeProfile.Id));
            }
        }

        private void OnComponentCalendarIdLinkClicked()
        {
            // Same guard as the time profile link: no calendar means no message.
            if ((ElectronicComponentViewModel != null) && ElectronicComponentViewModel.Calendar != null)
            {
                // open the Calendar Grid
                MessengerInstance.Send(new OpenViewWithFocusMessage("CalendarGrid",
                    ElectronicComponentViewModel.Calendar.Id));
            }
        }

        private void OnComponentUiuDeviceIdLinkClicked()
        {
            // Same guard again: no UIU device means no message.
            if ((ElectronicComponentViewModel != null) && ElectronicComponentViewModel.UiuDevice != null)
            {
                // open the Uiu Grid
                MessengerInstance.Send(new OpenViewWithFocusMessage("UiuGrid",
                    ElectronicComponentViewModel.UiuDevice.Id));
            }
        }

        #endregion Links

        protected override void SetEntryPointComponentsRelations()
        {
            // get the original entry point only from the map
            // if the assigned is the same as the original we do nothing
            var originalEntryPoint = EntryPoints.FirstOrDefault(ep => ep.EntryPoint.ElectronicComponent == this.Entity)?.EntryPoint;
            // entryPoint ends up as the entry point currently linked to this component in
            // EntryPoints, and newEntryPoint as the one chosen through AssignedEntryPointId;
            // either may be null.
            EntryPoint entryPoint = null;
            EntryPoint newEntryPoint = null;

            if (originalEntryPoint != null)
            {
                entryPoint = originalEntryPoint;
            }

            if (AssignedEntryPointId.HasValue)
            {
                // First rather than FirstOrDefault: the assigned id has to be in EntryPoints,
                // which LoadEntryPoints arranges by adding the current entry point to the list.
                newEntryPoint = this.EntryPoints.First(ep => ep.Id == AssignedEntryPointId.Value).EntryPoint;
            }

            // This is a reference comparison, so keeping the same entry point, or having none both
            // before and after, changes nothing.
            if (entryPoint != newEntryPoint)
            {
                if (entryPoint != null && newEntryPoint != null)
                {
                    // Moving from one entry point to another is handed to the manager, which
                    // receives both entry points, the new id and the component.
                    EntryPointsManager.SetEntryPointElectronicComponentsRelation(entryPoint, newEntryPoint, AssignedEntryPointId, Entity);
                }
                else
                {
                    // Only one side is set here. For example, unassigning from entry point 5 sets
                    // its ElectronicComponentId to null, while assigning a component that had no
                    // entry point sets the new entry point's ElectronicComponentId to Entity.Id.
                    if (entryPoint != null)
                    {
                        entryPoint.ElectronicComponentId = null;
                    }

                    if (newEntryPoint != null)
                    {
                        newEntryPoint.ElectronicComponentId = this.Entity.Id;
                    }
                }
            }
        }

        /// <summary>
        /// Without ConfigureAwait(false), each continuation resumes on the captured synchronization
        /// context, which is where the loaders assign their bound lists.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Reliability", "CA2007:ConsiderCallingConfigureAwait",
            Justification = "This must be done on the current thread.")]
        private async Task LoadDetailsAsync(Action doneCallback = null)
        {
            // The loaders run one after another, each awaited before the next one starts, so no
            // two of them run at the same time.
            await this.LoadWhiteListedMedia();
            await this.LoadJobsData();
            await this.LoadDoorGroups();
            await this.LoadBlackListedMedia();

            await this.LoadAllowedMedia();

            // isExpanded and IsBusy are only reset here once every load has returned. Any loader
            // that throws would leave IsBusy set, which is why every loader swallows exceptions.
            this.isExpanded = true;
            IsBusy = false;
            // The callback runs last, after IsBusy has been cleared, so the caller sees a finished
            // row.
            doneCallback?.Invoke();
        }

        private void LoadPrimaryDataAsync()
        {
            // Reloads only the job counts. LoadPrimaryData runs through the dispatcher service;
            // the success handler writes both counts and clears IsBusy, and the failure handler
            // also clears IsBusy and sets isExpanded.
            UiServices.DispatcherService.RunAsyncAndContinue(
                 LoadPrimaryData,
                 data =>
                 {
                     this.PendingJobs = data.Item1;
                     this.TransferredJobs = data.Item2;
                     IsBusy = false;
                 },
                 this.OnLoadDetailFailed);
        }

        private Tuple<int, int> LoadPrimaryData()
        {
            // Callers store Item1 as PendingJobs and Item2 as TransferredJobs.
            var data = this.jobsManager.GetUnfinishedJobsCountForElectronicComponent(Id);
            return new Tuple<int, int>(data.Item1, data.Item2);
        }

        private void OnLoadDetailFailed(Exception e)
        {
            // The exception itself is not used; the row is marked as expanded and no longer busy
            // either way.
            this.isExpanded = true;
            this.IsBusy = false;
        }

        private async Task LoadWhiteListedMedia()
        {
            try
            {
                // ToArray inside the lambda enumerates the manager's result on the thread pool, so
                // the calling context receives only a finished array.
                var media = await Task.Run<ElectronicMediumBase[]>(
                    () => ComponentsManager.GetWhiteListedMedia(Entity.Id).ToArray());

                this.OnWhiteListeMediaLoaded(media);
            }
            catch
            {
            }
        }

        private void OnWhiteListeMediaLoaded(IEnumerable<Medium> data)
        {
            // The media view models are built before the cast is checked; if the cast fails they
            // are discarded and WhiteListedMedia stays unchanged.
            var mediaVm = data.Select(medium => new MediumItemViewModel(medium, this.mediaManager)).ToList();

            var elecCompVm = this.ElectronicComponentViewModel as ElectronicComponentViewModel;
            if (elecCompVm != null)
            {
                var bindList = new BindingList<MediumItemViewModel>(mediaVm);
                elecCompVm.WhiteListedMedia = bindList;
            }
        }

        private async Task LoadJobsData()
        {
            try
            {
                // Transfers and counts are fetched in two separate thread-pool runs, one after the
                // other.
                var jobsData = await Task.Run<Transfer[]>(
                    () => this.jobsManager.GetTransfersForComponent(Entity.Id).ToArray());

                // get the job counts for all job types
                var actJobCounts = await Task.Run<Tuple<int, int>>(
                    () => this.jobsManager.GetUnfinishedJobsCountForElectronicComponent(Entity.Id));
                this.OnJobsDataLoaded(jobsData, actJobCounts);
            }
            catch
            {
            }
        }

        private void OnJobsDataLoaded(IEnumerable<Transfer> jobsData, Tuple<int, int> jobCounts)
        {
            // One ChangeTranslationManager is shared by every transfer item built below.
            var philosophy = this.currentUserManager.GetCurrentLockingPlanPhilosophy();
            var translationManager = new ChangeTranslationManager(changeHandlerManager);

            // The last argument is false only for the FocusPro philosophy. The query is deferred and
            // evaluated once by ToList below.
            var jobs = jobsData.Select(jd => new TransferViewModelItem(jd, this.jobsManager, translationManager, Logger, philosophy != Philosophy.FocusPro));

            if (ElectronicComponentViewModel is ElectronicComponentViewModel elecComponentVM)
            {
                // Transfers are replaced only when ElectronicComponentViewModel is the concrete
                // type, while the counts below are set in either case.
                elecComponentVM.Transfers = new BindingList<TransferViewModelItem>(jobs.ToList());
            }

            this.PendingJobs = jobCounts.Item1;
            this.TransferredJobs = jobCounts.Item2;
        }

        private async Task LoadDoorGroups()
        {
            try
            {
                // Same pattern as the media loaders: the list is materialised on the thread pool,
                // then wrapped in DoorGroupItem on the captured context.
                var dgs = await Task.Run<DoorGroup[]>(
                    () => this.ComponentsManager.GetDoorGroupsInCurrentLockingPlanForElectronicComponent(Entity.Id, false).ToArray());

                if (ElectronicComponentViewModel is ElectronicComponentViewModel elecComponentVM)
                {
                    var vmList = dgs.Select(dg => new DoorGroupItem(dg, this.ComponentsManager)).ToList();
                    elecComponentVM.AssignedDoorGroupList = new BindingList<DoorGroupItem>(vmList);
                }
            }
            catch
            {
            }
        }

        private async Task LoadBlackListedMedia()
        {
            try
            {
                var media = await Task.Run<ElectronicMediumBase[]>(
                    () => ComponentsManager.GetMediaBlackListForElectronicComponent(Entity.Id).ToArray());

                if (ElectronicComponentViewModel is ElectronicComponentViewModel elecComponentVM)
                {
                    // Assigns a new list instead of editing the old one, and BlackListedMedia then
                    // returns the new list.
                    var mvmList = media.Select(m => new MediumItemViewModel(m, this.mediaManager)).ToList();
                    elecComponentVM.DeniedElectronicMediumList = new BindingList<MediumItemViewModel>(mvmList);
                }
            }
            catch
            {
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Reliability", "CA2007:ConsiderCallingConfigureAwait",
            Justification = "This must be done on the current thread.")]
        private async Task LoadAllowedMedia()
        {
            try
            {
                // Unlike the other loaders, this one builds the MediumItemViewModel wrappers on
                // the thread pool as well; only the assignment to AllowedMedia happens after the
                // await.
                var actMedia = await Task.Run<List<MediumItemViewModel>>(() =>
                {
                    // Any failure is swallowed so that LoadDetailsAsync still resets isExpanded
                    // and IsBusy.
                    var managedMedia = accessRightsManager.GetAllowedMediaForComponent(Entity.Id).ToList();

                    var items = new List<MediumItemViewModel>();
                    managedMedia.ForEach(m => items.Add(new MediumItemViewModel(m, this.mediaManager)));

                    return items;
                });

                // AllowedMedia belongs to this view model and not to ElectronicComponentViewModel,
                // so it is set without a type check.
                this.AllowedMedia = new ObservableCollection<MediumItemViewModel>(actMedia);
            }
            catch
            {
            }
        }

        #region public methods

        /// <summary>
        /// electronicComponent is required. entryPoint may be null, in which case the mechanical
        /// component passed on is null too.
        /// </summary>
        public void SetEntity(ElectronicComponent electronicComponent, EntryPoint entryPoint)
        {
            if (electronicComponent == null)
            {
                throw new ArgumentNullException(nameof(electronicComponent));
            }

            var mechComp = entryPoint?.MechanicalComponent;

            SetEntities(entryPoint, mechComp, electronicComponent);
        }

        public void LoadEntryPoints()
        {
            var entryPoints = this.ComponentsManager.GetAllEntryPointsNotAssignedToElectronicComponent();

            var items = new List<EntryPointItemForReorder>();
            // The current entry point is added first because the manager call asks for entry
            // points not assigned to an electronic component, which could leave out this row's
            // own. Without it, the setter and SetEntryPointComponentsRelations could not find it
            // by id.
            if (AssignedEntryPointId.HasValue)
            {
                var vmEntryPoint = new EntryPointItemForReorder(this.hierarchyLogic, this.EntryPointViewModel.Entity);
                items.Add(vmEntryPoint);
            }

            foreach (var ep in entryPoints)
            {
                var vmEntryPoint = new EntryPointItemForReorder(this.hierarchyLogic, ep);
                items.Add(vmEntryPoint);
            }

            // Each call builds a new collection, so changes made to the previous one are not
            // carried over.
            this.entryPoints = new ObservableCollection<EntryPointItemForReorder>(items);
        }

        public override async void ExpandDetails(RowAllowEventArgs args = null, Action doneCallback = null)
        {
            // check if we are already busy
            if (IsBusy)
            {
                // While a load is running, the expand is refused and only the counts are
                // refreshed; that refresh also clears IsBusy when it completes.
                ExpandHelper.RefuseExpandAction(args, doneCallback);

                // create loading tasks
                this.LoadPrimaryDataAsync();
                return;
            }
            // Set before anything else so that a second expand, or a collapse, during the load is
            // refused.
            IsBusy = true;

            if (args != null)
            {
                // Written before the first await: an async void method runs synchronously up to
                // that point, so the grid already sees Allow and Handled when the event call
                // returns.
                args.Allow = true;
                args.Handled = true;
            }

            await this.LoadDetailsAsync(doneCallback);
        }

        public override void CollapseDetails(RowAllowEventArgs args)
        {
            // Collapsing during a load is refused so that loaders still running cannot refill the
            // lists right after they are cleared.
            if (IsBusy)
            {
                ExpandHelper.RefuseExpandAction(args, null);
                return;
            }

            // clear the added collections
            var elecCompVm = this.ElectronicComponentViewModel as ElectronicComponentViewModel;
            if (elecCompVm != null)
            {
                // Setting these to null drops the loaded lists; the next expand builds new ones.
                elecCompVm.WhiteListedMedia = null;
                elecCompVm.Transfers = null;
                elecCompVm.AssignedDoorGroupList = null;
                elecCompVm.DeniedElectronicMediumList = null;
            }

            this.AllowedMedia = null;
            this.isExpanded = false;
            // args is used without a null check, so callers must pass a non-null RowAllowEventArgs
            // here.
            args.Allow = true;
            args.Handled = true;
        }

        public override async void RefreshExpandedDetails(Action doneCallback = null)
        {
            // A collapsed row has no detail lists to refresh, so only the job counts are reloaded.
            if (!this.isExpanded)
            {
                ExpandHelper.RefuseExpandAction(null, doneCallback);

                // create loading tasks
                this.LoadPrimaryDataAsync();
                return;
            }

            IsBusy = true;

            await this.LoadDetailsAsync(doneCallback);
        }

        public async Task RefreshRow()
        {
            // When collapsed, the counts are read synchronously on the calling thread and IsBusy
            // is not touched. When expanded, all details reload and LoadDetailsAsync clears IsBusy
            // at the end.
            if (!this.IsExpanded)
            {
                var actJobCounts = this.jobsManager.GetUnfinishedJobsCountForElectronicComponent(this.Id);
                this.PendingJobs = actJobCounts.Item1;
                this.TransferredJobs = actJobCounts.Item2;
                return;
            }

            // we are expanded, reload the details (view)
            await LoadDetailsAsync();
        }

        public void ResetEntity(int id)
        {
            // Item1 is the component and Item2 its entry point, which may be null; a null
            // component makes SetEntity throw.
            var data = componentsManager.GetElectronicComponentWithEntryPoint(id);
            SetEntity(data.Item1, data.Item2);
        }
        #endregion public methods

        protected override void OnEndEdit()
        {
            // The base end-edit runs first, and then the components manager is told about this
            // Entity.
            base.OnEndEdit();
            this.componentsManager.EndEdit(this.Entity);
        }
    }
}
