namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;

    using ObroRio.EasyAccess.Common.Core.Helpers;
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Components.MechanicalComponent;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Data.WriteStore;
    using ObroRio.EasyAccess.Presentation.Common;
    using ObroRio.EasyAccess.Presentation.Common.Commands;
    using ObroRio.EasyAccess.Presentation.Common.Helpers;
    using ObroRio.EasyAccess.Presentation.Common.Messages;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    using Utility.Logging;

    /// <summary>
    /// Represents an implementation of <see cref="EntryPointComponentsViewModel{TComponent}"/> where TComponent is <see cref="MechanicalComponent"/>.
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus, Philosophy.FocusPro)]
    public class MechanicalComponentEntryPointComponentsViewModel : EntryPointComponentsViewModel<MechanicalComponent>, IResetEntity
    {
        #region Private Fields

        /// <summary>
        /// The instance for the <see cref="IComponentsManager"/>.
        /// </summary>
        private readonly IComponentsManager componentsManager;

        /// <summary>
        /// The instance for the <see cref="IMediaManager"/>.
        /// </summary>
        private readonly IMediaManager mediaManager;

        /// <summary>
        /// The instance for the <see cref="ICurrentUserManager"/>.
        /// </summary>
        private readonly ICurrentUserManager currentUserManager;

        /// <summary>
        /// The instance for the <see cref="IHierarchyLogic"/>.
        /// </summary>
        private readonly IHierarchyLogic hierarchyLogic;

        /// <summary>
        /// Mechanical keys.
        /// </summary>
        private ObservableCollection<MediumItemViewModel> mechanicalKeys;

        /// <summary>
        /// The statuses.
        /// </summary>
        private ObservableCollection<string> statuses;

        /// <summary>
        /// The entry point ID command.
        /// </summary>
        private SafeRelayCommand entryPointIdLinkClickedCommand;

        /// <summary>
        /// The cylinder code link clicked command.
        /// </summary>
        private SafeRelayCommand cylinderCodeLinkClickedCommand;

        /// <summary>
        /// Indicates whether this instance is expanded.
        /// </summary>
        private bool isExpanded;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the entry point ID command.
        /// </summary>
        public ICommand EntryPointIdLinkClicked
        {
            get
            {
                // The link is disabled while Id is 0, so an unsaved component never opens the
                // entry points grid; the command is created once on first read and then reused.
                return this.entryPointIdLinkClickedCommand ?? (this.entryPointIdLinkClickedCommand = new SafeRelayCommand(
                                   this.OnEntryPointIdLinkClicked,
                                   () => this.Id != 0));
            }
        }

        /// <summary>
        /// Gets the cylinder code link clicked command.
        /// </summary>
        public ICommand CylinderCodeLinkClicked
        {
            get
            {
                // Same rule as the entry point link: the command only runs once the component has
                // a non-zero Id.
                return this.cylinderCodeLinkClickedCommand ?? (this.cylinderCodeLinkClickedCommand = new SafeRelayCommand(
                    this.OnCylinderCodeLinkClicked,
                    () => this.Id != 0));
            }
        }

        /// <summary>
        /// Gets or sets the Assigned EntryPointId.
        /// </summary>
        public int? AssignedEntryPointId
        {
            get
            {
                // An EntryPointViewModel Id of 0 means no entry point is linked, and it is exposed
                // as null so the selector shows an empty choice.
                return this.EntryPointViewModel.Id == 0 ? (int?)null : this.EntryPointViewModel.Id;
            }

            set
            {
                // A null value or an Id not in EntryPoints gives a null entry point, which unlinks
                // both the entry point and its electronic component.
                EntryPoint entryPoint = this.EntryPoints.FirstOrDefault(ep => ep.Id == value)?.EntryPoint;
                ElectronicComponent electronicComponent = entryPoint?.ElectronicComponent;
                this.SetEntities(entryPoint, this.Entity, electronicComponent);
                // An empty property name raises change notification for every property, because
                // SetEntities replaces the entry point, component and electronic component view
                // models together.
                this.RaisePropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Gets the entry point collection.
        /// </summary>
        public ObservableCollection<EntryPointItemForReorder> EntryPoints { get; private set; }

        /// <summary>
        /// Gets the Statuses.
        /// </summary>
        public ObservableCollection<string> Statuses => this.statuses;

        /// <summary>
        /// Gets or sets a value indicating whether [should show mechanical keys].
        /// </summary>
        public bool ShouldShowMechanicalKeys { get; set; }

        /// <summary>
        /// Gets the mechanical keys.
        /// </summary>
        public ObservableCollection<MediumItemViewModel> MechanicalKeys => this.mechanicalKeys;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MechanicalComponentEntryPointComponentsViewModel" /> class.
        /// </summary>
        /// <param name="entryPointsManager">The instance for the <see cref="IEntryPointsManager"/>.</param>
        /// <param name="componentsManager">The instance for the <see cref="IComponentsManager"/>.</param>
        /// <param name="jobsManager">The instance for the <see cref="IJobManager"/>.</param>
        /// <param name="mediaManager">The instance for the <see cref="IMediaManager"/>.</param>
        /// <param name="currentUserManager">The instance for the <see cref="ICurrentUserManager"/>.</param>
        /// <param name="uiServices">The instance for the <see cref="IUiServicesFacade"/>.</param>
        /// <param name="unitOfWork">The instance for the <see cref="IUnitOfWorkService"/>.</param>
        /// <param name="hierarchyLogic">The instance for the <see cref="IHierarchyLogic"/>.</param>
        /// <param name="entryPointPositionManager">The instance for the <see cref="IEntryPointMapPositionManager"/>.</param>
        /// <param name="datesValidator">The instance for the <see cref="IDatesValidator"/>.</param>
        /// <param name="logger">The instance for the <see cref="ILogger"/>.</param>
        /// <param name="commandBus">The instance for the <see cref="ICommandBus"/>.</param>
        /// <param name="viewModelParameters">An optional set of parameters for <see cref="ViewModelParameters"/>.</param>
        public MechanicalComponentEntryPointComponentsViewModel(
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
            ICommandBus commandBus,
            ViewModelParameters viewModelParameters = null)
            : base(componentsManager.MechanicalComponentManipulator, entryPointsManager, componentsManager, jobsManager, mediaManager, currentUserManager, uiServices, unitOfWork, entryPointPositionManager, datesValidator, logger, commandBus, viewModelParameters)
        {
            this.componentsManager = componentsManager;
            this.mediaManager = mediaManager;
            this.currentUserManager = currentUserManager;
            this.hierarchyLogic = hierarchyLogic;
            // Statuses are loaded once here and are not refreshed for the life of this view model.
            this.LoadStatusesCollection();

            this.mechanicalKeys = new ObservableCollection<MediumItemViewModel>();
        }

        #endregion

        #region Command Handler

        /// <summary>
        /// View entry point in dedicated grid.
        /// </summary>
        private void OnEntryPointIdLinkClicked()
        {
            this.MessengerInstance.Send(new OpenViewWithFocusMessage("EntryPointsGrid", this.EntryPointViewModel.Id));
        }

        /// <summary>
        /// View electronic component in dedicated grid.
        /// </summary>
        private void OnCylinderCodeLinkClicked()
        {
            this.MessengerInstance.Send(new OpenViewWithFocusMessage("ElectronicComponentsGrid", this.ElectronicComponentViewModel.Id));
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Loads the data.
        /// </summary>
        /// <param name="doneCallback">The done callback.</param>
        private void LoadDetailsAsync(Action doneCallback = null)
        {
            this.IsBusy = true;
            // LoadData runs off the UI thread; the continuation, failure handler and doneCallback
            // are handed to the dispatcher service to run afterwards.
            this.UiServices.DispatcherService.RunAsyncAndContinue(
                () => this.LoadData(this.ShouldShowMechanicalKeys),
                data =>
                {
                    // LoadData returns null when keys are not shown, and the previous key list is
                    // then kept.
                    if (data != null)
                    {
                        // The field is replaced rather than refilled, and a property change is
                        // raised so bindings read the new list.
                        this.mechanicalKeys = new ObservableCollection<MediumItemViewModel>(data);
                        this.RaisePropertyChanged(nameof(this.MechanicalKeys));
                    }

                    // isExpanded is set even when nothing was loaded, so RefreshExpandedDetails
                    // will reload later.
                    this.isExpanded = true;
                    this.IsBusy = false;
                },
                this.OnLoadDetailFailed,
                doneCallback);
        }

        /// <summary>
        /// Called when [load detail failed].
        /// </summary>
        /// <param name="e">The e.</param>
        private void OnLoadDetailFailed(Exception e)
        {
            this.IsBusy = false;
            // The row counts as expanded after a failure too, so a later refresh retries the load.
            this.isExpanded = true;
            this.MessengerInstance.Send(
                OpenInfoBarMessage.CreateError(MechanicalComponentStrings.MechanicalComponentGridLoadFailedInfoBarMessage));
        }

        /// <summary>
        /// Loads the statuses collection.
        /// </summary>
        private void LoadStatusesCollection()
        {
            // The Ids are dropped and only the names are kept, so Statuses binds by name.
            var statusIdsAndNames = this.componentsManager.GetComponentStatusIdsAndNames(true);
            this.statuses = new ObservableCollection<string>(statusIdsAndNames.Values);
        }

        /// <summary>
        /// Loads the data.
        /// </summary>
        /// <param name="shouldLoadMechanicalKeys">If true, should load data for the mechanical keys; false otherwise.</param>
        private IEnumerable<MediumItemViewModel> LoadData(bool shouldLoadMechanicalKeys)
        {
            List<MediumItemViewModel> mechanicalKeysData = null;
            // When keys are not shown the result is null rather than an empty list, and no data
            // access is made.
            if (shouldLoadMechanicalKeys)
            {
                mechanicalKeysData = new List<MediumItemViewModel>();

                var allowedMechanicalKeysForMechanicalComponent =
                    this.componentsManager.GetAllowedMediaForMechanicalComponent(this.Id);

                if (allowedMechanicalKeysForMechanicalComponent != null)
                {
                    foreach (var allowedMechanicalKeys in allowedMechanicalKeysForMechanicalComponent)
                    {
                        var mechanicalKeyViewModel = new MediumItemViewModel(allowedMechanicalKeys.Item1, this.mediaManager);
                        // Item1 is the key medium and Item2 says whether it is also authorized
                        // electronically.
                        mechanicalKeyViewModel.IsElectronicallyAuthorized = allowedMechanicalKeys.Item2;
                        mechanicalKeysData.Add(mechanicalKeyViewModel);
                    }
                }
            }

            return mechanicalKeysData;
        }

        #endregion Private methods

        #region Base class method overrides

        /// <summary>
        /// Sets the entry point components relations.
        /// </summary>
        protected override void SetEntryPointComponentsRelations()
        {
            // The entry point that currently references this component, found by reference
            // equality, is the original side of the change.
            EntryPointItemForReorder originalEntryPoint = this.EntryPoints.FirstOrDefault(ep => ep.EntryPoint.MechanicalComponent == this.Entity);
            EntryPoint originalEntryPointEntity = null;
            EntryPoint assignedEntryPointEntity = null;
            if (originalEntryPoint != null)
            {
                originalEntryPointEntity = originalEntryPoint.EntryPoint;
            }

            if (this.AssignedEntryPointId != null)
            {
                // First is used because an assigned Id is expected to appear in EntryPoints; an Id
                // missing from it throws.
                assignedEntryPointEntity = this.EntryPoints.First(ep => ep.Id == this.AssignedEntryPointId.Value).EntryPoint;
            }

            // Nothing is written when the assignment did not change.
            if (originalEntryPointEntity != assignedEntryPointEntity)
            {
                // Moving from one entry point to another goes through the manager so both sides
                // are updated together.
                if (originalEntryPointEntity != null && assignedEntryPointEntity != null)
                {
                    this.EntryPointsManager.SetEntryPointMechanicalComponentsRelation(
                        originalEntryPointEntity,
                        assignedEntryPointEntity,
                        this.AssignedEntryPointId,
                        this.Entity);
                }
                else
                {
                    if (originalEntryPointEntity != null)
                    {
                        // Unlinking only clears the foreign key on the old entry point; the
                        // component itself is not touched.
                        originalEntryPointEntity.MechanicalComponentId = null;
                    }

                    if (assignedEntryPointEntity != null)
                    {
                        // Linking a newly assigned entry point sets its foreign key to this
                        // component's Id.
                        assignedEntryPointEntity.MechanicalComponentId = this.Entity.Id;
                    }
                }
            }
        }

        #endregion

        #region IEntityViewModel Members

        /// <summary>
        /// Sets the entity.
        /// </summary>
        /// <param name="mechanicalComponent">The mechanical component entity.</param>
        /// <param name="entryPoint">The entry point entity.</param>
        /// <exception cref="System.ArgumentNullException">mechanicalComponent</exception>
        public void SetEntity(MechanicalComponent mechanicalComponent, EntryPoint entryPoint)
        {
            if (mechanicalComponent == null)
            {
                throw new ArgumentNullException(nameof(mechanicalComponent));
            }

            // A null entry point is allowed and leaves the component with no entry point and no
            // electronic component.
            var electronicComponent = entryPoint?.ElectronicComponent;

            this.SetEntities(entryPoint, mechanicalComponent, electronicComponent);
        }

        #endregion IEntityViewModel Members

        #region Public Methods

        /// <summary>
        /// Loads the entry points.
        /// </summary>
        public void LoadEntryPoints()
        {
            // The query excludes entry points already holding a mechanical component, so the one
            // linked to this component is added separately below.
            var allEntryPoints = this.componentsManager.GetAllEntryPointsNotAssignedToMechanicalComponent();

            // The collection is created once and only appended to, so calling this again adds
            // duplicates.
            if (this.EntryPoints == null)
            {
                this.EntryPoints = new ObservableCollection<EntryPointItemForReorder>();
            }

            // The currently linked entry point is added first so it stays selectable even though
            // the query above excludes it.
            if (this.AssignedEntryPointId != null)
            {
                // Assign the currently selected entryPoint
                var currentEntryPointForReorder = new EntryPointItemForReorder(this.hierarchyLogic, ((IEntityViewModel<EntryPoint>)this.EntryPointViewModel).Entity);
                this.EntryPoints.Add(currentEntryPointForReorder);
            }

            foreach (var entryPoint in allEntryPoints)
            {
                var entryPointForReorder = new EntryPointItemForReorder(this.hierarchyLogic, entryPoint);
                this.EntryPoints.Add(entryPointForReorder);
            }
        }

        #endregion

        #region View Expansion methods

        /// <summary>
        /// Handle details expansion requests from grid view.
        /// Setting row allow to true to allow the expansion, false if the details have to remain collapsed.
        /// </summary>
        /// <param name="args">The <see cref="DevExpress.Xpf.Grid.RowAllowEventArgs"/> instance containing the event data.</param>
        /// <param name="doneCallback">The done callback.</param>
        public override void ExpandDetails(DevExpress.Xpf.Grid.RowAllowEventArgs args = null, Action doneCallback = null)
        {
            // A request that arrives while loading is refused, so two loads never overlap.
            if (this.IsBusy)
            {
                ExpandHelper.RefuseExpandAction(args, doneCallback);
                return;
            }

            // args is null when the call comes from code rather than the grid.
            if (args != null)
            {
                args.Allow = true;
                args.Handled = true;
            }

            this.LoadDetailsAsync(doneCallback);
        }

        /// <summary>
        /// Handle when collapsing details on the grid view.
        /// Setting row allow to true to allow the collapse, false if the details have to remain expanded.
        /// </summary>
        /// <param name="args">The <see cref="DevExpress.Xpf.Grid.RowAllowEventArgs"/> instance containing the event data.</param>
        public override void CollapseDetails(DevExpress.Xpf.Grid.RowAllowEventArgs args)
        {
            // Collapse is refused while a load is in progress, which keeps isExpanded consistent
            // with the load that is running.
            if (this.IsBusy)
            {
                ExpandHelper.RefuseExpandAction(args);
                return;
            }

            this.isExpanded = false;

            args.Allow = true;
            args.Handled = true;
        }

        /// <summary>
        /// Refreshes the expanded details.
        /// </summary>
        /// <param name="doneCallback">The done callback.</param>
        public override void RefreshExpandedDetails(Action doneCallback = null)
        {
            // Collapsed rows are not reloaded; the refusal still goes through ExpandHelper with
            // the callback.
            if (!this.isExpanded)
            {
                ExpandHelper.RefuseExpandAction(null, doneCallback);
                return;
            }

            this.LoadDetailsAsync(doneCallback);
        }

        #endregion View Expansion methods

        #region popup managing

        /// <summary>
        /// Called end editing the <see cref="MechanicalComponent"/> entity.
        /// </summary>
        protected override void OnEndEdit()
        {
            base.OnEndEdit();

            // The manager's EndEdit runs after the base class has finished its own end-edit step.
            this.componentsManager.EndEdit(this.Entity);
            // The dialog-closed message is sent last, so listeners see the entity after editing
            // has ended.
            this.MessengerInstance.Send(new ModalDialogClosedMessage<MechanicalComponentEntryPointComponentsViewModel>(this));
        }

        #endregion popup managing

        #region IResetEntity Members

        /// <summary>
        /// Resets the th entity with the supplied Id.
        /// </summary>
        /// <param name="id">The identifier.</param>
        public void ResetEntity(int id)
        {
            var entities = this.componentsManager.GetMechanicalComponentWithEntryPoint(id);
            // Item1 is the mechanical component and Item2 its entry point, which may be null.
            this.SetEntity(entities.Item1, entities.Item2);
        }

        #endregion IResetEntity Members
    }
}
