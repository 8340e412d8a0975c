/*
 * Drives one wizard page for creating an access profile, which is entered again when the wizard
 * returns from door-group and media-time-profile steps. NavigatingTo builds a fresh entity on the
 * first visit and, on later visits, picks up ids left in the wizard context by nested create
 * flows, then starts an asynchronous reload. OnDataLoaded rebuilds the time-profile rows and
 * re-selects the door group and time profile by the remembered ids. NavigatingFrom decides whether
 * the wizard may leave: it validates on Next from the first step, and on Save it commits the
 * entity and publishes its id. The grid's expand/collapse and row-error events are routed through
 * commands to the row items.
 */
using DevExpress.Xpf.Grid;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Presentation.AccessProfiles.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Wizard;
using ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels.FocusPro;
using System;
using System.ComponentModel;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Windows.Input;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.AccessProfileWizard.ViewModels
{
    /// <summary>
    /// The same instance handles several wizard steps, so state kept in fields (initialisation
    /// flag, remembered ids, host) carries over between NavigatingTo calls.
    /// </summary>
    public class CreateAccessProfileViewModel : AccessProfileDetailViewModel, INavigationPage
    {
        #region Fields

        private readonly IAccessProfileManager accessProfileManager;
        private readonly IEntryPointsManager entryPointsManager;
        private readonly IComponentsManager componentsManager;
        private readonly IUnitOfWorkService unitOfWork;
        private readonly IJobManager jobManager;
        private readonly IMediaManager mediaManager;
        private readonly ICurrentUserManager currentUserManager;
        private readonly IDatesValidator datesValidator;
        private readonly ICommandBus commandBus;

        private readonly SafeRelayCommand launchCreateMediaTimeProfileView;
        private readonly SafeRelayCommand launchCreateDoorGroupView;

        private readonly ICommand collapseMediumTimeProfileRowCommand;
        private readonly ICommand expandMediumTimeProfileRowCommand;

        private readonly ICommand expandAccessProfileRowCommand;
        private readonly ICommand collapseAccessProfileRowCommand;

        private readonly ICommand invalidMediumTimeProfileRowExceptionCommand;

        private readonly ICommand expandDoorGroupCommand;
        private readonly ICommand colapseDoorGroupCommand;

        /// <summary>
        /// Stays false until the first NavigatingTo; after that the existing entity view model is
        /// kept and only refreshed, never recreated.
        /// </summary>
        private bool isInitialize;

        /// <summary>
        /// Null means no time profile is chosen; otherwise the id is matched against the reloaded
        /// list in OnDataLoaded, because the view-model objects are rebuilt on every reload.
        /// </summary>
        private Int32? selectedMediumTimeProfileId;
        /// <summary>
        /// Defaults to 0 until a created door group id arrives, and OnDataLoaded matches it against
        /// UnassignedDoorGroups by Id.
        /// </summary>
        private Int32 selectedDoorGroupId;

        private MediumTimeProfileViewModel selectedMediumTimeProfile;
        private DoorGroupItem selectedDoorGroupItem;

        private Boolean isMediumTimeProfileAssigned;

        /// <summary>
        /// Assigned in NavigatingTo; AccessProfileName's setter writes to it, so NavigatingTo must
        /// run before the name is set.
        /// </summary>
        private IWizardHost wizardHost;

        #endregion

        #region Properties

        private BindingList<MediumTimeProfileViewModel> availableTimeProfiles;
        public BindingList<MediumTimeProfileViewModel> AvailableMediumTimeProfiles
        {
            get { return availableTimeProfiles; }
            private set
            {
                if (availableTimeProfiles != value)
                {
                    availableTimeProfiles = value;
                    RaisePropertyChanged(() => AvailableMediumTimeProfiles);
                }
            }
        }

        public ICommand CollapseMediumTimeProfileRowCommand
        {
            get { return collapseMediumTimeProfileRowCommand; }
        }

        public ICommand ExpandMediumTimeProfileRowCommand
        {
            get { return expandMediumTimeProfileRowCommand; }
        }

        public ICommand ExpandAccessProfileRowCommand
        {
            get { return expandAccessProfileRowCommand; }
        }

        public ICommand CollapseAccessProfileRowCommand
        {
            get { return collapseAccessProfileRowCommand; }
        }

        public ICommand ExpandDoorGroupCommand
        {
            get { return expandDoorGroupCommand; }
        }

        public ICommand CollapseDoorGroupCommand
        {
            get { return colapseDoorGroupCommand; }
        }

        public ICommand InvalidMediumTimeProfileRowExceptionCommand
        {
            get { return invalidMediumTimeProfileRowExceptionCommand; }
        }

        /// <summary>
        /// Clearing the flag also drops the remembered id and the selection, and the selection
        /// setter then nulls the entity's MediumTimeProfileId. Setting it to true selects nothing
        /// by itself.
        /// </summary>
        public Boolean IsMediumTimeProfileAssigned
        {
            get { return isMediumTimeProfileAssigned; }
            set
            {
                isMediumTimeProfileAssigned = value;
                if (!value)
                {
                    selectedMediumTimeProfileId = null;
                    SelectedMediumTimeProfile = null;
                }
                RaisePropertyChanged(() => IsMediumTimeProfileAssigned);
            }
        }

        public ICommand LaunchCreateMediaTimeProfileView { get { return launchCreateMediaTimeProfileView; } }
        public ICommand LaunchCreateDoorGroupView { get { return launchCreateDoorGroupView; } }

        /// <summary>
        /// The name lives on the entity view model. Next is enabled only for a non-empty name, so
        /// null or "" disables it.
        /// </summary>
        public String AccessProfileName
        {
            get { return EntityViewModel.Name; }
            set
            {
                EntityViewModel.Name = value;

                wizardHost.NextEnabled = !string.IsNullOrEmpty(value);
                RaisePropertyChanged(() => AccessProfileName);
            }
        }

        public DoorGroupItem SelectedDoorGroupItem
        {
            get { return selectedDoorGroupItem; }
            set
            {
                selectedDoorGroupItem = value;
                RaisePropertyChanged(() => SelectedDoorGroupItem);
            }
        }

        /// <summary>
        /// A non-null value writes its id to the entity and to the remembered id and forces
        /// IsMediumTimeProfileAssigned to true. Null clears only the entity's id and leaves the
        /// flag and remembered id unchanged.
        /// </summary>
        public MediumTimeProfileViewModel SelectedMediumTimeProfile
        {
            get { return selectedMediumTimeProfile; }
            set
            {
                selectedMediumTimeProfile = value;
                if (value != null)
                {
                    EntityViewModel.Entity.MediumTimeProfileId = value.Entity.Id;
                    selectedMediumTimeProfileId = value.Entity.Id;
                    IsMediumTimeProfileAssigned = true;
                }
                else
                {
                    EntityViewModel.Entity.MediumTimeProfileId = null;
                }

                RaisePropertyChanged(() => SelectedMediumTimeProfile);
            }
        }

        #endregion

        public CreateAccessProfileViewModel(
            ILogger logger,
            IAccessProfileManager accessProfileManager,
            ICurrentUserManager currentUserManager,
            IUiServicesFacade uiServices,
            IInfoBarService infobarService,
            IEntryPointsManager entryPointsManager,
            IComponentsManager componentsManager,
            IUnitOfWorkService unitOfWork,
            IJobManager jobManager,
            IMediaManager mediaManager,
            IDatesValidator datesValidator,
            ICommandBus commandBus)
            : base(logger, accessProfileManager, currentUserManager, uiServices, infobarService)
        {
            //Fields
            this.accessProfileManager = accessProfileManager;
            this.entryPointsManager = entryPointsManager;
            this.componentsManager = componentsManager;
            this.unitOfWork = unitOfWork;
            this.jobManager = jobManager;
            this.mediaManager = mediaManager;
            this.currentUserManager = currentUserManager;
            this.datesValidator = datesValidator;
            this.commandBus = commandBus;

            //Commands
            this.launchCreateMediaTimeProfileView = new SafeRelayCommand(() => MessengerInstance.Send(new NavigateWizardCommandMessage("Create")), Logger);
            this.launchCreateDoorGroupView = new SafeRelayCommand(() => MessengerInstance.Send(new NavigateWizardCommandMessage("Create")), Logger);
            // The grid passes RowAllowEventArgs; each handler casts args.Row to the expected row
            // type and lets that item expand or collapse itself.
            this.expandDoorGroupCommand = new SafeRelayCommand<RowAllowEventArgs>(OnExpandDoorGroupRow, Logger);
            this.colapseDoorGroupCommand = new SafeRelayCommand<RowAllowEventArgs>(OnCollapseDoorGroupRow, Logger);
            this.expandAccessProfileRowCommand = new SafeRelayCommand<RowAllowEventArgs>(OnExpandAccessProfileRow, Logger);
            this.collapseAccessProfileRowCommand = new SafeRelayCommand<RowAllowEventArgs>(OnCollapseAccessProfileRow, Logger);
            this.expandMediumTimeProfileRowCommand = new SafeRelayCommand<RowAllowEventArgs>(OnExpandMediumTimeProfileRow, Logger);
            this.collapseMediumTimeProfileRowCommand = new SafeRelayCommand<RowAllowEventArgs>(OnCollapseMediumTimeProfileRow, Logger);
            // Row-validation errors from the time-profile grid arrive here; see
            // OnInvalidMediumTimeProfileRowException.
            this.invalidMediumTimeProfileRowExceptionCommand = new SafeRelayCommand<InvalidRowExceptionEventArgs>(OnInvalidMediumTimeProfileRowException, Logger);
        }

        #region INavigationPage

        /// <summary>
        /// Returns whether the wizard may leave this step. The busy indicator is switched on for
        /// the whole check and off before returning.
        /// </summary>
        public bool NavigatingFrom(WizardContext context)
        {
            Boolean isNavigationValid = false;

            MessengerInstance.Send(new UpdateBusyIndicatorState(true));

            // Next is only validated when leaving the CreateAccessProfile step; Next from any
            // other step, and every other command except Save, is allowed without checks.
            if (String.Equals(context.ExecutingCommand, "Next") && String.Equals(context.CurrentStep.ServiceName, "CreateAccessProfile"))
            {
                isNavigationValid = Validate();
            }
            else if (String.Equals(context.ExecutingCommand, "Save"))
            {
                if (Validate())
                {
                    // EndEdit commits the edited entity before its Id is published, so later steps
                    // read the id of the committed entity.
                    EntityViewModel.EndEdit();
                    // Later wizard steps read the new profile's id from the shared context store
                    // under this key.
                    context.Store["CreatedAccessProfileId"] = EntityViewModel.Id;
                    isNavigationValid = true;
                }
                else
                {
                    // The error navigation is queued on the dispatcher rather than sent at once,
                    // so it runs after this navigation attempt has returned false.
                    UiServices.DispatcherService.BeginInvoke(() =>
                    {
                        //Navigieren nach Error falls Command SAVE ausgeführt wird aber die Validierung fehladelt
                        MessengerInstance.Send(new NavigateWizardCommandMessage("Error"));
                    });

                    isNavigationValid = false;
                }
            }
            else
            {
                isNavigationValid = true;
            }

            MessengerInstance.Send(new UpdateBusyIndicatorState(false));
            return isNavigationValid;
        }

        /// <summary>
        /// Runs on every entry into this page. The first call creates a new entity with default
        /// dates; later calls update the entity from the view model and consume ids produced by
        /// nested create flows.
        /// </summary>
        public void NavigatingTo(WizardContext context, IWizardHost host)
        {
            wizardHost = host;

            if (!isInitialize)
            {
                isInitialize = true;
                EntityViewModel = CreateEmptyViewModel();
                EntityViewModel.CreateEntity();
                EntityViewModel.SetDefaultDates();
            }
            else
            {
                // Updates the entity from the view model before reloading.
                EntityViewModel.UpdateEntityFromViewModel();

                switch (context.CurrentStep.ServiceName)
                {
                    case "AssignDoorGroup":
                        // A door group created in a nested flow is handed back through the context
                        // store. The key is removed after reading so re-entering the step does not
                        // apply it again.
                        if (context.Store.Keys.Contains("CreatedDoorGroupId"))
                        {
                            selectedDoorGroupId = (Int32)context.Store["CreatedDoorGroupId"];
                            context.Store.Remove("CreatedDoorGroupId");
                        }
                        break;

                    case "AssignMediaTimeProfile":
                        // Same hand-back pattern for a newly created media time profile.
                        if (context.Store.Keys.Contains("CreatedMediaTimeProfileId"))
                        {
                            selectedMediumTimeProfileId = (Int32)context.Store["CreatedMediaTimeProfileId"];
                            context.Store.Remove("CreatedMediaTimeProfileId");
                        }
                        // Save becomes available only once the media-time-profile step has been
                        // reached.
                        wizardHost.SaveEnabled = true;
                        break;
                }
            }

            // The reload is asynchronous; selections are re-applied in OnDataLoaded, not here.
            // Next is re-evaluated from the current name because the host may have changed it on
            // another step.
            ReloadAssignedEntities();
            wizardHost.NextEnabled = !string.IsNullOrEmpty(AccessProfileName);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds the detail view model that wraps the access profile entity, sharing this page's
        /// services.
        /// </summary>
        private AccessProfileViewModelForDetail CreateEmptyViewModel()
        {
            return new AccessProfileViewModelForDetail(
                accessProfileManager,
                entryPointsManager,
                componentsManager,
                unitOfWork,
                UiServices,
                currentUserManager,
                datesValidator,
                commandBus,
                Logger);
        }

        /// <summary>
        /// Each time-profile row gets its own view model so it can expand details independently.
        /// </summary>
        private MediumTimeProfileViewModel CreateEmptyTimeProfileViewModel()
        {
            return new MediumTimeProfileViewModel(
                mediaManager,
                    unitOfWork,
                    UiServices,
                    accessProfileManager,
                    jobManager,
                    currentUserManager);
        }

        private void ReloadAssignedEntities()
        {
            // Completion and failure are reported through OnDataLoaded and OnDataLoadFailed.
            EntityViewModel.LoadDataAsync(OnDataLoaded, OnDataLoadFailed);
        }

        /// <summary>
        /// Wraps every available time-profile entity in a new row view model and swaps in a whole
        /// new list, so the grid sees a single property change.
        /// </summary>
        private void SetupMediumTimeProfiles()
        {
            var viewModels = new System.Collections.Generic.List<MediumTimeProfileViewModel>();

            foreach (var mtp in EntityViewModel.AvailableMediumTimeProfiles)
            {
                var vm = this.CreateEmptyTimeProfileViewModel();
                vm.SetEntity(mtp);
                viewModels.Add(vm);
            }

            this.AvailableMediumTimeProfiles = new BindingList<MediumTimeProfileViewModel>(viewModels);
        }

        /// <summary>
        /// SetupMediumTimeProfiles must run first, since the selection is looked up in the rebuilt
        /// list. Example: with remembered id 7 and a row with Id 7 present, that row is selected
        /// and the flag becomes true; with no match the selection is null and the flag is set
        /// false, which also clears the remembered id.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            SetupMediumTimeProfiles();

            // With no matching Id, including the default 0 when no door group was created, the
            // selection becomes null.
            SelectedDoorGroupItem = EntityViewModel.UnassignedDoorGroups.FirstOrDefault(dg => dg.Id == selectedDoorGroupId);
            SelectedMediumTimeProfile = AvailableMediumTimeProfiles.FirstOrDefault(mtp => mtp.Id == selectedMediumTimeProfileId);

            if (this.SelectedMediumTimeProfile == null)
            {
                IsMediumTimeProfileAssigned = false;
            }

            // Both the success and failure paths turn the busy indicator off, matching the one
            // turned on during navigation.
            MessengerInstance.Send(new UpdateBusyIndicatorState(false));
        }

        protected override void OnDataLoadFailed(Exception exception)
        {
            base.OnDataLoadFailed(exception);
            MessengerInstance.Send(new UpdateBusyIndicatorState(false));
        }

        /// <summary>
        /// IsBusy is raised before the expansion starts and cleared only by the callback the row
        /// item invokes once its details are ready.
        /// </summary>
        private void OnExpandDoorGroupRow(RowAllowEventArgs args)
        {
            var node = args.Row as DoorGroupItemWithDetails;

            IsBusy = true;
            node.ExpandDetails(args,() => { IsBusy = false; });
        }

        /// <summary>
        /// Collapsing passes the args straight to the row item and does not touch IsBusy.
        /// </summary>
        private void OnCollapseDoorGroupRow(RowAllowEventArgs args)
        {
            var node = args.Row as DoorGroupItemWithDetails;

            node.CollapseDetails(args);
        }

        /// <summary>
        /// Same busy-flag pattern as the door-group rows, for lazily loaded access-profile rows.
        /// </summary>
        private void OnExpandAccessProfileRow(RowAllowEventArgs args)
        {
            var node = args.Row as AccessProfileItemWithLazyLoad;

            IsBusy = true;
            node.ExpandDetails(args, () => { IsBusy = false; });
        }

        private void OnCollapseAccessProfileRow(RowAllowEventArgs args)
        {
            var node = args.Row as AccessProfileItemWithLazyLoad;

            node.CollapseDetails(args);
        }

        /// <summary>
        /// Same busy-flag pattern for time-profile rows, which are the view models built in
        /// SetupMediumTimeProfiles.
        /// </summary>
        private void OnExpandMediumTimeProfileRow(RowAllowEventArgs args)
        {
            var node = args.Row as MediumTimeProfileViewModel;

            IsBusy = true;
            node.ExpandDetails(args, () => { IsBusy = false; });
        }

        private void OnCollapseMediumTimeProfileRow(RowAllowEventArgs args)
        {
            var node = args.Row as MediumTimeProfileViewModel;

            node.CollapseDetails(args);
        }

        /// <summary>
        /// Only concurrency conflicts are handled: the grid is told to take no action and to treat
        /// the error as handled, and an error info bar offering retry/refresh for the selected time
        /// profile is shown instead. Any other exception is left to the grid's own handling.
        /// </summary>
        private void OnInvalidMediumTimeProfileRowException(InvalidRowExceptionEventArgs args)
        {
            if (args?.Exception is DbUpdateConcurrencyException)
            {
                args.ExceptionMode = ExceptionMode.NoAction;
                args.Handled = true;
                MessengerInstance.Send(OpenInfoBarMessage.CreateError(
                    "InfoBarMessageWithButton",
                    new RetryRefreshViewModel(null, this.SelectedMediumTimeProfile.Id, Logger)
                    {
                        Caption = CommonStrings.ErrorConcurencySaveEntityCaption,
                        Message = CommonStrings.ErrorConcurencySaveEntity,
                        ActionText = CommonStrings.ErrorConcurencySaveEntityButtonText
                    }));
            }
        }

        #endregion
    }
}
