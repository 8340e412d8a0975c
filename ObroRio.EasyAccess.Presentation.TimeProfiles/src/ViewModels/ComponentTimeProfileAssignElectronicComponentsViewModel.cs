/*
 * Lets a user move electronic components between an assigned list and an unassigned list for one
 * component time profile, then saves those moves. InitializeData clears the lists and runs
 * LoadDataAsync through the dispatcher service; OnDataLoaded then builds grid rows and records
 * which components were assigned at load time. The assign and unassign commands move the selected
 * rows, set or clear each component's TimeProfile and ComponentTimeProfileId, and add job
 * reference modifications to a shared handler. OnEndEdit sends the unit of work and those
 * modifications over the command bus, then marks ComponentTimeProfileId as modified on each
 * component whose assignment differs from the loaded state, so data must be loaded before a save.
 */
namespace ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Input;
    using Common.Commands;
    using Common.Helpers;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.Security;
    using Common.Utils;
    using Common.ViewModels;
    using Data.Model.Components;
    using Data.Model.TimeProfiles;
    using Data.WriteStore;
    using Data.WriteStore.Freepass;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Time.ComponentTimeProfiles;
    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Presentation.Common.Helpers;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;
    using Utility.Logging;

    /// <summary>
    /// The component time profile electronic components assignment view model.
    /// </summary>
    public class ComponentTimeProfileAssignElectronicComponentsViewModel
        : EditableEntityViewModel<ComponentTimeProfile>, IInfoBarProvider, IAssignmentViewModel, IResetEntity
    {
        #region Fields

        /// <summary>
        /// The components manager.
        /// </summary>
        private readonly IComponentsManager componentsManager;

        /// <summary>
        /// The logger.
        /// </summary>
        private readonly ILogger logger;

        /// <summary>
        /// Supplies the locking plan id and user login that OnEndEdit puts into the save request.
        /// </summary>
        private readonly ICurrentUserManager userManager;

        /// <summary>
        /// Carries the save request; OnEndEdit waits synchronously for its response.
        /// </summary>
        private readonly ICommandBus commandBus;
        /// <summary>
        /// Collects one entry per assign or unassign action for the life of the view model; the
        /// same collection is exposed as JobModifications and passed into the save request.
        /// </summary>
        private readonly JobTriggeringHandler jobTriggeringHandler = new JobTriggeringHandler();

        /// <summary>
        /// The assigned components.
        /// </summary>
        private BindingList<ComponentTimeProfileAssignElectronicComponentGridRowViewModel> assignedComponents;

        /// <summary>
        /// The components assigned to the profile when data was loaded, set only in OnDataLoaded;
        /// GetAffectedComponents compares the current lists against it to find what changed.
        /// </summary>
        private ICollection<ElectronicComponent> originalComponents;

        /// <summary>
        /// The unassigned components.
        /// </summary>
        private BindingList<ComponentTimeProfileAssignElectronicComponentGridRowViewModel> unassignedComponents;

        /// <summary>
        /// The selected assigned components.
        /// </summary>
        private BindingList<ComponentTimeProfileAssignElectronicComponentGridRowViewModel>
            selectedAssignedComponents;

        /// <summary>
        /// The selected unassigned components.
        /// </summary>
        private BindingList<ComponentTimeProfileAssignElectronicComponentGridRowViewModel>
            selectedUnassignedComponents;

        /// <summary>
        /// Handle of the selected row in the assigned components view.
        /// </summary>
        private int selectedAssignedComponentsFocusedRowHandle;

        /// <summary>
        /// Handle of the selected row in the unassigned components view.
        /// </summary>
        private int selectedUnassignedComponentsFocusedRowHandle;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the edited time profile name.
        /// </summary>
        public string Name
        {
            // Read straight from the edited entity, so it has no change notification of its own
            // here.
            get { return Entity.Name; }
        }

        /// <summary>
        /// Gets the info bar service.
        /// </summary>
        public IInfoBarService InfoBar { get; private set; }

        /// <summary>
        /// Gets or sets the assigned components.
        /// </summary>
        public BindingList<ComponentTimeProfileAssignElectronicComponentGridRowViewModel> AssignedComponents
        {
            get
            {
                return this.assignedComponents;
            }

            set
            {
                // OnDataLoaded replaces the whole list through this setter rather than refilling
                // the existing instance.
                this.Set(() => this.AssignedComponents, ref this.assignedComponents, value);
            }
        }

        /// <summary>
        /// Gets or sets the unassigned components.
        /// </summary>
        public BindingList<ComponentTimeProfileAssignElectronicComponentGridRowViewModel> UnassignedComponents
        {
            get
            {
                return this.unassignedComponents;
            }

            set
            {
                this.Set(() => this.UnassignedComponents, ref this.unassignedComponents, value);
            }
        }

        /// <summary>
        /// Gets or sets the selected assigned components.
        /// </summary>
        public BindingList<ComponentTimeProfileAssignElectronicComponentGridRowViewModel> SelectedAssignedComponents
        {
            get
            {
                return this.selectedAssignedComponents;
            }

            set
            {
                this.Set(() => this.SelectedAssignedComponents, ref this.selectedAssignedComponents, value);
            }
        }

        /// <summary>
        /// Gets or sets the selected unassigned components.
        /// </summary>
        public BindingList<ComponentTimeProfileAssignElectronicComponentGridRowViewModel> SelectedUnassignedComponents
        {
            get
            {
                return this.selectedUnassignedComponents;
            }

            set
            {
                this.Set(() => this.SelectedUnassignedComponents, ref this.selectedUnassignedComponents, value);
            }
        }

        /// <summary>
        /// The same collection that OnEndEdit passes into the save request, so it reflects every
        /// move made since the view model was created.
        /// </summary>
        public ICollection<IJobModification> JobModifications => this.jobTriggeringHandler.JobModifications;

        /// <summary>
        /// The assign and unassign actions set these handles to -1 after moving rows; the setter
        /// raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public int SelectedAssignedComponentsFocusedRowHandle
        {
            get
            {
                return this.selectedAssignedComponentsFocusedRowHandle;
            }
            set
            {
                this.selectedAssignedComponentsFocusedRowHandle = value;
                this.RaisePropertyChanged(() => this.SelectedAssignedComponentsFocusedRowHandle);
            }
        }

        public int SelectedUnassignedComponentsFocusedRowHandle
        {
            get
            {
                return this.selectedUnassignedComponentsFocusedRowHandle;
            }
            set
            {
                this.selectedUnassignedComponentsFocusedRowHandle = value;
                this.RaisePropertyChanged(() => this.SelectedUnassignedComponentsFocusedRowHandle);
            }
        }

        /// <summary>
        /// Enabled only while SelectedUnassignedComponents holds at least one row;
        /// UnassignComponentsCommand mirrors this for the assigned side.
        /// </summary>
        public ICommand AssignComponentsCommand { get; private set; }

        public ICommand UnassignComponentsCommand { get; private set; }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="componentsManager">
        /// The components manager.
        /// </param>
        /// <param name="unitOfWork">
        /// The unit of work.
        /// </param>
        /// <param name="logger">
        /// The logger.
        /// </param>
        /// <param name="infoBarService">
        /// The info bar service.
        /// </param>
        /// <param name="uiServicesFacade"></param>
        /// <param name="userManager">
        /// The user Manager</param>
        /// <param name="commandBus"></param>
        /// <param name="viewModelParameters">
        /// The view model parameters.
        /// </param>
        public ComponentTimeProfileAssignElectronicComponentsViewModel(IComponentsManager componentsManager,
            IUnitOfWorkService unitOfWork,
            ILogger logger,
            IInfoBarService infoBarService,
            IUiServicesFacade uiServicesFacade,
            ICurrentUserManager userManager,
            ICommandBus commandBus,
            ViewModelParameters viewModelParameters = null)
            : base(componentsManager.ComponentTimeProfileManipulator, unitOfWork, uiServicesFacade, viewModelParameters)
        {
            if (componentsManager == null)
            {
                throw new ArgumentNullException("componentsManager");
            }

            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            if (infoBarService == null)
            {
                throw new ArgumentNullException("infoBarService");
            }

            this.componentsManager = componentsManager;
            this.logger = logger;
            this.InfoBar = infoBarService;
            this.userManager = userManager;
            this.commandBus = commandBus;

            // All four lists start empty and non-null, so the Clear calls during loading and the
            // Count checks in the can-execute methods work before any data arrives.
            this.assignedComponents = new BindingList<ComponentTimeProfileAssignElectronicComponentGridRowViewModel>();
            this.UnassignedComponents = new BindingList<ComponentTimeProfileAssignElectronicComponentGridRowViewModel>();
            this.SelectedAssignedComponents =
                new BindingList<ComponentTimeProfileAssignElectronicComponentGridRowViewModel>();
            this.SelectedUnassignedComponents =
                new BindingList<ComponentTimeProfileAssignElectronicComponentGridRowViewModel>();

            // Each command pairs its execute method with a can-execute check that requires a
            // non-empty selection on the matching side.
            this.AssignComponentsCommand = new SafeRelayCommand(this.AssignComponentsExecute,
                this.AssignComponentsCanExecute);
            this.UnassignComponentsCommand = new SafeRelayCommand(this.UnassignComponentsExecute,
                this.UnassignComponentsCanExecute);
        }

        #endregion

        #region Methods

        private void AssignComponentsExecute()
        {
            // Both lists go to the postponer, which is disposed when the block ends, after every
            // row has moved and the job modifications are recorded.
            using (new BindingListEventsPostponer<ComponentTimeProfileAssignElectronicComponentGridRowViewModel>(
                this.assignedComponents, 
                this.unassignedComponents))
            {
                // A copy of the selection is iterated while rows move between the bound lists; the
                // selection itself is cleared only after the block.
                var toAssign = this.SelectedUnassignedComponents.ToArray();
                foreach (var toMapTimeProfile in toAssign)
                {
                    this.unassignedComponents.Remove(toMapTimeProfile);
                    this.assignedComponents.Add(toMapTimeProfile);
                    // The navigation property and the id are set together so they agree; Validate
                    // then refreshes the row's own validation state for its new side.
                    toMapTimeProfile.ElectronicComponent.TimeProfile = this.Entity;
                    toMapTimeProfile.ElectronicComponent.ComponentTimeProfileId = this.Id;
                    toMapTimeProfile.Validate();
                }

                // One id per moved row. Example: selecting rows for components 5 and 7 gives [5,
                // 7]; because a component with several entry points has several rows, selecting
                // more than one of its rows repeats its id.
                var toAssignElectronicComponentIds =
                    toAssign.Select(cmp => cmp.Id).ToList();

                // First takes the entity type from the first moved row and uses it for every id;
                // it needs at least one selected row, which AssignComponentsCanExecute requires.
                this.jobTriggeringHandler.AddJobReferenceModifications<ElectronicComponent, int?>(
                    toAssign.First().Entity.GetType(), 
                    toAssignElectronicComponentIds, 
                    ec => ec.ComponentTimeProfileId, 
                    this.Entity);
            }

            // Runs after the block ends; emptying the selection disables this command until the
            // user selects rows again.
            this.SelectedUnassignedComponents.Clear();
            this.SelectedUnassignedComponentsFocusedRowHandle = -1;
        }

        private bool AssignComponentsCanExecute()
        {
            return this.SelectedUnassignedComponents != null && this.SelectedUnassignedComponents.Count > 0;
        }

        /// <summary>
        /// Mirrors AssignComponentsExecute in the other direction: rows move to the unassigned
        /// list, the component's profile reference and id are set to null, and a removal
        /// modification is recorded.
        /// </summary>
        private void UnassignComponentsExecute()
        {
            using (new BindingListEventsPostponer<ComponentTimeProfileAssignElectronicComponentGridRowViewModel>(
                this.assignedComponents, 
                this.unassignedComponents))
            {
                var toUnassign = this.SelectedAssignedComponents.ToArray();
                foreach (var toMapEntryPoint in toUnassign)
                {
                    this.assignedComponents.Remove(toMapEntryPoint);
                    this.unassignedComponents.Add(toMapEntryPoint);
                    toMapEntryPoint.ElectronicComponent.TimeProfile = null;
                    toMapEntryPoint.ElectronicComponent.ComponentTimeProfileId = null;
                    toMapEntryPoint.Validate();
                }

                var toUnassignElectronicComponentIds =
                    toUnassign.Select(cmp => cmp.Id).ToList();

                // As with assignment, the type of the first row's entity is used for every id, and
                // at least one selected row is needed for First.
                this.jobTriggeringHandler.RemoveJobReferenceModifications<ElectronicComponent, int?>(
                    toUnassign.First().Entity.GetType(),
                    toUnassignElectronicComponentIds,
                    ec => ec.ComponentTimeProfileId,
                    this.Entity);
            }

            this.SelectedAssignedComponents.Clear();
            this.SelectedAssignedComponentsFocusedRowHandle = -1;
        }

        private bool UnassignComponentsCanExecute()
        {
            return this.SelectedAssignedComponents != null && this.SelectedAssignedComponents.Count > 0;
        }

        /// <summary>
        /// Empties every list before loading so rows from an earlier load do not stay visible.
        /// IsBusy stays true until OnDataLoaded or OnDataLoadFailed resets it.
        /// </summary>
        private void InitializeAndLoadData()
        {
            this.IsBusy = true;
            this.AssignedComponents.Clear();
            this.SelectedAssignedComponents.Clear();
            this.UnassignedComponents.Clear();
            this.SelectedUnassignedComponents.Clear();

            // LoadDataAsync runs first; its tuple goes to OnDataLoaded, and any exception goes to
            // OnDataLoadFailed.
            this.UiServices.DispatcherService.RunAsyncAndContinue(
                this.LoadDataAsync,
                this.OnDataLoaded,
                this.OnDataLoadFailed);
        }

        /// <summary>
        /// Loads data from service layer.
        /// </summary>
        private Tuple<IEnumerable<ElectronicComponent>, IEnumerable<ElectronicComponent>, IEnumerable<EntryPoint>> LoadDataAsync()
        {
            this.componentsManager.GetTimeProfileIncludingDetails(this.Entity.Id);

            // The first query returns this profile's components; the second, with a null profile
            // id, fills the unassigned list.
            var components = this.componentsManager.GetAllElectronicComponentsForTimeProfile(this.Entity.Id).ToList();
            var unassignedComponents = this.componentsManager.GetAllElectronicComponentsForTimeProfile(null).ToList();

            // Entry points are fetched once for the ids of both lists; Union drops duplicate ids
            // before the call.
            var entryPoints = this.componentsManager.GetEntryPointsByElectronicComponentIdsWithHierarchy(components.Select(comp => comp.Id).Union(unassignedComponents.Select(otherComp => otherComp.Id)));
            return new Tuple<IEnumerable<ElectronicComponent>, IEnumerable<ElectronicComponent>, IEnumerable<EntryPoint>>(components, unassignedComponents, entryPoints);
        }

        /// <summary>
        /// The on data loaded.
        /// </summary>
        private void OnDataLoaded(Tuple<IEnumerable<ElectronicComponent>, IEnumerable<ElectronicComponent>, IEnumerable<EntryPoint>> data)
        {
            // Kept as a separate list so later moves between the bound lists do not change the
            // baseline that GetAffectedComponents compares against.
            this.originalComponents = data.Item1.ToList();
            // GroupJoin with SelectMany and DefaultIfEmpty forms a left outer join, giving one row
            // per component and entry point pair. Example: component 3 with entry points A and B
            // yields two rows, and component 4 with none yields one row with a null entry point.
            // The int? casts give both keys the same type.
            var assignedComponentsViewModels = data.Item1.GroupJoin(
                data.Item3,
                ec => (int?)ec.Id,
                ep => (int?)ep.ElectronicComponentId,
                (ec, epGroup) => new { ec, epGroup })
                .SelectMany(a => a.epGroup.DefaultIfEmpty(), (a, item) => new ComponentTimeProfileAssignElectronicComponentGridRowViewModel(a.ec, this.componentsManager, item));

            this.AssignedComponents = new BindingList<ComponentTimeProfileAssignElectronicComponentGridRowViewModel>(
                assignedComponentsViewModels
                .ToList());

            // Builds the unassigned rows with the same left outer join over the shared entry point
            // list.
            var unassignedComponentsViewMoels = data.Item2.GroupJoin(
                data.Item3,
                ec => (int?)ec.Id,
                ep => (int?)ep.ElectronicComponentId,
                (ec, epGroup) => new { ec, epGroup })
                .SelectMany(a => a.epGroup.DefaultIfEmpty(), (a, item) => new ComponentTimeProfileAssignElectronicComponentGridRowViewModel(a.ec, this.componentsManager, item));

            this.UnassignedComponents = new BindingList<ComponentTimeProfileAssignElectronicComponentGridRowViewModel>(
                unassignedComponentsViewMoels.ToList());
            // Cleared only after both lists are replaced, so the view does not show a half-loaded
            // state as ready.
            this.IsBusy = false;
        }

        /// <summary>
        /// The on data load failed.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OnDataLoadFailed(Exception e)
        {
            // The lists stay empty because they were cleared before loading; the user sees a
            // localized message while the exception goes to the log.
            this.SetError(ComponentTimeProfileStrings.ComponentTimeProfileAssignmentsLoadFailed);
            this.logger.Error(
                "OnDataLoadFailed with exception:{0}",
                e);
            this.IsBusy = false;
        }

        /// <summary>
        /// These three members forward to the info bar service, so other code can report through
        /// this view model.
        /// </summary>
        public void SetError(string message)
        {
            this.InfoBar.SetError(message);
        }

        public void SetWarning(string message)
        {
            this.InfoBar.SetWarning(message);
        }

        public void ClearInfoBar()
        {
            this.InfoBar.ClearInfoBar();
        }

        /// <summary>
        /// Count calls Validate on every row in both lists without stopping at the first failure,
        /// so each row refreshes its own state. Example: one invalid assigned row and none
        /// unassigned gives 1, which differs from 0 and adds a single generic save error.
        /// </summary>
        protected override void OnValidate()
        {
            base.OnValidate();
            if (this.AssignedComponents.Count(vm => !vm.Validate())
                + this.UnassignedComponents.Count(vm => !vm.Validate())
                != 0)
            {
                this.ErrorStack.EntityValidationErrors.Add(CommonStrings.SaveFailedText);
            }
        }

        /// <summary>
        /// Runs the base end-edit first, then saves through the command bus.
        /// </summary>
        protected override void OnEndEdit()
        {
            base.OnEndEdit();

            this.BusyService.SetCustomHeader(CommonStrings.Saving);
            // The request bundles the current locking plan, the user login, the unit of work with
            // its pending changes, and every recorded job modification.
            var request = new FreepassAssignElectronicComponentsRequest(
                this.userManager.GetCurrentLockingplanId(), 
                this.userManager.GetCurrentUserLogin(), 
                this.UnitOfWork.UnitOfWork, 
                this.jobTriggeringHandler.JobModifications);

            // Result blocks until the command finishes. A fail response is logged and its
            // exception is rethrown, so the change-tracking steps below are skipped.
            var response = this.commandBus.Send(request).Result;
            if (response is CommandFailResponse)
            {
                this.logger.Error((response as CommandFailResponse).Exception.Message);
                throw (response as CommandFailResponse).Exception;
            }

            // Tracking is switched off while the affected components are marked as having a
            // modified ComponentTimeProfileId, then switched back on.
            this.UnitOfWork.DeactivateChangeTracking();

            this.GetAffectedComponents()
            .ForEach(component => this.UnitOfWork.SetEntityPropertyModified(component, p => p.ComponentTimeProfileId));

            this.UnitOfWork.ActivateChangeTracking();

        }

        /// <summary>
        /// Newly assigned components are those now assigned but not in the loaded snapshot; newly
        /// unassigned ones are those now unassigned that were in it. Example: snapshot {A, B}, then
        /// B moved out and C moved in gives [C, B]. A component moved out and back in is in neither
        /// set, and Except and Intersect return each component at most once even when it has
        /// several rows. Both use ElectronicComponent's equality.
        /// </summary>
        private List<ElectronicComponent> GetAffectedComponents()
        {
            var result = new List<ElectronicComponent>();

            AssignedComponents.Select(p => p.ElectronicComponent)
                .Except(this.originalComponents)
                .ToList()
                .ForEach(result.Add);

            UnassignedComponents.Select(p => p.ElectronicComponent)
                .Intersect(this.originalComponents)
                .ToList()
                .ForEach(result.Add);
            
            return result;
        }

        #endregion

        /// <summary>
        /// Public entry point that starts the asynchronous load described in InitializeAndLoadData.
        /// </summary>
        public void InitializeData()
        {
            InitializeAndLoadData();
        }

        public void ResetEntity(int id)
        {
            // Fetches the profile with its details by id and passes it to SetEntity; the component
            // lists are not reloaded here.
            SetEntity(this.componentsManager.GetComponentTimeProfileIncludingDetails(id));
        }
    }
}
