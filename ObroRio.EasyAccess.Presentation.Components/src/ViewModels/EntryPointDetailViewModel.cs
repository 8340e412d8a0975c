/*
 * Edits which mechanical and which electronic component an entry point is assigned to.
 * RefreshAsync rebuilds the assign commands, copies the entity's current components into the
 * selection, then loads the unassigned components and the hierarchy tree through the dispatcher
 * service and fills the pick lists in a continuation. The assign commands replace the selected
 * component view models, and Validate writes those selections back into the entity before base
 * validation runs. OnDetailClosing drops the lists, commands and selections, so the next
 * RefreshAsync must rebuild them. Editing depends on a permission check made once in the
 * constructor.
 */
namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Presentation.Common.Capabilities;
    using ObroRio.EasyAccess.Presentation.Common.Commands;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    using Utility.Logging;

    using EntryPointsStrings = ObroRio.EasyAccess.Common.Localization.Presentation.Components.EntryPoint.EntryPointsStrings;

    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus, Philosophy.FocusPro)]
    public class EntryPointDetailViewModel : DetailViewModel<EntryPointEntryPointComponentsViewModel, EntryPoint>, IRefreshableGrid
    {
        private readonly IEntryPointsManager manager;

        private readonly ICurrentUserManager currentUserManager;

        private readonly IUiServicesFacade uiServices;

        public EntryPointDetailViewModel(
            ILogger logger,
            IEntryPointsManager manager,
            ICurrentUserManager currentUserManager,
            IUiServicesFacade uiServices,
            IInfoBarService infobarService)
            :
                base(logger, infobarService, uiServices)
        {
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            if (uiServices == null)
            {
                throw new ArgumentNullException(nameof(uiServices));
            }

            this.manager = manager;
            this.currentUserManager = currentUserManager;
            // The permission check with code 5014 runs only here, so a later change to the user's
            // rights is not seen by this instance; OnSaveCommandCanExecute requires the result,
            // and so do the assign commands.
            this.IsEditEnabled = this.currentUserManager.CanExecute(5014);
            this.uiServices = uiServices;
        }

        /// <summary>
        /// The commands are built on every refresh because OnDetailClosing sets them to null. Both
        /// use the save can-execute rule, so assigning is blocked while loading or when editing is
        /// not permitted.
        /// </summary>
        private void RegisterAssignmentCommands()
        {
            this.AssignMechanicalComponentCmd = new SafeRelayCommand<MechanicalComponent>(
                this.AssignMechanicalComponent,
                arg => this.OnSaveCommandCanExecute());

            this.AssignElectronicComponentCmd = new SafeRelayCommand<ElectronicComponent>(
                this.AssignElectronicComponent,
                arg => this.OnSaveCommandCanExecute());
        }

        private void AssignElectronicComponent(ElectronicComponent selectedItm)
        {
            // The current selection returns the view model to use for the picked component, and
            // that result replaces the selection. The auto-property setter raises no notification,
            // so the change is announced explicitly for bindings.
            this.SelectedElectronicComponent = this.SelectedElectronicComponent.SetEntityElectronicComponent(selectedItm);

            this.RaisePropertyChanged(() => this.SelectedElectronicComponent);
        }

        private void AssignMechanicalComponent(MechanicalComponent selectedItm)
        {
            this.SelectedMechanicalComponent = this.SelectedMechanicalComponent.SetEntityMechanicalComponent(selectedItm);

            this.RaisePropertyChanged(() => this.SelectedMechanicalComponent);
        }

        public void RefreshAsync(int? idToFocus = null)
        {
            // Commands and selections are set before the load starts, so bindings have values
            // while the data is being fetched.
            this.RegisterAssignmentCommands();
            this.InitializeData();

            // IsBusy stays true until one of the two continuations runs, and
            // OnSaveCommandCanExecute returns false during that time.
            this.IsBusy = true;

            // The continuations run on the scheduler taken from the calling thread's
            // synchronization context, which lets them replace bound collections. That scheduler
            // requires a current synchronization context, and this method returns before any data
            // arrives.
            this.uiServices.DispatcherService.RunAsyncAndContinue(
                this.LoadData,
                data =>
                {
                    this.OnDataLoaded(data);

                    this.IsBusy = false;
                    // Save availability is queried again once IsBusy is cleared, so the save
                    // button can become enabled.
                    this.SaveCommand?.RaiseCanExecuteChanged();
                },
                e =>
                {
                    this.OnDataLoadFailed(e);

                    this.IsBusy = false;
                },
                null,
                TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void InitializeData()
        {
            // When no component is assigned, these may be the null-object view models, which
            // Validate later turns into cleared references.
            this.SelectedMechanicalComponent = this.EntityViewModel.MechanicalComponentViewModel;
            this.SelectedElectronicComponent = this.EntityViewModel.ElectronicComponentViewModel;

            this.RaisePropertyChanged(() => this.SelectedMechanicalComponent);
            this.RaisePropertyChanged(() => this.SelectedElectronicComponent);
        }

        /// <summary>
        /// Gathers unassigned components of both kinds and the hierarchy tree, loads the entry
        /// point photo, and packs the three results into one tuple for OnDataLoaded.
        /// </summary>
        private Tuple<IList<MechanicalComponent>, IList<ElectronicComponent>, IEnumerable<Hierarchy>> LoadData()
        {
            var mechanicalComponents = this.manager.GetAllNotAssignedMechanicalComponets();
            var electronicComponents = this.manager.GetAllNotAssignedElectronicComponents();
            var hierarchyBase = this.manager.GetHierarchyTreeForCurrentLockingPlan();

            this.EntityViewModel.EntryPointViewModel.LoadPhoto();

            return Tuple.Create(mechanicalComponents, electronicComponents, (IEnumerable<Hierarchy>)hierarchyBase);
        }

        private void OnDataLoaded(Tuple<IList<MechanicalComponent>, IList<ElectronicComponent>, IEnumerable<Hierarchy>> data)
        {
            // The manager returns only unassigned components, so the ones the entry point already
            // uses are appended below unless they are the null-object variants. Without this step,
            // the current choice would be missing from its list. For example, 3 unassigned
            // mechanical components plus one assigned give 4 entries.
            this.MechanicalComponents = new ObservableCollection<MechanicalComponent>(data.Item1);
            this.ElectronicComponents = new ObservableCollection<ElectronicComponent>(data.Item2);

            if (!(this.EntityViewModel.MechanicalComponentViewModel is NullMechanicalComponentViewModel))
            {
                this.MechanicalComponents.Add(this.EntityViewModel.MechanicalComponentViewModel.Entity);
            }

            if (!(this.EntityViewModel.ElectronicComponentViewModel is NullElectronicComponentViewModel))
            {
                this.ElectronicComponents.Add(this.EntityViewModel.ElectronicComponentViewModel.Entity);
            }

            // The collections are replaced rather than changed in place, so each property change
            // is announced.
            this.RaisePropertyChanged(() => this.ElectronicComponents);
            this.RaisePropertyChanged(() => this.MechanicalComponents);

            // The photo loaded in LoadData is shown here, and the hierarchy tree from the tuple's
            // third item is handed to the entry point view model.
            this.EntityViewModel.EntryPointViewModel.RefreshPhoto();
            this.EntityViewModel.EntryPointViewModel.SetAvailableHierarchyTree(data.Item3);
        }

        private void OnDataLoadFailed(Exception exception)
        {
            // On failure the lists are not assigned, so they keep earlier values, or stay null
            // after a first failed load. The info bar shows a localized error, and the exception
            // is logged.
            this.SetError(EntryPointsStrings.EntryPointEditLoadDataFailedMessage);
            this.Logger.Error("OnDataLoadFailed with exception:{0}", exception);
        }

        protected override void OnDetailClosing()
        {
            // These collections are still null if the detail closes before a load created them.
            this.MechanicalComponents?.Clear();
            this.MechanicalComponents = null;
            this.ElectronicComponents?.Clear();
            this.ElectronicComponents = null;

            // Commands and selections are released as well; the next RefreshAsync recreates all of
            // them.
            this.AssignMechanicalComponentCmd = null;
            this.AssignElectronicComponentCmd = null;

            this.SelectedMechanicalComponent = null;
            this.SelectedElectronicComponent = null;
        }

        protected override bool OnSaveCommandCanExecute()
        {
            // Save needs both this view model and the entity view model to be idle, and the user
            // must have edit permission.
            return !this.IsBusy && !this.EntityViewModel.IsBusy && this.IsEditEnabled;
        }

        public override bool Validate()
        {
            // Each null-object selection clears both the navigation property and the id. Otherwise
            // both are taken from the selected entity, so the two never disagree.
            if (this.SelectedMechanicalComponent is NullMechanicalComponentViewModel)
            {
                this.EntityViewModel.Entity.MechanicalComponent = null;
                this.EntityViewModel.Entity.MechanicalComponentId = null;
            }
            else
            {
                this.EntityViewModel.Entity.MechanicalComponent = this.SelectedMechanicalComponent.Entity;
                this.EntityViewModel.Entity.MechanicalComponentId = this.SelectedMechanicalComponent.Entity.Id;
            }

            if (this.SelectedElectronicComponent is NullElectronicComponentViewModel)
            {
                this.EntityViewModel.Entity.ElectronicComponent = null;
                this.EntityViewModel.Entity.ElectronicComponentId = null;
            }
            else
            {
                this.EntityViewModel.Entity.ElectronicComponent = this.SelectedElectronicComponent.Entity;
                this.EntityViewModel.Entity.ElectronicComponentId = this.SelectedElectronicComponent.Entity.Id;
            }

            // The entity and its updated components are handed to the entity view model before
            // base validation reads its state.
            this.EntityViewModel.SetEntities(this.EntityViewModel.Entity, this.EntityViewModel.Entity.MechanicalComponent, this.EntityViewModel.Entity.ElectronicComponent);

            var result = base.Validate();

            if (result)
            {
                // On success, any warning left by an earlier failed validation is removed.
                this.ClearInfoBar();
            }
            else
            {
                // The blank error texts are dropped and the rest are joined one per line. For
                // example, if only the electronic view model reports an error, the warning is that
                // single line.
                var warning = 
                    string.Join(Environment.NewLine,
                    new[] {
                        this.EntityViewModel.EntryPointViewModel.Error,
                        this.EntityViewModel.ElectronicComponentViewModel.Error,
                        this.EntityViewModel.MechanicalComponentViewModel.Error
                    }.Where(s => !string.IsNullOrWhiteSpace(s)));

                this.SetWarning(warning);
            }

            return result;
        }

        /// <summary>
        /// Gets the <see cref="MechanicalComponent"/>s
        /// </summary>
        public ObservableCollection<MechanicalComponent> MechanicalComponents
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="ElectronicComponent"/>s
        /// </summary>
        public ObservableCollection<ElectronicComponent> ElectronicComponents
        {
            get;
            private set;
        }

        /// <summary>
        /// Command which assigns mechanical component to entry point
        /// </summary>
        public ICommand AssignMechanicalComponentCmd
        {
            get;
            private set;
        }

        /// <summary>
        /// Command which assigns electronic component to entry point.
        /// </summary>
        public ICommand AssignElectronicComponentCmd
        {
            get;
            private set;
        }

        /// <summary>
        /// Selected mechanical component
        /// </summary>
        public IMechanicalComponentViewModel SelectedMechanicalComponent
        {
            // As an auto-property it raises no change notification itself, which is why the assign
            // methods and InitializeData call RaisePropertyChanged.
            get;
            private set;
        }

        /// <summary>
        /// Selected electronic component
        /// </summary>
        public IElectronicComponentViewModel SelectedElectronicComponent
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets whether the components are modifable
        /// </summary>
        public bool IsEditEnabled
        {
            // Set only in the constructor.
            get;
            private set;
        }
    }
}
