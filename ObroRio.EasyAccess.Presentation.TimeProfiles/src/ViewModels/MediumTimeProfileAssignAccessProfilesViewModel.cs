/*
 * Lets the user move access profiles between an assigned list and an unassigned list for one
 * medium time profile, then saves the result along with size changes. InitializeData clears the
 * lists and starts a background load through the dispatcher; OnDataLoaded fills the lists and
 * records each profile's block size. The assign and unassign commands move the selected profiles,
 * add them to modifiedAccessProfiles and register job reference changes with jobTriggeringHandler.
 * OnEndEdit applies the final assignment to the entity, recomputes sizes for each modified profile
 * and sends one request through the command bus, rethrowing its failure. OnCancelEdit reverts
 * every profile in both lists.
 */
namespace ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Input;

    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Common.Localization;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Time.MediumTimeProfiles;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Data.Model;
    using ObroRio.EasyAccess.Data.Model.AccessProfiles;
    using ObroRio.EasyAccess.Data.Model.TimeProfiles;
    using ObroRio.EasyAccess.Data.WriteStore;
    using ObroRio.EasyAccess.Data.WriteStore.TimeProfiles;
    using ObroRio.EasyAccess.Presentation.Common.Commands;
    using ObroRio.EasyAccess.Presentation.Common.Helpers;
    using ObroRio.EasyAccess.Presentation.Common.Utils;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    using Utility.Logging;

    /// <summary>
    /// Entity is the medium time profile being edited; each of the two grids is backed by a full
    /// list plus a list of its selected rows.
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class MediumTimeProfileAssignAccessProfilesViewModel : EditableEntityViewModel<MediumTimeProfile>, IInfoBarProvider, IAssignmentViewModel, IResetEntity
    {
        #region Fields
        private readonly IMediaManager manager;
        private readonly IAccessProfileManager accessProfileManager;
        private readonly ILogger logger;
        private readonly ICurrentUserManager userManager;
        private readonly ICommandBus commandBus;
        /// <summary>
        /// Profiles moved in either direction since the last load, each held once; OnEndEdit walks
        /// only these. It is emptied only in OnDataLoaded, so it keeps growing across saves until
        /// the next load.
        /// </summary>
        private readonly List<AccessProfile> modifiedAccessProfiles = new List<AccessProfile>();
        /// <summary>
        /// Block size of each loaded access profile keyed by Id, captured at load time and refreshed
        /// on each save, so the media size delta on save is measured against the last saved state.
        /// </summary>
        private readonly Dictionary<int, int> accessProfileOriginalSizes = new Dictionary<int, int>();

        /// <summary>
        /// Collects the job reference additions and removals made by the assign and unassign
        /// commands; they are exposed as JobModifications and sent with the save request.
        /// </summary>
        private readonly JobTriggeringHandler jobTriggeringHandler = new JobTriggeringHandler();
        private BindingList<AccessProfile> assignedAccessProfiles;
        private BindingList<AccessProfile> selectedAssignedAccessProfiles;
        private BindingList<AccessProfile> unassignedAccessProfiles;
        private BindingList<AccessProfile> selectedUnassignedAccessProfiles;

        /// <summary>
        /// Focused row of each grid; the move methods set it to -1 once the selection has been
        /// cleared.
        /// </summary>
        private int selectedAssignedAccessProfilesFocusedRowHandle;
        private int selectedUnassignedAccessProfilesFocusedRowHandle;
        #endregion


        #region Constructors
        /// <summary>
        /// The lists are created empty here, so the bindings and the command predicates see
        /// non-null collections before InitializeData loads anything.
        /// </summary>
        public MediumTimeProfileAssignAccessProfilesViewModel(IMediaManager manager, IAccessProfileManager accessProfileManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices, ILogger logger, IInfoBarService infoBarService, ICurrentUserManager userManager, ICommandBus commandBus, ViewModelParameters viewModelParameters = null) :
            base(manager.MediumTimeProfileManipulator, unitOfWork, uiServices, viewModelParameters)
        {
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }

            if (accessProfileManager == null)
            {
                throw new ArgumentNullException("accessProfileManager");
            }

            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            if (infoBarService == null)
            {
                throw new ArgumentNullException("infoBarService");
            }

            this.manager = manager;
            this.accessProfileManager = accessProfileManager;
            this.logger = logger;
            this.InfoBar = infoBarService;
            this.userManager = userManager;
            this.commandBus = commandBus;
            this.AssignedAccessProfiles = new BindingList<AccessProfile>();
            this.SelectedAssignedAccessProfiles = new BindingList<AccessProfile>();
            // Each command pairs its action with a predicate, so a move is possible only when
            // CanAssignAccessProfile or CanUnassignAccessProfile allows it.
            this.AssignAccessProfileCommand = new SafeRelayCommand(this.AssignAccessProfile, this.CanAssignAccessProfile);
            this.UnassignAccessProfileCommand = new SafeRelayCommand(this.UnassignAccessProfile, this.CanUnassignAccessProfile);
            this.UnassignedAccessProfiles = new BindingList<AccessProfile>();
            this.SelectedUnassignedAccessProfiles = new BindingList<AccessProfile>();
        }
        #endregion

        #region Properties
        public string Name
        {
            get
            {
                return this.Entity.Name;
            }
        }

        public IInfoBarService InfoBar { get; private set; }

        public BindingList<AccessProfile> AssignedAccessProfiles
        {
            get
            {
                return this.assignedAccessProfiles;
            }
            
            set
            {
                Set(() => AssignedAccessProfiles, ref this.assignedAccessProfiles, value);
            }
        }

        public BindingList<AccessProfile> SelectedAssignedAccessProfiles
        {
            get
            {
                return this.selectedAssignedAccessProfiles;
            }
            
            set
            {
                Set(() => this.SelectedAssignedAccessProfiles, ref this.selectedAssignedAccessProfiles, value);
            }
        }

        public BindingList<AccessProfile> UnassignedAccessProfiles
        {
            get
            {
                return this.unassignedAccessProfiles;
            }
            
            set
            {
                Set(() => UnassignedAccessProfiles, ref this.unassignedAccessProfiles, value);
            }
        }

        public BindingList<AccessProfile> SelectedUnassignedAccessProfiles
        {
            get
            {
                return this.selectedUnassignedAccessProfiles;
            }
            
            set
            {
                Set(() => SelectedUnassignedAccessProfiles, ref this.selectedUnassignedAccessProfiles, value);
            }
        }

        /// <summary>
        /// Same collection that OnEndEdit passes into the save request.
        /// </summary>
        public ICollection<IJobModification> JobModifications
        {
            get
            {
                return this.jobTriggeringHandler.JobModifications;
            }
        }

        /// <summary>
        /// The setter raises PropertyChanged on every set, even when the value is unchanged, so
        /// setting -1 again still notifies the view.
        /// </summary>
        public int SelectedAssignedAccessProfilesFocusedRowHandle
        {
            get
            {
                return this.selectedAssignedAccessProfilesFocusedRowHandle;
            }

            set
            {
                this.selectedAssignedAccessProfilesFocusedRowHandle = value;
                this.RaisePropertyChanged(() => this.SelectedAssignedAccessProfilesFocusedRowHandle);
            }
        }

        public int SelectedUnassignedAccessProfilesFocusedRowHandle
        {
            get
            {
                return this.selectedUnassignedAccessProfilesFocusedRowHandle;
            }

            set
            {
                this.selectedUnassignedAccessProfilesFocusedRowHandle = value;
                this.RaisePropertyChanged(() => this.SelectedUnassignedAccessProfilesFocusedRowHandle);
            }
        }
        #endregion

        #region Commands
        public ICommand AssignAccessProfileCommand 
        { 
            get;
            private set;
        }

        public ICommand UnassignAccessProfileCommand 
        { 
            get;
            private set;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Not busy, a non-empty selection and a non-empty assigned list. UnassignAccessProfile
        /// depends on this, because it calls First() on the selection.
        /// </summary>
        private bool CanUnassignAccessProfile()
        {

            return this.CanExecute() && this.SelectedAssignedAccessProfiles.Any() && this.AssignedAccessProfiles.Any();
        }

        private void UnassignAccessProfile()
        {
            // Both lists are handed to the postponer for the whole move, and it is disposed before
            // the selection is cleared below.
            using (new BindingListEventsPostponer<AccessProfile>(this.AssignedAccessProfiles, this.UnassignedAccessProfiles))
            {
                // The selection is copied first, so the loop and the Id list work from a fixed set
                // even if the selection list changes while items move.
                var localSelectedAssignedAccessProfiles = this.SelectedAssignedAccessProfiles.ToList();

                foreach (var accessProfile in localSelectedAssignedAccessProfiles)
                {
                    this.AssignedAccessProfiles.Remove(accessProfile);
                    this.UnassignedAccessProfiles.Add(accessProfile);
                    // A profile moved out and back in stays listed once, so OnEndEdit handles it a
                    // single time and judges it by where it ends up.
                    if (!this.modifiedAccessProfiles.Contains(accessProfile))
                    {
                        this.modifiedAccessProfiles.Add(accessProfile);
                    }
                }

                var accessProfileIds = localSelectedAssignedAccessProfiles.Select(prof => prof.Id).ToList();

                // Registers removal of the MediumTimeProfileId reference for the moved Ids. The
                // type key is taken from the runtime type of the first moved profile, so the
                // selection must not be empty.
                this.jobTriggeringHandler.RemoveJobReferenceModifications<AccessProfile, int?>(
                        localSelectedAssignedAccessProfiles.First().GetType(),
                        accessProfileIds,
                        ap => ap.MediumTimeProfileId,
                        this.Entity);
            }

            // Emptying the selection makes CanUnassignAccessProfile false until the user selects
            // rows again.
            this.SelectedAssignedAccessProfiles.Clear();
            this.SelectedAssignedAccessProfilesFocusedRowHandle = -1;
        }

        /// <summary>
        /// Mirror of CanUnassignAccessProfile for the unassigned grid; AssignAccessProfile likewise
        /// depends on a non-empty selection for First().
        /// </summary>
        private bool CanAssignAccessProfile()
        {
            return this.CanExecute() && this.SelectedUnassignedAccessProfiles.Any() && this.UnassignedAccessProfiles.Any();
        }

        private void AssignAccessProfile()
        {
            using (new BindingListEventsPostponer<AccessProfile>(this.AssignedAccessProfiles, this.UnassignedAccessProfiles))
            {
                var localSelectedUnassignedAccessProfiles = this.SelectedUnassignedAccessProfiles.ToList();

                foreach (var accessProfile in localSelectedUnassignedAccessProfiles)
                {
                    this.AssignedAccessProfiles.Add(accessProfile);
                    this.UnassignedAccessProfiles.Remove(accessProfile);
                    if (!this.modifiedAccessProfiles.Contains(accessProfile))
                    {
                        this.modifiedAccessProfiles.Add(accessProfile);
                    }
                }

                var accessProfileIds = localSelectedUnassignedAccessProfiles.Select(prof => prof.Id).ToList();

                // Same registration as in the unassign path, but for added references, keyed on
                // MediumTimeProfileId and this.Entity.
                this.jobTriggeringHandler.AddJobReferenceModifications<AccessProfile, int?>(
                        localSelectedUnassignedAccessProfiles.First().GetType(), 
                        accessProfileIds, 
                        ap => ap.MediumTimeProfileId, 
                        this.Entity);
            }

            this.SelectedUnassignedAccessProfiles.Clear();
            this.SelectedUnassignedAccessProfilesFocusedRowHandle = -1;
        }

        /// <summary>
        /// Both commands are disabled while IsBusy is true. LoadDataAsync sets it and each load
        /// continuation clears it.
        /// </summary>
        private bool CanExecute()
        {
            return !this.IsBusy;
        }

        /// <summary>
        /// The lists are cleared before the load starts, so a reload never appends to old rows.
        /// LoadDataAsync runs first, then either OnDataLoaded with its result or OnDataLoadFailed
        /// with the exception.
        /// </summary>
        private void InitializeAndLoadData()
        {
            this.AssignedAccessProfiles.Clear();
            this.SelectedAssignedAccessProfiles.Clear();

            this.UnassignedAccessProfiles.Clear();
            this.SelectedUnassignedAccessProfiles.Clear();

            this.UiServices.DispatcherService.RunAsyncAndContinue(this.LoadDataAsync, this.OnDataLoaded, this.OnDataLoadFailed);
        }

        /// <summary>
        /// Returns the unassigned profiles as Item1 and the assigned ones as Item2, and
        /// OnDataLoaded relies on that order. Both sets are read by this view model's Id.
        /// </summary>
        private Tuple<IEnumerable<AccessProfile>, IEnumerable<AccessProfile>> LoadDataAsync()
        {
            this.IsBusy = true;

            var totalMediumTimeProfile = this.manager.GetTimeProfileIncludingDetails(this.Id);
            
            var unassignedAccessProfile = this.manager.GetAllAccessProfilesWithoutMediumTimeProfile();

            var assignedAccessProfile = this.manager.GetTimeProfileAccessProfiles(this.Id);

            return new Tuple<IEnumerable<AccessProfile>, IEnumerable<AccessProfile>>(unassignedAccessProfile, assignedAccessProfile);
        }

        /// <summary>
        /// Resets the size baseline and the modified set to match the freshly loaded lists.
        /// Dictionary.Add throws if the same Id appears twice across the two sets.
        /// </summary>
        private void OnDataLoaded(Tuple<IEnumerable<AccessProfile>, IEnumerable<AccessProfile>> data)
        {
            this.IsBusy = false;
            this.accessProfileOriginalSizes.Clear();
            this.modifiedAccessProfiles.Clear();
            
            foreach (var accessProfile in data.Item1)
            {
                this.UnassignedAccessProfiles.Add(accessProfile);
                this.accessProfileOriginalSizes.Add(accessProfile.Id, accessProfile.BlockSize);
            }

            foreach (var accessProfile in data.Item2)
            {
                this.AssignedAccessProfiles.Add(accessProfile);
                this.accessProfileOriginalSizes.Add(accessProfile.Id, accessProfile.BlockSize);
            }
        }

        /// <summary>
        /// Clears the busy state so the commands are enabled again, shows a localized error in the
        /// info bar and logs the exception.
        /// </summary>
        private void OnDataLoadFailed(Exception e)
        {
            this.IsBusy = false;
            this.InfoBar.SetError(MediumTimeProfileStrings.AccessRightProfileAssignmentsLoadFailed);
            this.logger.Error("OnDataLoadFailed with exception:{0}", e);
        }

        /// <summary>
        /// Save path. The base end-edit runs first, then the local changes are written into the
        /// unit of work, then that unit of work is sent as one request.
        /// </summary>
        protected override void OnEndEdit()
        {
            base.OnEndEdit();

            this.BusyService.SetCustomHeader(CommonStrings.Saving);
            // Change tracking is switched off while sizes and links are adjusted.
            // MediumTimeProfileId is then marked modified explicitly for each profile, and
            // tracking is switched back on before the request is built.
            this.UnitOfWork.DeactivateChangeTracking();

            // After this call, the loop below decides each profile's branch by whether it is in
            // Entity.AccessProfiles.
            this.manager.ResolveAccessRightsAssignment(this.Entity, this.AssignedAccessProfiles);

            // Computed once and applied to every modified profile that is still assigned.
            var mediumTimeProfileSize = this.accessProfileManager.CalculateMediumTimeProfileBlockSize(this.Entity);

            foreach (var accessProfile in this.modifiedAccessProfiles)
            {
                int sizeDifferenzInProfile;
                // Example for a profile that stays assigned, with TimeProfileSize 4, new size 7
                // and BlockSize 20: the difference is +3, so TimeProfileSize becomes 7 and
                // BlockSize becomes 23. Example for a profile that is unassigned, with
                // TimeProfileSize 4 and BlockSize 20: the link is cleared, the difference is -4,
                // TimeProfileSize becomes 0 and BlockSize becomes 16.
                if (this.Entity.AccessProfiles.Contains(accessProfile))
                {
                    sizeDifferenzInProfile = mediumTimeProfileSize - accessProfile.TimeProfileSize;
                    accessProfile.TimeProfileSize= mediumTimeProfileSize;
                }
                else
                {
                    accessProfile.MediumTimeProfile = null;
                    sizeDifferenzInProfile = -accessProfile.TimeProfileSize;
                    accessProfile.TimeProfileSize= 0;
                }
                
                accessProfile.BlockSize += sizeDifferenzInProfile;
                // Passes the total change since load or the last save, not the step just made: an
                // original 20 that is now 23 reports +3 to the affected media.
                this.accessProfileManager.SetInfluencedMediaSizes(accessProfile, accessProfile.BlockSize - this.accessProfileOriginalSizes[accessProfile.Id]);
                this.accessProfileOriginalSizes[accessProfile.Id] = accessProfile.BlockSize;
                // Because tracking is off at this point, the link change is recorded by marking
                // the property modified by hand.
                this.UnitOfWork.SetEntityPropertyModified<AccessProfile, int?>(accessProfile, p => p.MediumTimeProfileId);
            }
            
            this.UnitOfWork.ActivateChangeTracking();

            // The request carries the current locking plan Id, the user login, the unit of work
            // holding the changes above, and the collected job modifications.
            var command = new TimeProfileAssignAccessProfilesRequest(
                this.userManager.GetCurrentLockingplanId(), 
                this.userManager.GetCurrentUserLogin(),
                this.UnitOfWork.UnitOfWork,
                this.jobTriggeringHandler.JobModifications);

            // Waits synchronously for the command bus response before end-edit returns.
            var response = this.commandBus.Send(command).Result;
           
           // A failure response is logged by message and its exception is rethrown, so the caller
           // of end-edit sees the save fail.
           if (response is CommandFailResponse)
           {
               this.logger.Error(((CommandFailResponse)response).Exception.Message);
               throw ((CommandFailResponse)response).Exception;
           }
        }

        /// <summary>
        /// Reverts every profile in both lists rather than only the modified ones; every moved
        /// profile sits in one of the two lists.
        /// </summary>
        protected override void OnCancelEdit()
        {
            base.OnCancelEdit();

            foreach (var accessProfile in this.AssignedAccessProfiles)
            {
                this.accessProfileManager.RevertChanges(accessProfile);
            }

            foreach (var accessProfile in this.UnassignedAccessProfiles)
            {
                this.accessProfileManager.RevertChanges(accessProfile);
            }
        }
        #endregion

        #region Implementation of IViewModel

        /// <summary>
        /// Entry point that starts loading. Calling it again clears the lists and reloads them.
        /// </summary>
        public void InitializeData()
        {
            this.InitializeAndLoadData();
        }
        #endregion

        #region Implementation of IResetEntity

        /// <summary>
        /// Reloads the entity with its details by id. The cast throws InvalidCastException if the
        /// manager returns a different time profile type.
        /// </summary>
        public void ResetEntity(int id)
        {
            this.SetEntity((MediumTimeProfile)this.manager.GetTimeProfileIncludingDetails(id));
        }
        #endregion
    }
}
