/*
 * Backs one row of a mechanical component grid by composing three child view models for the entry
 * point, the mechanical component and the electronic component. The children start as null-object
 * instances, and SetEntities swaps them whenever row data arrives through SetEntity, the
 * AssignedEntryPointId setter or RefreshRowAsync. Expanding a row, or refreshing one that is
 * already expanded, loads the keys allowed for the mechanical component on a background task and
 * puts them into MechanicalKeys. A refresh of a collapsed row fetches only the pending and
 * transferred job counts. Two link commands send messages that ask another grid to open with focus
 * on the linked entry point or electronic component.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Components.MechanicalComponent;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.ReadStore.Components;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus, Philosophy.FocusPro)]
    public class MechanicalComponentsGridRowViewModel : ComponentGridRowViewModelBase
    {
        private readonly IComponentsManager componentsManager;
        private readonly IMediaManager mediaManager;
        private readonly ICurrentUserManager currentUserManager;
        private readonly IHierarchyLogic hierarchyLogic;
        private readonly IMechanicalComponentsGridQuery dataQuery;
        private readonly ILogger logger;
        private ObservableCollection<MediumItemViewModel> mechanicalKeys;
        private SafeRelayCommand entryPointIdLinkClickedCommand;
        private SafeRelayCommand cylinderCodeLinkClickedCommand;
        /// <summary>
        /// One handler instance lasts for the row's lifetime and is handed to each electronic
        /// component view model that SetEntities installs, so replacing that child keeps the same
        /// handler.
        /// </summary>
        private JobTriggeringHandler jobTriggeringHandler = new JobTriggeringHandler();

        private IUiServicesFacade uiServices;
        private IJobManager jobsManager;
        private IUnitOfWorkService unitOfWork;
        private IEntryPointsManager entryPointsManager;
        private IEntryPointMapPositionManager entryPointPositionManager;

        public MechanicalComponentsGridRowViewModel(
            IEntryPointsManager entryPointsManager,
            IComponentsManager componentsManager, 
            IJobManager jobsManager,
            IMediaManager mediaManager,
            ICurrentUserManager currentUserManager, 
            IUiServicesFacade uiServices,
            IUnitOfWorkService unitOfWork,
            IHierarchyLogic hierarchyLogic,
            IEntryPointMapPositionManager entryPointPositionManager,
            IDatesValidator datesValidator,
            ILogger logger,
            IMechanicalComponentsGridQuery dataQuery,
            ICommandBus commandBus,
            ViewModelParameters viewModelParameters = null)
        {
            this.componentsManager = componentsManager;
            this.mediaManager = mediaManager;
            this.currentUserManager = currentUserManager;
            this.hierarchyLogic = hierarchyLogic;
            this.mechanicalKeys = new ObservableCollection<MediumItemViewModel>();
            this.dataQuery = dataQuery;
            this.uiServices = uiServices;
            this.logger = logger;
            this.jobsManager = jobsManager;
            this.unitOfWork = unitOfWork;
            this.entryPointsManager = entryPointsManager;
            this.entryPointPositionManager = entryPointPositionManager;

            // The null-object children let the commands, AssignedEntryPointId and LoadData read
            // properties such as Id before any entity has been set.
            ElectronicComponentViewModel = new NullElectronicComponentViewModel(this.componentsManager, this.jobsManager, mediaManager, this.currentUserManager, this.uiServices, datesValidator, this.unitOfWork, logger, commandBus);
            MechanicalComponentViewModel = new NullMechanicalComponentViewModel(this.componentsManager, this.uiServices, this.logger);
            EntryPointViewModel = new NullEntryPointViewModel(this.entryPointsManager, this.unitOfWork, this.uiServices, this.entryPointPositionManager);
        }

        public ICommand EntryPointIdLinkClicked
        {
            get
            {
                // Created on first access and then cached. It can execute only while the entry
                // point child has a non-zero Id.
                return entryPointIdLinkClickedCommand ??
                    (entryPointIdLinkClickedCommand = new SafeRelayCommand(OnEntryPointIdLinkClicked, () => EntryPointViewModel.Id != 0));
            }
        }

        public ICommand CylinderCodeLinkClicked
        {
            get
            {
                // Same lazy caching as the entry point link, but it is gated on the electronic
                // component child's Id and opens the electronic components grid.
                return cylinderCodeLinkClickedCommand ??
                    (cylinderCodeLinkClickedCommand = new SafeRelayCommand(OnCylinderCodeLinkClicked, () => ElectronicComponentViewModel.Id != 0));
            }
        }

        public int? AssignedEntryPointId 
        {
            // An Id of 0 is treated as no entry point: Id 0 gives null and Id 17 gives 17.
            get => (EntryPointViewModel.Id != 0) ? EntryPointViewModel.Id : (int?)null;
            set 
            {
                // A null or unknown value matches no item, so null is passed for all three
                // entities to SetEntities.
                EntryPoint selectedEntryPoint = EntryPoints.FirstOrDefault(ep => ep.Id == value)?.EntryPoint;
                ElectronicComponent electronicComponent = selectedEntryPoint?.ElectronicComponent;
                MechanicalComponent mechanicalComponent = selectedEntryPoint?.MechanicalComponent;

                SetEntities(selectedEntryPoint, mechanicalComponent, electronicComponent);
                // An empty property name tells bindings that every property of the row changed,
                // because all three child view models may have been replaced.
                RaisePropertyChanged(string.Empty);
            }
        }
        public ObservableCollection<EntryPointItemForReorder> EntryPoints { get; private set; }
        public bool ShouldShowMechanicalKeys { get; set; }
        public IEntryPointViewModel EntryPointViewModel { get; private set; }

        public IMechanicalComponentViewModel MechanicalComponentViewModel { get; private set; }

        public IElectronicComponentViewModel ElectronicComponentViewModel { get; private set; }

        public ObservableCollection<MediumItemViewModel> MechanicalKeys => mechanicalKeys;

        public int PendingJobs { get; set; }

        public int TransferredJobs { get; set; }

        public bool ElectronicComponentReadOnly { get; set; }

        public bool MechanicalComponentReadOnly { get; set; }

        public bool EntryPointReadOnly { get; set; }

        private void OnEntryPointIdLinkClicked() => MessengerInstance.Send(new OpenViewWithFocusMessage("EntryPointsGrid", EntryPointViewModel.Id));

        private void OnCylinderCodeLinkClicked() => MessengerInstance.Send(new OpenViewWithFocusMessage("ElectronicComponentsGrid", ElectronicComponentViewModel.Id));

        protected override async Task LoadDetailsAsync()
        {
            try
            {
                // LoadData runs on a thread-pool task so that the query does not block the caller.
                // When ShouldShowMechanicalKeys is false it returns null, and the current
                // MechanicalKeys collection stays as it is.
                var data = await Task.Factory.StartNew(() => LoadData(ShouldShowMechanicalKeys));
                if (data != null)
                {
                    // The field is replaced with a new collection, and change notification is
                    // raised for MechanicalKeys.
                    mechanicalKeys = new ObservableCollection<MediumItemViewModel>(data);
                    RaisePropertyChanged(nameof(MechanicalKeys));
                }
            }
            catch (Exception e)
            {
                // On failure the busy flag is cleared, the row is left expanded, an error info bar
                // is shown and only the exception message is logged.
                OnLoadDetailFailed(e);
                logger.Error(e.Message);
            }
        }

        private void OnLoadDetailFailed(Exception e)
        {
            IsBusy = false;
            IsExpanded = true;

            MessengerInstance.Send(OpenInfoBarMessage.CreateError(MechanicalComponentStrings.MechanicalComponentGridLoadFailedInfoBarMessage));
        }

        /// <summary>
        /// Returns null when keys are not requested, which LoadDetailsAsync treats as keeping the
        /// current keys. A null query result instead yields an empty list, which clears them. The
        /// query is scoped to the current user's locking plan, and each tuple pairs a medium
        /// (Item1) with its electronic-authorization flag (Item2).
        /// </summary>
        private IEnumerable<MediumItemViewModel> LoadData(bool shouldLoadMechanicalKeys)
        {
            List<MediumItemViewModel> data = null;
            if (shouldLoadMechanicalKeys)
            {
                data = new List<MediumItemViewModel>();
                var mechanicalKeysQueryResult = dataQuery.GetAllowedMediaForMechanicalComponent(MechanicalComponentViewModel.Id, currentUserManager.GetCurrentLockingplanId());
                if (mechanicalKeysQueryResult != null)
                {
                    foreach (var keyTuple in mechanicalKeysQueryResult)
                    {
                        MediumItemViewModel item = new MediumItemViewModel(keyTuple.Item1, mediaManager);
                        item.IsElectronicallyAuthorized = keyTuple.Item2;
                        data.Add(item);
                    }
                }
            }
            return data;
        }

        public void SetEntity(MechanicalComponent mechanicalComponent, EntryPoint entryPoint)
        {
            // The mechanical component is required because its Id becomes the row Id.
            if (mechanicalComponent == null)
                throw new ArgumentNullException(nameof(mechanicalComponent));

            this.Id = mechanicalComponent.Id;

            // The electronic component is taken from the entry point, so a null entry point gives
            // a null electronic component.
            var electronicComponent = entryPoint?.ElectronicComponent;

            SetEntities(entryPoint, mechanicalComponent, electronicComponent);
        }

        public void SetEntities(EntryPoint entryPoint, MechanicalComponent mechanicalComponent, ElectronicComponent electronicComponent)
        {
            // All three sections are marked read-only on every assignment, which resets any
            // editable state set earlier.
            EntryPointReadOnly = true;
            MechanicalComponentReadOnly = true;
            ElectronicComponentReadOnly = true;

            // Each child's method returns the view model to keep, and that result is assigned
            // back, so each property holds whatever instance the method returns.
            EntryPointViewModel = EntryPointViewModel.SetEntityEntryPoint(entryPoint);
            MechanicalComponentViewModel = MechanicalComponentViewModel.SetEntityMechanicalComponent(mechanicalComponent);
            ElectronicComponentViewModel = ElectronicComponentViewModel.SetEntityElectronicComponent(electronicComponent);
            // The handler is attached after the assignment because the electronic child may now be
            // a different object.
            ElectronicComponentViewModel.SetJobTriggeringHandler(jobTriggeringHandler);
        }

        /// <summary>
        /// Callers cannot await an async void method, so doneCallback is how they learn that
        /// loading has ended. It runs after IsBusy is cleared, including after a failed load,
        /// because LoadDetailsAsync catches its own exceptions.
        /// </summary>
        public override async void RefreshExpandedDetails(Action doneCallback = null)
        {
            IsBusy = true;
            await LoadDetailsAsync();
            IsBusy = false;
            doneCallback?.Invoke();
        }

        public override async Task RefreshRowAsync()
        {
            // Re-reads the row on the calling thread using the current mechanical component Id,
            // then rebuilds all the children through SetEntity before the refresh that depends on
            // the expanded state.
            var updatedRow = dataQuery.GetMechanicalComponentWithId(MechanicalComponentViewModel.Id);
            SetEntity(updatedRow.MechanicalComponent, updatedRow.EntryPoint);
            // A collapsed row needs only the job counts, which are fetched on a background task:
            // Item1 is the pending count and Item2 the transferred count. An expanded row reloads
            // its keys instead and leaves the counts as they were.
            if (!IsExpanded)
            {
                var jobDataCounts = await Task.Factory.StartNew(() => dataQuery.GetUnfinishedJobsCount(MechanicalComponentViewModel.Id));
                PendingJobs = jobDataCounts.Item1;
                TransferredJobs = jobDataCounts.Item2;
            }
            else
            {
                // Same busy bracketing as RefreshExpandedDetails. The flag is cleared even if
                // loading fails, because failures are handled inside LoadDetailsAsync.
                IsBusy = true;
                await LoadDetailsAsync();
                IsBusy = false;
            }
        }
    }
}
