/*
 * A view model for the standard and focus philosophies that lets the user move electronic media
 * between an assigned list and an unassigned list for one medium time profile, and then save those
 * moves. InitializeData starts a background load through the dispatcher; LoadDataAsync splits the
 * media into the two lists, and OnDataLoaded or OnDataLoadFailed finishes the load and clears
 * IsBusy. The assign and unassign commands move the selected rows between the lists. Each move
 * also toggles the medium's access profile in modifiedProfiles and records job reference changes
 * in the shared jobTriggeringHandler. OnEndEdit then flips the stored time profile id on every
 * profile still in modifiedProfiles and sends one request with the collected job modifications
 * through the command bus.
 */
namespace ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels.StandardAndFocus
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Input;

    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Time.TimeProfiles;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Data.Model;
    using ObroRio.EasyAccess.Data.Model.AccessProfiles;
    using ObroRio.EasyAccess.Data.Model.Media;
    using ObroRio.EasyAccess.Data.Model.TimeProfiles;
    using ObroRio.EasyAccess.Data.WriteStore;
    using ObroRio.EasyAccess.Data.WriteStore.TimeProfiles;
    using ObroRio.EasyAccess.Presentation.Common.Commands;
    using ObroRio.EasyAccess.Presentation.Common.Helpers;
    using ObroRio.EasyAccess.Presentation.Common.Utils;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    using Utility.Logging;

    using ModelPermission = global::ObroRio.EasyAccess.Common.Services.Security.Data.TimeProfileActions;

    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public class MediumTimeProfileAssignMediumViewModel : EditableEntityViewModel<MediumTimeProfile>, IInfoBarProvider, IAssignmentViewModel, IResetEntity
    {
        /// <summary>
        /// Owner type id that picks the access profile carrying a medium's time profile assignment.
        /// Every lookup here uses Single with it, so each medium must have exactly one such
        /// profile, or the lookup throws.
        /// </summary>
        private const int TimeProfileAccessProfileTypeId = 1;

        private readonly IMediaManager mediaManager;
        private readonly ICurrentUserManager currentUserManager;
        private readonly IJobManager jobManager;
        private readonly ILogger logger;
        private readonly ICommandBus commandBus;
        /// <summary>
        /// Collects job reference changes across every assign and unassign in this edit session;
        /// its JobModifications go out with the save request in OnEndEdit.
        /// </summary>
        private readonly JobTriggeringHandler jobTriggeringHandler = new JobTriggeringHandler();

        private BindingList<MediumItemViewModel> assignedMedia;
        private BindingList<MediumItemViewModel> selectedAssignedMedia;

        private BindingList<MediumItemViewModel> unassignedMedia;
        private BindingList<MediumItemViewModel> selectedUnassignedMedia;

        private int selectedUnassignedMediaFocusedRowHandle;
        private int selectedAssignedMediaFocusedRowHandle;

        /// <summary>
        /// Access profiles whose assignment differs from the loaded state. Moving a medium adds its
        /// profile, and moving it back removes it again, so OnEndEdit only flips profiles that
        /// really changed.
        /// </summary>
        private List<AccessProfile> modifiedProfiles = new List<AccessProfile>();

        public MediumTimeProfileAssignMediumViewModel(
            IMediaManager manager,
            IJobManager jobManager,
            ICurrentUserManager currentUserManager,
            IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServicesFacade,
            IInfoBarService infoBarService,
            ILogger logger,
            ICommandBus commandBus,
            ViewModelParameters viewModelParameters = null)
        : base(manager.MediumTimeProfileManipulator, unitOfWork, uiServicesFacade, viewModelParameters)
            {
                if (manager == null)
                {
                    throw new ArgumentNullException("manager");
                }

                InfoBar = infoBarService;
                mediaManager = manager;
                this.currentUserManager = currentUserManager;
                this.jobManager = jobManager;
                this.logger = logger;
                this.commandBus = commandBus;

                assignedMedia = new BindingList<MediumItemViewModel>();
                selectedAssignedMedia = new BindingList<MediumItemViewModel>();

                unassignedMedia = new BindingList<MediumItemViewModel>();
                selectedUnassignedMedia = new BindingList<MediumItemViewModel>();

                // Both commands need a non-empty selection in their source list and pass
                // CanExecute, so they are disabled while loading or when the user lacks the assign
                // permission.
                AssignMediumCommand = new SafeRelayCommand(AssignMedium, () => SelectedUnassignedMedia.Count > 0
                                                                        && CanExecute());

                UnassignMediumCommand = new SafeRelayCommand(UnassignMedium, () => SelectedAssignedMedia.Count > 0
                                                                              && CanExecute());
        }

        /// <summary>
        /// Gets the name, readonly.
        /// Used by base view model.
        /// </summary>
        public string Name
        {
            get { return this.Entity.Name; }
        }

        public IInfoBarService InfoBar { get; private set; }

        public BindingList<MediumItemViewModel> AssignedMedia
        {
            get
            {
                return assignedMedia;
            }

            set
            {
                Set(() => AssignedMedia, ref assignedMedia, value);
            }
        }

        public BindingList<MediumItemViewModel> SelectedAssignedMedia
        {
            get
            {
                return selectedAssignedMedia;
            }

            set
            {
                Set(() => SelectedAssignedMedia, ref selectedAssignedMedia, value);
            }
        }

        public BindingList<MediumItemViewModel> UnassignedMedia
        {
            get
            {
                return unassignedMedia;
            }

            set
            {
                Set(() => UnassignedMedia, ref unassignedMedia, value);
            }
        }

        public BindingList<MediumItemViewModel> SelectedUnassignedMedia
        {
            get
            {
                return selectedUnassignedMedia;
            }

            set
            {
                Set(() => SelectedUnassignedMedia, ref selectedUnassignedMedia, value);
            }
        }

        /// <summary>
        /// This is only used to set Focus = false on Grid handle of selected item
        /// becasue Grid Multi-Select is not very Pro-Active ;)
        /// </summary>
        public int SelectedUnassignedMediaFocusedRowHandle
        {
            get { return selectedUnassignedMediaFocusedRowHandle; }
            set
            {
                this.selectedUnassignedMediaFocusedRowHandle = value;
                this.RaisePropertyChanged(() => SelectedUnassignedMediaFocusedRowHandle);
            }
        }

        /// <summary>
        /// This is only used to set Focus = false on Grid handle of selected item
        /// becasue Grid Multi-Select is not very Pro-Active ;)
        /// </summary>
        public int SelectedAssignedMediaFocusedRowHandle
        {
            get { return selectedAssignedMediaFocusedRowHandle; }
            set
            {
                this.selectedAssignedMediaFocusedRowHandle = value;
                this.RaisePropertyChanged(() => SelectedAssignedMediaFocusedRowHandle);
            }
        }

        public ICommand AssignMediumCommand { get; private set; }

        public ICommand UnassignMediumCommand { get; private set; }

        /// <summary>
        /// Moves the selected unassigned media into the assigned list and records the matching job
        /// changes for their access profiles.
        /// </summary>
        private void AssignMedium()
        {
            var collections = new List<BindingList<MediumItemViewModel>>();
            collections.Add(assignedMedia);
            collections.Add(unassignedMedia);

            // Both lists are handed to the postponer for the whole block, covering every move in
            // this batch.
            using (new BindingListEventsPostponer<MediumItemViewModel>(collections))
            {
                // A snapshot of the selection is taken, so the same items drive the moves, the
                // profile toggling and the job ids below.
                var selectedMedia = this.SelectedUnassignedMedia.ToList();

                foreach (var medium in selectedMedia)
                {
                    unassignedMedia.Remove(medium);
                    assignedMedia.Add(medium);

                    // keep track of all changed profiles, and remove it if the changes has been resetted by either;
                    // reassigning it to another medium/time profile, or by reassigning the medium/time profile on the profile again.
                    var profileForCurrentMedium = ((StandardUseElectronicMedium)medium.ElectronicMedium).AccessProfiles.Single(ap => ap.OwnerTypeId == TimeProfileAccessProfileTypeId);
                    // Toggle rather than add. For example, a medium loaded as unassigned that is
                    // assigned and then unassigned again is added and then removed, so nothing is
                    // saved for it.
                    if (!this.modifiedProfiles.Contains(profileForCurrentMedium))
                    {
                        this.modifiedProfiles.Add(profileForCurrentMedium);
                    }
                    else
                    {
                        this.modifiedProfiles.Remove(profileForCurrentMedium);
                    }
                }

                // Adding job modifications for assigning
                var electronicMedium = (StandardUseElectronicMedium)selectedMedia.First().ElectronicMedium;

                // Collects the id of each selected medium's time profile access profile, using the
                // same owner type filter as the loop.
                var ids = selectedMedia.Select(me => ((StandardUseElectronicMedium)me.ElectronicMedium).AccessProfiles.Single(ap => ap.OwnerTypeId == TimeProfileAccessProfileTypeId).Id)
                        .ToList();

                // Uses the runtime type of the first medium's first access profile as the entity
                // type for every id. The reference recorded is the MediumTimeProfileId pointing to
                // this entity.
                jobTriggeringHandler.AddJobReferenceModifications<AccessProfile, int?>(electronicMedium.AccessProfiles.First().GetType(), ids, ap => ap.MediumTimeProfileId, this.Entity);
            }

            // The selection is cleared after the block, and the focused handle is set to -1, as
            // the property's comment describes.
            SelectedUnassignedMedia.Clear();
            SelectedUnassignedMediaFocusedRowHandle = -1;
        }

        /// <summary>
        /// Mirror of AssignMedium: moves the selected assigned media back to the unassigned list,
        /// toggles their profiles the same way, and removes the job reference changes for them.
        /// </summary>
        private void UnassignMedium()
        {
            var collections = new List<BindingList<MediumItemViewModel>>();
            collections.Add(assignedMedia);
            collections.Add(unassignedMedia);

            using (new BindingListEventsPostponer<MediumItemViewModel>(collections))
            {
                var selectedMedia = this.SelectedAssignedMedia.ToList();

                foreach (var medium in selectedMedia)
                {
                    assignedMedia.Remove(medium);
                    unassignedMedia.Add(medium);

                    // keep track of all changed profiles, and remove it if the changes has been resetted by either;
                    // reassigning it to another medium/time profile, or by reassigning the medium/time profile on the profile again.
                    var profileForCurrentMedium = ((StandardUseElectronicMedium)medium.ElectronicMedium).AccessProfiles.Single(ap => ap.OwnerTypeId == TimeProfileAccessProfileTypeId);
                    if (!this.modifiedProfiles.Contains(profileForCurrentMedium))
                    {
                        this.modifiedProfiles.Add(profileForCurrentMedium);
                    }
                    else
                    {
                        this.modifiedProfiles.Remove(profileForCurrentMedium);
                    }
                }

                // Adding job modifications for unassigning
                var electronicMedium = (StandardUseElectronicMedium)selectedMedia.First().ElectronicMedium;
                // Same id lookup as in AssignMedium; it relies on at least one selected medium for
                // the First call above.
                var ids = selectedMedia.Select(me => ((StandardUseElectronicMedium)me.ElectronicMedium).AccessProfiles.Single(ap => ap.OwnerTypeId == TimeProfileAccessProfileTypeId).Id)
                        .ToList();

                jobTriggeringHandler.RemoveJobReferenceModifications<AccessProfile, int?>(electronicMedium.AccessProfiles.First().GetType(), ids, ap => ap.MediumTimeProfileId, this.Entity);
            }

            SelectedAssignedMedia.Clear();
            SelectedAssignedMediaFocusedRowHandle = -1;
        }

        /// <summary>
        /// Sets IsBusy before clearing, which disables both commands until one of the load
        /// callbacks clears it.
        /// </summary>
        private void InitializeMediaList()
        {
            IsBusy = true;
            AssignedMedia.Clear();
            UnassignedMedia.Clear();

            // LoadDataAsync runs through the dispatcher service; its tuple goes to OnDataLoaded,
            // and any exception goes to OnDataLoadFailed.
            UiServices.DispatcherService.RunAsyncAndContinue(LoadDataAsync, OnDataLoaded, OnDataLoadFailed);
        }

        /// <summary>
        /// Returns assigned media as Item1 and unassigned media as Item2, each sorted by ascending
        /// MediumCode.
        /// </summary>
        private Tuple<IEnumerable<StandardUseElectronicMedium>, IEnumerable<StandardUseElectronicMedium>> LoadDataAsync()
        {
            // Keeps only media whose article key type id is 2 or 3.
            var allMedium = mediaManager.GetAllElectronicMediaForTimeProfile()
                                        .Where(m => m.Article.KeyTypeId == 2
                                            || m.Article.KeyTypeId == 3)
                                        .ToList();

            // Assigned means the time profile access profile points at this entity's Id. Media
            // pointing at another time profile meet neither filter, so they appear in no list.
            var assignedMedium =
                allMedium.Where(m => m.AccessProfiles.Single(a => a.OwnerTypeId == TimeProfileAccessProfileTypeId).MediumTimeProfileId == Id)
                         .ToList();

            var unassignedMedium =
                allMedium.Where(m => m.AccessProfiles.Single(a => a.OwnerTypeId == TimeProfileAccessProfileTypeId).MediumTimeProfileId == null)
                         .ToList();

            assignedMedium.Sort((a, b) => a.MediumCode.CompareTo(b.MediumCode));
            unassignedMedium.Sort((a, b) => a.MediumCode.CompareTo(b.MediumCode));

            return new Tuple<IEnumerable<StandardUseElectronicMedium>, IEnumerable<StandardUseElectronicMedium>>(assignedMedium, unassignedMedium);
        }

        /// <summary>
        /// The local lists shadow the fields of the same names. New MediumItemViewModel wrappers
        /// are built for each medium.
        /// </summary>
        private void OnDataLoaded(Tuple<IEnumerable<StandardUseElectronicMedium>, IEnumerable<StandardUseElectronicMedium>> data)
        {
            var unassignedMedia = data.Item2.Select(em => new MediumItemViewModel(em, mediaManager)).ToList();
            var assignedMedia = data.Item1.Select(em => new MediumItemViewModel(em, mediaManager)).ToList();

            // The lists are replaced through the property setters, so a property change is raised
            // for AssignedMedia and UnassignedMedia here.
            this.UnassignedMedia = new BindingList<MediumItemViewModel>(unassignedMedia);
            this.AssignedMedia = new BindingList<MediumItemViewModel>(assignedMedia);

            IsBusy = false;
        }

        /// <summary>
        /// Clears IsBusy so the view is usable again, shows a load failure message in the info bar,
        /// and logs the exception.
        /// </summary>
        private void OnDataLoadFailed(Exception e)
        {
            IsBusy = false;
            InfoBar.SetError(TimeProfilesStrings.TimeProfilesLoadFailedInfoBarMessage);
            logger.Error("OnDataLoadFailed with exception:{0}", e);
        }

        /// <summary>
        /// Shared guard for both commands: not busy, and the current user holds the assign
        /// permission for medium time profiles.
        /// </summary>
        private bool CanExecute()
        {
            return !IsBusy && currentUserManager.CanExecute(ModelPermission.MediumTimeProfileAssignMedium);
        }

        /// <summary>
        /// Entry point that starts the asynchronous media load.
        /// </summary>
        public void InitializeData()
        {
            InitializeMediaList();
        }

        /// <summary>
        /// Reloads the time profile with its details by id and makes it the edited entity.
        /// </summary>
        public void ResetEntity(int id)
        {
            this.SetEntity((MediumTimeProfile)this.mediaManager.GetTimeProfileIncludingDetails(id));
        }

        /// <summary>
        /// The base end edit runs first, and then the busy header is set to the saving text before
        /// the profiles are written.
        /// </summary>
        protected override void OnEndEdit()
        {
            base.OnEndEdit();
            BusyService.SetCustomHeader(CommonStrings.Saving);

            // Save any assignments that has been made to the time profile.
            foreach (var profile in this.modifiedProfiles)
            {
                // Flips each changed profile: a profile that held an id is cleared, and one that
                // held none gets this entity's Id. This is correct only because the toggling keeps
                // each profile at most once and only when its state moved away from the loaded
                // value.
                if (profile.MediumTimeProfileId.HasValue)
                {
                    profile.MediumTimeProfileId = null;
                }
                else
                {
                    profile.MediumTimeProfileId = Id;
                }
            }

            // The request bundles the current locking plan id, the user login, the unit of work
            // holding the flipped profiles, and all recorded job modifications.
            var args = new TimeProfileAssignMediaRequest(this.currentUserManager.GetCurrentLockingplanId(), this.currentUserManager.GetCurrentUserLogin(), UnitOfWork.UnitOfWork, jobTriggeringHandler.JobModifications);
            // Result blocks until the command bus has handled the request.
            var response = commandBus.Send(args).Result;
            // A fail response is logged by its message and its exception is rethrown, so the
            // failure reaches the caller of OnEndEdit.
            if (response is CommandFailResponse)
            {
                this.logger.Error((response as CommandFailResponse).Exception.Message);
                throw (response as CommandFailResponse).Exception;
            }
        }
    }
}
