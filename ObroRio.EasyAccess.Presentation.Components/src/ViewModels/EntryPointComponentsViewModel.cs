/*
 * Base view model for editing one entity out of a group made of an entry point, its mechanical
 * component and its electronic component, where the generic type decides which of the three can be
 * edited. The constructor starts with three Null child view models and marks all parts read-only.
 * SetEntities later assigns each child whatever its Set... method returns and unlocks only the
 * part whose entity matches TEntity. Validation and cancel are passed on to the children, and
 * cancel reverts through the managers' manipulators. One job triggering handler is shared with the
 * electronic child, so job modifications gathered there can be read or cleared here.
 */
namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using DevExpress.Xpf.Grid;
    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Data.DataLayer.Facades;
    using ObroRio.EasyAccess.Data.Model;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Data.WriteStore;
    using ObroRio.EasyAccess.Presentation.Common.Helpers;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    using Utility.Logging;

    using EntryPoint = ObroRio.EasyAccess.Data.Model.Components.EntryPoint;

    public abstract class EntryPointComponentsViewModel<TEntity> : EditableEntityViewModel<TEntity>, IEntryPointComponentsViewModel<TEntity>
        where TEntity : class, IEntity<int>
    {
        #region private fields
        private readonly IEntryPointsManager entryPointsManager;
        private readonly IComponentsManager componentsManager;
        private readonly IJobManager jobsManager;
        private readonly ICurrentUserManager currentUserManager;
        private readonly IEntryPointMapPositionManager entryPointPositionManager;

        protected readonly ILogger Logger;
        /// <summary>
        /// Created once per view model. SetEntities hands it to each new electronic child, and
        /// JobModifications and ClearJobModifications both work on this same instance.
        /// </summary>
        private readonly JobTriggeringHandler jobTriggeringHandler = new JobTriggeringHandler();
        private ObservableCollection<MediumItemViewModel> allowedMedia;
        private ObservableCollection<AccessProfileItem> authorizedAccessProfiles;
        private int transferredJobs;
        private int pendingJobs;
        #endregion
        #region constructor
        protected EntryPointComponentsViewModel(
			IEntityManipulator<TEntity, int> manipulator,
            IEntryPointsManager entryPointsManager,
            IComponentsManager componentsManager,
            IJobManager jobsManager,
            IMediaManager mediaManager,
            ICurrentUserManager currentUserManager,
			IUiServicesFacade uiServices,
			IUnitOfWorkService unitOfWork,
            IEntryPointMapPositionManager entryPointPositionManager,
			IDatesValidator datesValidator, 
            ILogger logger, 
            ICommandBus commandBus,
            ViewModelParameters viewModelParameters = null)
			: base(manipulator, unitOfWork, uiServices, viewModelParameters)
		{
            if (entryPointsManager == null)
            {
                throw new ArgumentNullException(nameof(entryPointsManager));
            }

            if (componentsManager == null)
            {
                throw new ArgumentNullException(nameof(componentsManager));
            }

            if (mediaManager == null)
            {
                throw new ArgumentNullException(nameof(mediaManager));
            }

            if (currentUserManager == null)
            {
                throw new ArgumentNullException(nameof(currentUserManager));
            }

            if (unitOfWork == null)
            {
                throw new ArgumentNullException(nameof(unitOfWork));
            }

            if (datesValidator == null)
            {
                throw new ArgumentNullException(nameof(datesValidator));
            }

            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }

            this.entryPointsManager = entryPointsManager;
            this.componentsManager = componentsManager;
            this.jobsManager = jobsManager;
            this.currentUserManager = currentUserManager;
            this.entryPointPositionManager = entryPointPositionManager;
            this.allowedMedia = new ObservableCollection<MediumItemViewModel>();
            this.Logger = logger;

            // Every part stays read-only until SetEntities finds the entity that matches TEntity.
            this.EntryPointReadOnly = true;
            this.MechanicalComponentReadOnly = true;
            this.ElectronicComponentReadOnly = true;

            // These placeholders are used until SetEntities runs. ReloadPendingAndTransferredJobs
            // checks for the Null electronic type to skip the job count query.
            this.ElectronicComponentViewModel = new NullElectronicComponentViewModel(
                this.componentsManager,
                this.jobsManager,
                mediaManager,
                this.currentUserManager,                
                this.UiServices,
                datesValidator,
                this.UnitOfWork, 
                logger,
                commandBus);

            this.MechanicalComponentViewModel = new NullMechanicalComponentViewModel(
                this.componentsManager,
                this.UiServices, 
                this.Logger);

            this.EntryPointViewModel = new NullEntryPointViewModel(
                this.entryPointsManager, 
                this.UnitOfWork, 
                this.UiServices,
                this.entryPointPositionManager);
        }
        #endregion
        #region properties
        
        protected IComponentsManager ComponentsManager => this.componentsManager;

        protected IEntryPointsManager EntryPointsManager => this.entryPointsManager;

        protected IJobManager JobsManager => this.jobsManager;

        public bool EntryPointReadOnly { get; protected set; }

        public bool MechanicalComponentReadOnly { get; protected set; }

        public bool ElectronicComponentReadOnly { get; protected set; }

        public IEntryPointViewModel EntryPointViewModel { get; protected set; }

        public IMechanicalComponentViewModel MechanicalComponentViewModel { get; protected set; }

        public IElectronicComponentViewModel ElectronicComponentViewModel { get; protected set; }

        public ObservableCollection<MediumItemViewModel> AllowedMedia
        {
            get { return this.allowedMedia; }

            // Replacing the whole collection raises the change here, while adding or removing
            // items is reported by the ObservableCollection itself.
            set
            {
                this.allowedMedia = value;
                this.RaisePropertyChanged(() => this.AllowedMedia);
            }
        }

        /// <summary>
        /// Unlike AllowedMedia, the constructor does not fill this collection, so it is null until
        /// something assigns it.
        /// </summary>
        public ObservableCollection<AccessProfileItem> AuthorizedAccessProfiles
        {
            get { return this.authorizedAccessProfiles; }

            set
            {
                this.authorizedAccessProfiles = value;
                this.RaisePropertyChanged(() => this.AuthorizedAccessProfiles);
            }
        }

        public int PendingJobs
        {
            get { return this.pendingJobs; }
            // JobStatusText is built from both counts, so it is raised too whenever either count
            // changes.
            set
            {
                this.pendingJobs = value;
                this.RaisePropertyChanged(() => this.PendingJobs);
                this.RaisePropertyChanged(() => this.JobStatusText);
            }
        }

        public int TransferredJobs
        {
            get { return this.transferredJobs; }
            set
            {
                this.transferredJobs = value;
                this.RaisePropertyChanged(() => this.TransferredJobs);
                this.RaisePropertyChanged(() => this.JobStatusText);
            }
        }

        /// <summary>
        /// Expression-bodied constant, so this view model always reports itself as collapsed.
        /// </summary>
        public bool IsExpanded => false;
        #endregion
        /// <summary>
        /// For example, PendingJobs 3 and TransferredJobs 5 give "3 / 5".
        /// </summary>
        public string JobStatusText => this.PendingJobs + " / " + this.TransferredJobs;

        public abstract void RefreshExpandedDetails(Action doneCallback = null);

        public abstract void ExpandDetails(RowAllowEventArgs args = null, Action doneCallback = null);

        public abstract void CollapseDetails(RowAllowEventArgs args);

        /// <summary>
        /// All three children are validated, including the parts that are read-only.
        /// </summary>
        protected override void OnValidate()
        {
            this.EntryPointViewModel.Validate();
            this.ElectronicComponentViewModel.Validate();
            this.MechanicalComponentViewModel.Validate();
        }

        /// <summary>
        /// Each child's entity is reverted through its own manipulator, and children whose Entity
        /// is null are skipped. Only the entry point child also has its errors cleared.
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
        public void ClearJobModifications()
        {
            this.jobTriggeringHandler.Clear();
        }

        protected abstract void SetEntryPointComponentsRelations();
        /// <summary>
        /// The jobs manager returns a tuple where Item1 is the pending count and Item2 the
        /// transferred count. With a Null electronic child no query is made and both counts become
        /// 0. Because each count is set separately, JobStatusText is raised twice and briefly shows
        /// the new pending count next to the old transferred count.
        /// </summary>
        public void ReloadPendingAndTransferredJobs()
        {
            Tuple<int, int> result;
            if (this.ElectronicComponentViewModel is NullElectronicComponentViewModel)
            {
                result = Tuple.Create(0, 0);
            }
            else
            {
                result = this.jobsManager.GetUnfinishedJobsCountForElectronicComponent(this.ElectronicComponentViewModel.Id);
            }

            this.PendingJobs = result.Item1;
            this.TransferredJobs = result.Item2;
        }

        public void SetEntities(EntryPoint entryPoint, MechanicalComponent mechanicalComponent, ElectronicComponent electronicComponent)
        {
            // All flags are reset first so that an unlock from an earlier call does not carry
            // over.
            this.EntryPointReadOnly = true;
            this.MechanicalComponentReadOnly = true;
            this.ElectronicComponentReadOnly = true;

            // An `is` test is false for null. For example, with TEntity as MechanicalComponent
            // only the mechanical argument matches: it becomes Entity and only
            // MechanicalComponentReadOnly turns false. If no argument matches, Entity keeps its
            // previous value.
            if (entryPoint is TEntity)
            {
                this.Entity = entryPoint as TEntity;
                this.EntryPointReadOnly = false;
            }

            // Each child is replaced by the return value of its Set... call, so the Null
            // placeholders can be swapped for real view models here.
            this.EntryPointViewModel = this.EntryPointViewModel.SetEntityEntryPoint(entryPoint);

            if (mechanicalComponent is TEntity)
            {
                this.Entity = mechanicalComponent as TEntity;
                this.MechanicalComponentReadOnly = false;
            }

            this.MechanicalComponentViewModel = this.MechanicalComponentViewModel.SetEntityMechanicalComponent(mechanicalComponent);

            if (electronicComponent is TEntity)
            {
                this.Entity = electronicComponent as TEntity;
                this.ElectronicComponentReadOnly = false;
            }

            this.ElectronicComponentViewModel = this.ElectronicComponentViewModel.SetEntityElectronicComponent(electronicComponent);
            // This runs after the electronic child is reassigned, so the handler reaches the child
            // that is now in use.
            this.ElectronicComponentViewModel.SetJobTriggeringHandler(this.jobTriggeringHandler);
        }

        /// <summary>
        /// The three child properties are auto-properties that raise no notification, so bindings
        /// only see the children swapped in by SetEntities after this call.
        /// </summary>
        public void RefreshAllViewModels()
        {
            this.RaisePropertyChanged(() => this.EntryPointViewModel);
            this.RaisePropertyChanged(() => this.MechanicalComponentViewModel);
            this.RaisePropertyChanged(() => this.ElectronicComponentViewModel);
        }

        /// <summary>
        /// Exposes the modifications gathered by the shared handler, which ClearJobModifications
        /// empties.
        /// </summary>
        public ICollection<IJobModification> JobModifications => this.jobTriggeringHandler.JobModifications;
    }
}
