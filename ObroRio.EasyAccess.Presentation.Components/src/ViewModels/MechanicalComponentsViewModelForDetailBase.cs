using Autofac;
using GalaSoft.MvvmLight.CommandWpf;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Localization;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Utility.Logging;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Common.Core.Services;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    /// <summary>
    /// Used only under the listed philosophies.
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus, Philosophy.FocusPro, Philosophy.Foreign)]
    public class MechanicalComponentsViewModelForDetailBase : EditableEntityViewModel<MechanicalComponent>, ICreateEntityViewModel<MechanicalComponent>, IResetEntity
    {
        #region private_fields
        /// <summary>
        /// The components manager.
        /// </summary>
        private readonly IComponentsManager componentsManager;

        /// <summary>
        /// The currentUser manager.
        /// </summary>
        private readonly ICurrentUserManager currentUserManager;

        /// <summary>
        /// The entry points manager.
        /// </summary>
        private readonly IEntryPointsManager entryPointsManager;
        /// <summary>
        /// The jobs manager.
        /// </summary>
        private readonly IJobManager jobsManager;

        /// <summary>
        /// The hierarchy logic.
        /// </summary>
        private readonly IHierarchyLogic hierarchyLogic;

        /// <summary>
        /// The entry point position manager.
        /// </summary>
        private readonly IEntryPointMapPositionManager entryPointPositionManager;

        /// <summary>
        /// The mechanicalkeys medium item view model.
        /// </summary>
        private readonly ObservableCollection<MediumItemViewModel> mechanicalKeys;

        /// <summary>
        /// The logger
        /// </summary>
        private readonly ILogger logger;
        #endregion

        #region fields
        private ObservableCollection<string> statuses;

        /// <summary>
        /// The allowed media.
        /// </summary>
        private ObservableCollection<MediumItemViewModel> allowedMedia;

        /// <summary>
        /// The authorized access profiles.
        /// </summary>
        private ObservableCollection<AccessProfileItem> authorizedAccessProfiles;

        /// <summary>
        /// Number of transferred jobs.
        /// </summary>
        private int transferredJobs;

        /// <summary>
        /// Number of pending jobs.
        /// </summary>
        private int pendingJobs;
        #endregion

        #region properties
        /// <summary>
        /// Gets the assigned entry point Id.
        /// </summary>
        public int? AssignedEntryPointId
        {
            get
            {
                // Id 0 stands for no entry point, which is the case for the Null view model. It
                // comes out as null so the combo box shows no selection.
                if (EntryPointViewModel.Id == 0)
                {
                    return null;
                }

                return EntryPointViewModel.Id;
            }
            // Selecting an id that is not in EntryPoints, or selecting null, passes null for both
            // the entry point and its electronic component, which detaches them. Entity is passed
            // as it stands, so the mechanical component stays the same.
            set
            {
                var epModifiedVm = EntryPoints.FirstOrDefault(ep => ep.Id == value);
                var epModified = epModifiedVm?.EntryPoint;
                var ecModified = epModified?.ElectronicComponent;
                this.SetEntities(epModified, this.Entity, ecModified);
                // An empty property name tells WPF that every property changed, because the setter
                // may have replaced all three child view models.
                this.RaisePropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Gets the entry points for combobox.
        /// </summary>
        public ObservableCollection<EntryPointItemForReorder> EntryPoints { get; private set; }

        /// <summary>
        /// Gets the component statuses.
        /// </summary>
        public ObservableCollection<string> Statuses => statuses;

        public bool ShouldShowMechanicalKeys { get; set; }

        /// <summary>
        /// Gets the mechanicalkeys medium item view model.
        /// </summary>
        public ObservableCollection<MediumItemViewModel> MechanicalKeys => this.mechanicalKeys;

        /// <summary>
        /// Gets a value indicating whether the detail is expanded.
        /// </summary>
        public bool IsExpanded => false;
        #endregion
        #region protected_properties
        /// <summary>
        /// Gets the components manager.
        /// </summary>
        protected IComponentsManager ComponentsManager => this.componentsManager;

        /// <summary>
        /// Gets the entry points manager.
        /// </summary>
        protected IEntryPointsManager EntryPointsManager => this.entryPointsManager;

        /// <summary>
        /// Gets the jobs manager.
        /// </summary>
        protected IJobManager JobsManager => this.jobsManager;

        /// <summary>
        /// Gets the value indicating whether the main entry points detail with the commands is readonly.
        /// </summary>
        public bool EntryPointReadOnly { get; protected set; }

        /// <summary>
        /// Gets the value indicating whether the mechanical component is readonly.
        /// </summary>
        public bool MechanicalComponentReadOnly { get; protected set; }

        /// <summary>
        /// Gets the value indicating whether the electornic component is readonly.
        /// </summary>
        public bool ElectronicComponentReadOnly { get; protected set; }

        /// <summary>
        /// Gets the entry point detail.
        /// </summary>
        public IEntryPointViewModel EntryPointViewModel { get; protected set; }

        /// <summary>
        /// Gets the mechanical component detail.
        /// </summary>
        public IMechanicalComponentViewModel MechanicalComponentViewModel { get; protected set; }

        /// <summary>
        /// Gets the electronic component detail.
        /// </summary>
        public IElectronicComponentViewModel ElectronicComponentViewModel { get; protected set; }
        #endregion

        #region public_properties
        /// <summary>
        /// Gets or sets the allowed media.
        /// </summary>
        public ObservableCollection<MediumItemViewModel> AllowedMedia
        {
            get => allowedMedia;
            set
            {
                allowedMedia = value;
                this.RaisePropertyChanged(() => this.AllowedMedia);
            }
        }

        /// <summary>
        /// Gets or sets the authorized access profiles.
        /// </summary>
        public ObservableCollection<AccessProfileItem> AuthorizedAccessProfiles
        {
            get => authorizedAccessProfiles;
            set
            {
                authorizedAccessProfiles = value;
                this.RaisePropertyChanged(() => this.AuthorizedAccessProfiles);
            }
        }

        /// <summary>
        /// Gets or sets the pending job.
        /// </summary>
        public int PendingJobs
        {
            get
            {
                return pendingJobs;
            }
            set
            {
                pendingJobs = value;
                this.RaisePropertyChanged(() => this.PendingJobs);
                this.RaisePropertyChanged(() => this.JobStatusText);
            }
        }

        /// <summary>
        /// Gets or sets the transferred job.
        /// </summary>
        public int TransferredJobs
        {
            get
            {
                return transferredJobs;
            }
            set
            {
                transferredJobs = value;
                this.RaisePropertyChanged(() => this.TransferredJobs);
                this.RaisePropertyChanged(() => this.JobStatusText);
            }
        }

        /// <summary>
        /// Gets the job status text.
        /// </summary>
        public string JobStatusText
        {
            get
            {
                return $"{pendingJobs} / {transferredJobs}";
            }
        }
        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="MechanicalComponentsViewModelForDetailBase"/> class. 
        /// </summary>
        /// <param name="componentsManager">
        /// The component manager.
        /// </param>
        /// <param name="uiServices">
        /// The ui Services.
        /// </param>
        /// <param name="entryPointsManager">
        /// The entry points manager.
        /// </param>
        /// <param name="jobsManager">
        /// The jobs manager.
        /// </param>
        /// <param name="mediaManager">
        /// The medium item manager.
        /// </param>
        /// <param name="currentUserManager">
        /// The currentUserManager.
        /// </param>
        /// <param name="hierarchyLogic">
        /// The hierarchy Logic.
        /// </param>
        /// <param name="entryPointPositionManager">
        /// The entry Point Position Manager.
        /// </param>
        public MechanicalComponentsViewModelForDetailBase(IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices, IEntryPointsManager entryPointsManager, IComponentsManager componentsManager, IJobManager jobsManager, IMediaManager mediaManager, ICurrentUserManager currentUserManager, IHierarchyLogic hierarchyLogic, IEntryPointMapPositionManager entryPointPositionManager, IDatesValidator datesValidator, ILogger logger, ICommandBus commandBus, ViewModelParameters viewModelParameters = null)
            : base(componentsManager.MechanicalComponentManipulator, unitOfWork, uiServices, viewModelParameters)
        {
            this.componentsManager = componentsManager;

            this.currentUserManager = currentUserManager;

            this.hierarchyLogic = hierarchyLogic;

            this.mechanicalKeys = new ObservableCollection<MediumItemViewModel>();

            this.logger = logger;

            this.entryPointsManager = entryPointsManager;

            this.jobsManager = jobsManager;

            this.entryPointPositionManager = entryPointPositionManager;
            // Must run after componentsManager is assigned, since it reads that field.
            LoadStatusesCollection();
            this.allowedMedia = new ObservableCollection<MediumItemViewModel>();
            this.EntryPointReadOnly = true;
            this.MechanicalComponentReadOnly = true;
            this.ElectronicComponentReadOnly = true;
            // Null view models are in place from the start, so the child properties are never null
            // before SetEntities runs, and every part starts read-only.
            ElectronicComponentViewModel = new NullElectronicComponentViewModel(this.componentsManager, this.jobsManager, mediaManager, this.currentUserManager, this.UiServices, datesValidator, this.UnitOfWork, logger, commandBus);
            this.MechanicalComponentViewModel = new NullMechanicalComponentViewModel(this.componentsManager, this.UiServices, this.logger);
            this.EntryPointViewModel = new NullEntryPointViewModel(this.entryPointsManager, UnitOfWork, this.UiServices, this.entryPointPositionManager);
        }
        #endregion

        #region public_methods
        /// <summary>
        /// This method resets entity from database.
        /// </summary>
        public void ResetEntity(int id)
        {
            // Item1 is the mechanical component and Item2 is its entry point, which may be null. A
            // null component makes SetResetEntity throw.
            var mechanicalComponentWithEntryPoint = this.componentsManager.GetMechanicalComponentWithEntryPoint(id);

            var mechanicalComponent = mechanicalComponentWithEntryPoint.Item1;
            var entryPoint = mechanicalComponentWithEntryPoint.Item2;

            this.SetResetEntity(mechanicalComponent, entryPoint);
        }

        #endregion

        #region private_methods

        /// <summary>
        /// This method loads statuses collection
        /// </summary>
        private void LoadStatusesCollection()
        {
            // The unknown status is requested so the list also holds a name for components whose
            // status is not set. Only the names are kept, in the dictionary's order.
            var statusTypesAndNames = componentsManager.GetComponentStatusIdsAndNames(true);
            statuses = new ObservableCollection<string>(statusTypesAndNames.Values);
        }
        #endregion

        /// <summary>
        /// The mechanical component is required, but a null entry point is accepted and leaves the
        /// electronic part empty.
        /// </summary>
        public void SetResetEntity(MechanicalComponent mechanicalComponent, EntryPoint entryPoint)
        {
            if (mechanicalComponent == null)
            {
                throw new ArgumentNullException(nameof(mechanicalComponent));
            }

            var electronicComponent = entryPoint?.ElectronicComponent;

            this.SetEntities(entryPoint, mechanicalComponent, electronicComponent);
        }

        /// <summary>
        /// Each part is reverted through its own manipulator, and only when that view model has an
        /// entity, since a Null view model has nothing to revert. Only the entry point view model
        /// has its validation errors cleared.
        /// </summary>
        protected override void OnCancelEdit()
        {
            if (this.ElectronicComponentViewModel.Entity != null)
            {
                this.componentsManager.ElectronicComponentManipulator.RevertChanges(this.ElectronicComponentViewModel.Entity);
            }

            if (this.MechanicalComponentViewModel.Entity != null)
            {
                this.componentsManager.MechanicalComponentManipulator.RevertChanges(this.MechanicalComponentViewModel.Entity);
            }

            if (this.EntryPointViewModel.Entity != null)
            {
                this.entryPointsManager.EntryPointsManipulator.RevertChanges(this.EntryPointViewModel.Entity);
                this.EntryPointViewModel.ClearErrors();
            }
        }

        /// <summary>
        /// All three parts are validated, including any Null view models.
        /// </summary>
        protected override void OnValidate()
        {
            this.EntryPointViewModel.Validate();
            this.ElectronicComponentViewModel.Validate();
            this.MechanicalComponentViewModel.Validate();
        }

        /// <summary>
        /// The list is never cleared first, so each call appends. The assigned entry point goes
        /// first, because the query returns only entry points that are still free and would leave
        /// out the current one.
        /// </summary>
        public void LoadEntryPoints()
        {
            // Prefill all free entry points to be selected
            var entryPoints = this.componentsManager.GetAllEntryPointsNotAssignedToMechanicalComponent();
            if (this.EntryPoints == null)
            {
                this.EntryPoints = new ObservableCollection<EntryPointItemForReorder>();
            }

            // This reads EntryPointViewModel, so SetEntities must have run first for the current
            // entry point to be included.
            if (this.AssignedEntryPointId.HasValue)
            {
                // Add the one previously assigned in case there was one before
                var initialEP = new EntryPointItemForReorder(this.hierarchyLogic, this.EntryPointViewModel.Entity);
                this.EntryPoints.Add(initialEP);
            }

            foreach (var ep in entryPoints)
            {
                // Iterate over the rest of entry points
                var epItem = new EntryPointItemForReorder(this.hierarchyLogic, ep);
                this.EntryPoints.Add(epItem);
            }
        }

        // Jobs handling

        #region private fields

        private readonly JobTriggeringHandler jobTriggeringHandler =
            new JobTriggeringHandler();
        #endregion
        public void ClearJobModifications()
        {
            this.jobTriggeringHandler.Clear();
        }

        /// <summary>
        /// A Null electronic view model has no component to query, so both counts are 0 without a
        /// database call. Otherwise Item1 is pending and Item2 is transferred.
        /// </summary>
        public void ReloadPendingAndTransferredJobs()
        {
            Tuple<int, int> pendingAndTransfferedJobsCountTuple;
            if (this.ElectronicComponentViewModel is NullElectronicComponentViewModel)
            {
                pendingAndTransfferedJobsCountTuple = new Tuple<int, int>(0, 0);
            }
            else
            {
                pendingAndTransfferedJobsCountTuple = this.jobsManager.GetUnfinishedJobsCountForElectronicComponent(this.ElectronicComponentViewModel.Id);
            }

            // Each setter also raises JobStatusText. For example, 2 pending and 5 transferred show
            // "2 / 5".
            this.PendingJobs = pendingAndTransfferedJobsCountTuple.Item1;
            this.TransferredJobs = pendingAndTransfferedJobsCountTuple.Item2;
        }

        /// <summary>
        /// Every call first marks all three parts read-only. Only the mechanical part is opened
        /// again, and only when a component is given. A null mechanical component keeps the current
        /// Entity, but its child view model still receives null.
        /// </summary>
        public void SetEntities(EntryPoint entryPoint, MechanicalComponent mechanicalComponent, ElectronicComponent electronicComponent)
        {
            this.EntryPointReadOnly = true;
            this.MechanicalComponentReadOnly = true;
            this.ElectronicComponentReadOnly = true;
            // The Set methods return a view model that replaces the current one, which can be a
            // Null variant. The result has to be stored back, or the property keeps pointing at
            // the old view model.
            this.EntryPointViewModel = this.EntryPointViewModel.SetEntityEntryPoint(entryPoint);
            if (mechanicalComponent != null)
            {
                this.Entity = mechanicalComponent;
                this.MechanicalComponentReadOnly = false;
            }

            this.MechanicalComponentViewModel = this.MechanicalComponentViewModel.SetEntityMechanicalComponent(mechanicalComponent);
            this.ElectronicComponentViewModel = this.ElectronicComponentViewModel.SetEntityElectronicComponent(electronicComponent);
            // The handler is attached again after every swap because the electronic view model may
            // be a new instance. The shared handler keeps job modifications across entity changes
            // until ClearJobModifications is called.
            this.ElectronicComponentViewModel.SetJobTriggeringHandler(this.jobTriggeringHandler);
        }

        public void RefreshAllViewModels()
        {
            this.RaisePropertyChanged(() => this.EntryPointViewModel);
            this.RaisePropertyChanged(() => this.MechanicalComponentViewModel);
            this.RaisePropertyChanged(() => this.ElectronicComponentViewModel);
        }

        public ICollection<IJobModification> JobModifications
        {
            get { return this.jobTriggeringHandler.JobModifications; }
        }
        #region Foreign properties

        /// <summary>
        /// A stored value of 0 shows as empty, and clearing the field stores 0. The field therefore
        /// cannot tell a real 0 apart from no value. Reading it needs Entity to be non-null.
        /// </summary>
        public int? ForeignCount
        {
            get
            {
                if (this.Entity.Count == 0)
                {
                    return null;
                }

                return this.Entity.Count;
            }
            set
            {
                this.Entity.Count = value ?? 0;
                this.RaisePropertyChanged(() => this.ForeignCount);
            }
        }

        /// <summary>
        /// Uses the same mapping as ForeignCount: 0 maps to null and back.
        /// </summary>
        public int? ForeignCylinderNumber
        {
            get
            {
                if (this.Entity.CylinderNumber == 0)
                {
                    return null;
                }

                return this.Entity.CylinderNumber;
            }
            set
            {
                this.Entity.CylinderNumber = value ?? 0;
                this.RaisePropertyChanged(() => this.ForeignCylinderNumber);
            }
        }
        #endregion

        #region hidden inits
        /// <summary>
        /// Brings the entry point foreign keys in line with the selection in the combo box. The old
        /// entry point is found by reference equality on its mechanical component, so only an item
        /// in EntryPoints that holds this same Entity instance counts as formerly assigned.
        /// </summary>
        protected void SetEntryPointComponentsRelations()
        {
            // getting the entryPoint to whom the mcCompoment has been assigned to formerly
            var oldlyAssignedEpVm = this.EntryPoints.FirstOrDefault(ep => ep.EntryPoint.MechanicalComponent == this.Entity);
            EntryPoint oldlyAssignedEntryPoint = null;
            EntryPoint newlyAssignEntryPoint = null;
            if (oldlyAssignedEpVm != null)
            {
                oldlyAssignedEntryPoint = oldlyAssignedEpVm.EntryPoint;
            }

            if (this.AssignedEntryPointId.HasValue)
            {
                // finding currently choosed one
                newlyAssignEntryPoint = this.EntryPoints.First(ep => ep.Id == this.AssignedEntryPointId.Value).EntryPoint;
            }

            // Equal references, including both null, mean the assignment did not change, and
            // nothing is written.
            if (oldlyAssignedEntryPoint != newlyAssignEntryPoint)
            {
                if (oldlyAssignedEntryPoint != null && newlyAssignEntryPoint != null)
                {
                    // Full relations replacement 
                    this.EntryPointsManager.SetEntryPointMechanicalComponentsRelation(oldlyAssignedEntryPoint, newlyAssignEntryPoint, this.AssignedEntryPointId, this.Entity);
                }
                else
                {
                    // Unassign former
                    if (oldlyAssignedEntryPoint != null)
                    {
                        // Only one side is set here, so the link is cleared or set directly on the
                        // foreign key.
                        oldlyAssignedEntryPoint.MechanicalComponentId = null;
                    }

                    // Assign current
                    if (newlyAssignEntryPoint != null)
                    {
                        // Uses Entity.Id, so for a component that has not been saved yet this
                        // writes whatever id the new entity holds at this point.
                        newlyAssignEntryPoint.MechanicalComponentId = this.Entity.Id;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// The new component is persisted through the manager before it is shown, and IsNew is set
        /// before SetEntity so the base class sees it as a new entity.
        /// </summary>
        public void CreateEntity()
        {
            var mcNew = this.componentsManager.CreateNewMechanicalComponent();
            this.componentsManager.InsertOrUpdateMechanicalComponent(mcNew);
            IsNew = true;
            this.SetEntity(mcNew);
        }
    }
}
