/*
 * Lets the user manage, for one electronic component in the Focus philosophy, which electronic
 * media its component-owned access profile allows (the whitelist) and which media the component
 * denies (the blacklist). LoadDataAsync loads the component's lookup data and all electronic media
 * in the background, then its continuation builds four lists: whitelisted, available to whitelist,
 * denied and available to deny. The four commands move the selected rows between each pair of
 * lists, change the entity's collections to match and record a job reference modification for each
 * medium by Id. Every move clears its selection and resets that grid's focused row handle to -1.
 */
namespace ObroRio.EasyAccess.Presentation.Components.ViewModels.Focus
{
    using Common.Utils;
    using Common.Commands;

    using ObroRio.EasyAccess.Common.Core.Firmware;
    using ObroRio.EasyAccess.Common.Services;
    using Data.Model.Media;
    using Data.Model.TimeProfiles;
    using Presentation.Common.ViewModels;
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Data.Model.Components;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Input;
    using ObroRio.EasyAccess.Data.Model.AccessProfiles;
    using ObroRio.EasyAccess.Data.WriteStore;

    using Utility.Logging;

    /// <summary>
    /// Focus-specific detail view model that adds whitelist and blacklist media editing on top of
    /// the shared electronic component detail base.
    /// </summary>
    [PhilosophySpecific(Philosophy.Focus)]
    public class ElectronicComponentViewModelForDetail : ElectronicComponentViewModelForDetailBase
    {
        #region Fields

        /// <summary>
        /// Each command is enabled only while its source selection holds at least one row and the
        /// base reports HasEditPermission.
        /// </summary>
        private readonly SafeRelayCommand assignMediaToWhiteListCommand;
        private readonly SafeRelayCommand unassignMediaFromWhiteListCommand;
        private readonly SafeRelayCommand assignMediaToBlackListCommand;
        private readonly SafeRelayCommand unassignMediaFromBlackListCommand;

        /// <summary>
        /// Whitelist pair and their selections; the two main lists stay null until the
        /// LoadDataAsync continuation assigns them, while the selection lists are created in the
        /// constructor.
        /// </summary>
        private BindingList<MediumItemViewModel> whitelistedMedia;
        private BindingList<MediumItemViewModel> selectedWhitelistedMedia;
        private BindingList<MediumItemViewModel> availableMediaForWhiteList;
        private BindingList<MediumItemViewModel> selectedAvailableMedia;

        /// <summary>
        /// Blacklist pair and their selections, with the same lifetime as the whitelist lists
        /// above.
        /// </summary>
        private BindingList<MediumItemViewModel> deniedMedia;
        private BindingList<MediumItemViewModel> selectedDeniedMedia;
        private BindingList<MediumItemViewModel> availableMediaForDeny;
        private BindingList<MediumItemViewModel> selectedAvailableMediaForDeny;

        /// <summary>
        /// Focused row handles for the four grids; each execute method sets its source handle to -1
        /// after a move.
        /// </summary>
        private int selectedAvailableMediaFocusedRowHandle;
        private int selectedWhitelistedMediaFocusedRowHandle;
        private int selectedDeniedMediaFocusedRowHandle;
        private int selectedAvailableMediaForDenyFocusedRowHandle;

        #endregion
        #region Properties

        public BindingList<MediumItemViewModel> WhitelistedMedia
        {
           get => this.whitelistedMedia;
           // Set is handed a lambda naming this property, so the reload in LoadDataAsync can
           // replace the whole list and have the change announced under the right name.
           set => this.Set(() => this.WhitelistedMedia, ref this.whitelistedMedia, value);
        }

        public BindingList<MediumItemViewModel> SelectedWhitelistedMedia
        {
           get => this.selectedWhitelistedMedia;
           set => this.Set(() => this.SelectedWhitelistedMedia, ref this.selectedWhitelistedMedia, value);
        }

        public BindingList<MediumItemViewModel> AvailableMediaForWhiteList
        {
           get => this.availableMediaForWhiteList;
           set => this.Set(() => this.AvailableMediaForWhiteList, ref this.availableMediaForWhiteList, value);
        }

        /// <summary>
        /// Rows the user picked in AvailableMediaForWhiteList; AssignMediaToWhiteListCommand takes
        /// a copy of this list and clears it afterwards.
        /// </summary>
        public BindingList<MediumItemViewModel> SelectedAvailableMedia
        {
           get => this.selectedAvailableMedia;
           set => this.Set(() => this.SelectedAvailableMedia, ref this.selectedAvailableMedia, value);
        }

        public BindingList<MediumItemViewModel> DeniedMedia
        {
           get => this.deniedMedia;
           set => this.Set(() => this.DeniedMedia, ref this.deniedMedia, value);
        }

        public BindingList<MediumItemViewModel> SelectedDeniedMedia
        {
            get => this.selectedDeniedMedia;
            set => this.Set(() => this.SelectedDeniedMedia, ref this.selectedDeniedMedia, value);
        }

        public BindingList<MediumItemViewModel> AvailableMediaForDeny
        {
           get => this.availableMediaForDeny;
           set => this.Set(() => this.AvailableMediaForDeny, ref this.availableMediaForDeny, value);
        }

        /// <summary>
        /// Rows the user picked in AvailableMediaForDeny; AssignMediaToBlackListCommand takes a
        /// copy of this list and clears it afterwards.
        /// </summary>
        public BindingList<MediumItemViewModel> SelectedAvailableMediaForDeny
        {
           get => this.selectedAvailableMediaForDeny;
           set => this.Set(() => this.SelectedAvailableMediaForDeny, ref this.selectedAvailableMediaForDeny, value);
        }

        /// <summary>
        /// Exposed as ICommand, backed by the SafeRelayCommand built in the constructor.
        /// </summary>
        public ICommand AssignMediaToWhiteListCommand
        {
           get => this.assignMediaToWhiteListCommand;
        }

        public ICommand UnassignMediaFromWhiteListCommand
        {
           get => this.unassignMediaFromWhiteListCommand;
        }

        public ICommand AssignMediaToBlackListCommand
        {
           get => this.assignMediaToBlackListCommand;
        }

        public ICommand UnassignMediaFromBlackListCommand
        {
           get => this.unassignMediaFromBlackListCommand;
        }

        public int SelectedAvailableMediaFocusedRowHandle
        {
           get
            {
                return this.selectedAvailableMediaFocusedRowHandle;
            }

            set
            {
                // The setter always raises PropertyChanged, even when the value has not changed,
                // so setting -1 again after a second move still notifies the view.
                this.selectedAvailableMediaFocusedRowHandle = value;
                this.RaisePropertyChanged(() => this.SelectedAvailableMediaFocusedRowHandle);
            }
        }

        public int SelectedWhitelistedMediaFocusedRowHandle
        {
           get
            {
                return this.selectedWhitelistedMediaFocusedRowHandle;
            }

            set
            {
                this.selectedWhitelistedMediaFocusedRowHandle = value;
                this.RaisePropertyChanged(() => this.SelectedWhitelistedMediaFocusedRowHandle);
            }
        }

        public int SelectedDeniedMediaFocusedRowHandle
        {
           get
            {
                return this.selectedDeniedMediaFocusedRowHandle;
            }

            set
            {
                this.selectedDeniedMediaFocusedRowHandle = value;
                this.RaisePropertyChanged(() => this.SelectedDeniedMediaFocusedRowHandle);
            }
        }

        public int SelectedAvailableMediaForDenyFocusedRowHandle
        {
           get
            {
                return this.selectedAvailableMediaForDenyFocusedRowHandle;
            }

            set
            {
                this.selectedAvailableMediaForDenyFocusedRowHandle = value;
                this.RaisePropertyChanged(() => this.SelectedAvailableMediaForDenyFocusedRowHandle);
            }
        }

        #endregion

        #region Constructors

        public ElectronicComponentViewModelForDetail(
            IComponentsManager componentsManager,
            IEntryPointsManager entryPointsManager,
            IJobManager jobManager,
            IMediaManager mediaManager,
            ICurrentUserManager currentUserManager,
            IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServices,
            IDatesValidator datesValidator,
            IComponentsFirmware componentsFirmware,
            ILogger logger,
            ICommandBus commandBus,
            ViewModelParameters viewModelParameters = null)
            : base(
                componentsManager,
                entryPointsManager,
                jobManager,
                mediaManager,
                currentUserManager,
                unitOfWork,
                uiServices,
                datesValidator,
                componentsFirmware,
                logger,
                commandBus,
                viewModelParameters)
        {
            // The selection lists exist before any data is loaded, which keeps the Count checks in
            // the command predicates below from meeting a null list.
            this.selectedAvailableMedia = new BindingList<MediumItemViewModel>();
            this.selectedWhitelistedMedia = new BindingList<MediumItemViewModel>();
            this.selectedDeniedMedia = new BindingList<MediumItemViewModel>();
            this.selectedAvailableMediaForDeny = new BindingList<MediumItemViewModel>();

            // Example: with two rows selected in AvailableMediaForWhiteList and HasEditPermission
            // true, the predicate returns true; with no selection, or no permission, it returns
            // false.
            this.assignMediaToWhiteListCommand = new SafeRelayCommand(
                                                     this.AssignMediaToWhiteListCommandExecute,
                                                     () => this.SelectedAvailableMedia.Count > 0 && this.HasEditPermission);
            this.unassignMediaFromWhiteListCommand = new SafeRelayCommand(
                                                         this.UnassignMediaFromWhiteListCommandExecute,
                                                         () => this.SelectedWhitelistedMedia.Count > 0 && this.HasEditPermission);

            this.assignMediaToBlackListCommand = new SafeRelayCommand(
                                                     this.AssignMediaToBlackListCommandExecute,
                                                     () => this.SelectedAvailableMediaForDeny.Count > 0 && this.HasEditPermission);
            this.unassignMediaFromBlackListCommand = new SafeRelayCommand(
                                                         this.UnassignMediaFromBlackListCommandExecute,
                                                         () => this.SelectedDeniedMedia.Count > 0 && this.HasEditPermission);
        }

        #endregion

        #region Private methods

        private void AssignMediaToWhiteListCommandExecute()
        {
            // Copying the selection first means the loop runs over a fixed list, independent of
            // SelectedAvailableMedia, which is cleared once the loop ends.
            IList<MediumItemViewModel> mediaForAssignment = this.SelectedAvailableMedia.ToList();

            // Single throws if the entity has no profile owned by the component, or more than one,
            // so exactly one such profile is a precondition here.
            AccessProfile componentAp = this.Entity.AllowedAccessProfiles.Single(ap => ap.OwnerTypeId == AccessProfileOwnerType.Component);

            // Both lists touched by the loop are handed to a BindingListEventsPostponer whose
            // lifetime is the loop; it is disposed only after the last row has moved.
            using (
                new BindingListEventsPostponer<MediumItemViewModel>(
                    new List<BindingList<MediumItemViewModel>>
                        {
                            this.whitelistedMedia,
                            this.availableMediaForWhiteList
                        }))
            {
                foreach (MediumItemViewModel mediumViewModel in mediaForAssignment)
                {
                    // The as cast relies on AvailableMediaForWhiteList holding only
                    // StandardUseElectronicMedium entries, which the filter in LoadDataAsync
                    // ensures.
                    componentAp.AssignedMedia.Add(mediumViewModel.Medium as StandardUseElectronicMedium);
                    // The change to AssignedMedia is recorded against the profile by medium Id.
                    // Example: moving three media adds three media to AssignedMedia, records three
                    // modifications and moves three rows.
                    JobTriggeringHandler.AddJobReferenceModification<AccessProfile, ICollection<StandardUseElectronicMedium>>(componentAp, ap => ap.AssignedMedia, mediumViewModel.Id);

                    this.AvailableMediaForWhiteList.Remove(mediumViewModel);
                    this.WhitelistedMedia.Add(mediumViewModel);
                }
            }

            this.SelectedAvailableMedia.Clear();
            // Resetting the focused handle after clearing the selection leaves no row focused in
            // the available grid.
            this.SelectedAvailableMediaFocusedRowHandle = -1;
        }

        private void UnassignMediaFromWhiteListCommandExecute()
        {
            // Despite its name, this copy holds the whitelisted rows being removed; it is taken
            // before SelectedWhitelistedMedia is cleared.
            IList<MediumItemViewModel> mediaForAssignment = this.SelectedWhitelistedMedia.ToList();
            AccessProfile componentAp = this.Entity.AllowedAccessProfiles.Single(ap => ap.OwnerTypeId == AccessProfileOwnerType.Component);

            using (
                new BindingListEventsPostponer<MediumItemViewModel>(
                    new List<BindingList<MediumItemViewModel>>
                        {
                            this.whitelistedMedia,
                            this.availableMediaForWhiteList
                        }))
            {
                foreach (MediumItemViewModel medium in mediaForAssignment)
                {
                    // This reverses AssignMediaToWhiteListCommandExecute step for step: the medium
                    // leaves the profile, a removal is recorded by Id, and the row returns to the
                    // available list.
                    componentAp.AssignedMedia.Remove(medium.Medium as StandardUseElectronicMedium);
                    JobTriggeringHandler.RemoveJobReferenceModification<AccessProfile, ICollection<StandardUseElectronicMedium>>(componentAp, ap => ap.AssignedMedia, medium.Id);
                    this.whitelistedMedia.Remove(medium);
                    this.availableMediaForWhiteList.Add(medium);
                }
            }

            this.SelectedWhitelistedMedia.Clear();
            this.SelectedWhitelistedMediaFocusedRowHandle = -1;
        }

        private void AssignMediaToBlackListCommandExecute()
        {
            // The blacklist works on the component entity itself rather than on an access profile,
            // so no profile lookup is needed.
            IList<MediumItemViewModel> mediaForAssignment = this.SelectedAvailableMediaForDeny.ToList();

            using (
                new BindingListEventsPostponer<MediumItemViewModel>(
                    new List<BindingList<MediumItemViewModel>>
                        {
                            this.deniedMedia,
                            this.availableMediaForDeny
                        }))
            {
                foreach (MediumItemViewModel medium in mediaForAssignment)
                {
                    // The direct cast to ElectronicMediumBase throws InvalidCastException for any
                    // medium that is not one.
                    this.Entity.DeniedMedia.Add((ElectronicMediumBase)medium.Medium);
                    JobTriggeringHandler.AddJobReferenceModification<ElectronicComponent, ICollection<ElectronicMediumBase>>(
                        this.Entity,
                        ec => ec.DeniedMedia,
                        medium.Id);
                    // Here the row is added to DeniedMedia before it is removed from
                    // AvailableMediaForDeny, the reverse order of the whitelist assign; both
                    // happen inside the postponer.
                    this.DeniedMedia.Add(medium);
                    this.AvailableMediaForDeny.Remove(medium);
                }
            }

            this.SelectedAvailableMediaForDeny.Clear();
            this.SelectedAvailableMediaForDenyFocusedRowHandle = -1;
        }

        private void UnassignMediaFromBlackListCommandExecute()
        {
            IList<MediumItemViewModel> mediaForAssignment = this.SelectedDeniedMedia.ToList();

            using (
                new BindingListEventsPostponer<MediumItemViewModel>(
                    new List<BindingList<MediumItemViewModel>>
                        {
                            this.deniedMedia,
                            this.availableMediaForDeny
                        }))
            {
                foreach (MediumItemViewModel medium in mediaForAssignment)
                {
                    // The removal is recorded before the medium leaves Entity.DeniedMedia, the
                    // opposite order to the whitelist unassign.
                    JobTriggeringHandler.RemoveJobReferenceModification<ElectronicComponent, ICollection<ElectronicMediumBase>>(
                        this.Entity,
                        ec => ec.DeniedMedia,
                        medium.Id);
                    this.Entity.DeniedMedia.Remove((ElectronicMediumBase)medium.Medium);
                    this.deniedMedia.Remove(medium);
                    this.availableMediaForDeny.Add(medium);
                }
            }

            this.SelectedDeniedMedia.Clear();
            this.SelectedDeniedMediaFocusedRowHandle = -1;
        }

        /// <summary>
        /// IsBusy stays true from here until the success continuation finishes or the error handler
        /// runs; both paths clear it.
        /// </summary>
        public override void LoadDataAsync()
        {
            this.IsBusy = true;

            // LoadData is run through the dispatcher service, and the lambda that follows receives
            // its ComponentData. The last lambda only clears IsBusy, so after a failure the lists
            // keep whatever they held before.
            this.UiServices.DispatcherService.RunAsyncAndContinue(
                LoadData,
                data =>
                    {
                        this.Calendars = data.Calendars;
                        this.ComponentTimeProfiles = data.TimeProfiles;
                        this.FreepassModes = data.FreepassModes;
                        this.ComponentStatuses = data.ComponentStatuses;
                        this.BatteryOffStatuses = data.BatteryOffStatusItems;

                        this.EntryPoints = data.EntryPoints;

                        // The assigned entry point is the first one whose
                        // EntryPoint.ElectronicComponentId equals this component's Id; when none
                        // matches, AssignedEntryPointId becomes null.
                        var vm = data.EntryPoints.FirstOrDefault(e => e.EntryPoint.ElectronicComponentId == this.Id);
                        this.AssignedEntryPointId = vm?.Id;

                        // The same Single rule as in the command methods applies, so loading fails
                        // unless exactly one component-owned profile exists.
                        AccessProfile ap = this.Entity.AllowedAccessProfiles.Single(profile => profile.OwnerTypeId == AccessProfileOwnerType.Component);
                        // A new MediumItemViewModel is created for each assigned medium, so the
                        // whitelist rows are separate instances from those in data.AvailableMedia.
                        this.WhitelistedMedia = new BindingList<MediumItemViewModel>(
                            ap.AssignedMedia.Select(m => new MediumItemViewModel((Medium)m, this.MediaManager)).ToList());

                        // Each list is assigned through its property, so the bound grids are
                        // notified. A medium can be whitelisted only
                        // if it is a StandardUseElectronicMedium, has a MediumManagementStatusId
                        // other than 4, 5 or 6, and is not already assigned to the profile
                        // (matched by Id).
                        this.AvailableMediaForWhiteList = new BindingList<MediumItemViewModel>(
                            data.AvailableMedia.Where(
                                m => m.Medium is StandardUseElectronicMedium && m.Medium.MediumManagementStatusId != MediaManagementStatus.Destroyed
                                     && m.Medium.MediumManagementStatusId != MediaManagementStatus.Defect
                                     && m.Medium.MediumManagementStatusId != MediaManagementStatus.Lost
                                     && ap.AssignedMedia.All(am => ((Medium)am).Id != m.Id)).ToList());

                        // The denied list is built from the entity's DeniedMedia. Like
                        // AvailableMediaForWhiteList, it is assigned through its property.
                        this.DeniedMedia = new BindingList<MediumItemViewModel>(
                            this.Entity.DeniedMedia.Select(m => new MediumItemViewModel((Medium)m, this.MediaManager)).ToList());

                        // This filter only drops media that are already denied, matched by Id; it
                        // does not apply the medium type or status checks used for the whitelist.
                        // Because both available lists are filtered from data.AvailableMedia, one
                        // MediumItemViewModel instance can appear in both.
                        this.AvailableMediaForDeny = new BindingList<MediumItemViewModel>(
                            data.AvailableMedia.Where(m => this.Entity.DeniedMedia.All(dm => ((Medium)dm).Id != m.Id)).ToList());

                        // Clearing IsBusy comes last, after all lists are in place.
                        this.IsBusy = false;
                    },
                exception => { this.IsBusy = false; });
        }

        /// <summary>
        /// Runs through the dispatcher service from LoadDataAsync and only reads data, calling the
        /// base loaders and the media manager. The view model's properties are assigned later, in
        /// the continuation.
        /// </summary>
        private ComponentData LoadData()
        {
            // All electronic media are fetched once, and the result feeds both available lists in
            // the continuation.
            var availableMedium = this.MediaManager.GetAllElectronicMediaWithDetailsForComponentDetail();

            return new ComponentData
                       {
                           EntryPoints = this.LoadEntryPoints(),
                           Calendars = this.LoadCalendars(),
                           TimeProfiles = this.LoadComponentTimeProfiles(),
                           FreepassModes = this.LoadFreepassModes(),
                           ComponentStatuses = this.LoadComponentStatuses(),
                           BatteryOffStatusItems = this.LoadBatteryStatuses(),
                           AvailableMedia =
                               availableMedium.Select(m => new MediumItemViewModel((Medium)m, this.MediaManager)).ToList()
                       };
        }

        #endregion

        /// <summary>
        /// Carries everything LoadData gathers over to the LoadDataAsync continuation in a single
        /// object.
        /// </summary>
        private class ComponentData
        {
            public ObservableCollection<EntryPointWithMechanicalComponentViewModelItem> EntryPoints { get; set; }

            public ObservableCollection<CalendarItemViewModel> Calendars { get; set; }

            public ObservableCollection<ComponentTimeProfile> TimeProfiles { get; set; }

            public ObservableCollection<FreepassModeItem> FreepassModes { get; set; }

            public ObservableCollection<BatteryOffStatusItem> BatteryOffStatusItems { get; set; }

            public ObservableCollection<string> ComponentStatuses { get; set; }

            /// <summary>
            /// Typed as IEnumerable, but LoadData always stores a materialized list here.
            /// </summary>
            public IEnumerable<MediumItemViewModel> AvailableMedia { get; set; }
        }
    }
}
