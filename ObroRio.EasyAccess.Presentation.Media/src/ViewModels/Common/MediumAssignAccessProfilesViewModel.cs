/*
 * Lets the user move access profiles between an "assigned" and an "unassigned" list for one
 * electronic medium, and mirrors each move onto the medium's AccessProfiles collection, its
 * capacity's OccupiedBlocks and a set of pending job reference changes. InitializeData runs
 * LoadData off the UI thread to fill both lists from the media and access profile managers and to
 * keep a snapshot of the original assignment. The assign and unassign commands move the selected
 * items in batches and then recompute the estimated capacity usage. Ending the edit hands the
 * collected job changes to the job manager and clears them. Cancelling reverts the capacity and
 * restores the profile list from the snapshot.
 */
namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Common
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Input;

    using GalaSoft.MvvmLight;

    using ObroRio.EasyAccess.Common.Core;
    using ObroRio.EasyAccess.Data.Model.AccessProfiles;
    using ObroRio.EasyAccess.Data.Model.Media;
    using ObroRio.EasyAccess.Presentation.Common.Commands;
    using ObroRio.EasyAccess.Presentation.Common.Helpers;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Presentation.Common.Utils;
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Media;

    using Utility.Logging;

    /// <summary>
    /// Medium is null unless the entity is a StandardUseElectronicMedium, and both commands then
    /// report that they cannot execute.
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class MediumAssignAccessProfilesViewModel : EditableEntityViewModel<Data.Model.Media.Medium>, IJobTriggeringViewModel, IAssignmentViewModel, IResetEntity
    {
        private readonly IMediaManager mediaManager;
        private readonly IAccessProfileManager accessProfileManager;
        private readonly IJobManager jobManager;
        /// <summary>
        /// The injected info bar is the one InitializeData clears or fills. LoadData reports its
        /// own errors on the separate InfoBar instance created in the constructor.
        /// </summary>
        private readonly IInfoBarService infobarService;

        private readonly ILogger logger;

        /// <summary>
        /// Percentage of the medium's blocks in use. It is set first from the stored OccupiedBlocks
        /// and later from the sum over the assigned list.
        /// </summary>
        private double estimatedMediumCapacityUsage;
        /// <summary>
        /// Snapshot of the medium's profiles taken in LoadData. Cancel copies it back, and the
        /// affected-profile comparison uses it as the baseline.
        /// </summary>
        private ICollection<AccessProfile> originalAccessProfiles;

        #region Properties - Bindable

        public IInfoBarService InfoBar { get; }

        /// <summary>
        /// Formats with the invariant culture so the code does not depend on the user's locale.
        /// Returns null for media that are not IElectronicMediumBase.
        /// </summary>
        public string MediaCode
        {
            get
            {
                var entity = Entity as IElectronicMediumBase;

                if (entity == null)
                {
                    return null;
                }

                return entity.MediumCode.ToString(CultureInfo.InvariantCulture);
            }
        }

        public string DesignationCode
        {
            get { return Entity.Designation?.Code; }
        }

        /// <summary>
        /// Gets the medium capacity of the entity (if it exists).
        /// </summary>
        private MediumCapacity MediumCapacity
        {
            get { return this.Medium?.MediumCapacity; }
        }

        public StandardUseElectronicMedium Medium
        {
            get { return Entity as StandardUseElectronicMedium; }
        }

        public int MediumCapacityBlockCount
        {
            // Falls back to 1 when there is no capacity, so the percentage calculations never
            // divide by a missing block count.
            get { return this.MediumCapacity?.BlockCount ?? 1;  }
        }

        public double EstimatedMediumCapacityUsage
        {
            get { return estimatedMediumCapacityUsage; }
            // The MvvmLight Set call raises PropertyChanged only when the value actually changes.
            private set { this.Set(() => EstimatedMediumCapacityUsage, ref estimatedMediumCapacityUsage, value); }
        }

        private BindingList<AccessProfileItem> assignedAccessProfiles;
        public BindingList<AccessProfileItem> AssignedAccessProfiles
        {
            get { return assignedAccessProfiles; }
            set { this.Set(() => AssignedAccessProfiles, ref assignedAccessProfiles, value); }
        }

        private BindingList<AccessProfileItem> unassignedAccessProfiles;
        public BindingList<AccessProfileItem> UnassignedAccessProfiles
        {
            get { return unassignedAccessProfiles; }
            set { this.Set(() => UnassignedAccessProfiles, ref unassignedAccessProfiles, value); }
        }

        /// <summary>
        /// The two selection lists are the commands' input and their CanExecute condition. Each
        /// command empties its selection list after moving the items.
        /// </summary>
        private BindingList<AccessProfileItem> selectedAssignedAccessProfiles;
        public BindingList<AccessProfileItem> SelectedAssignedAccessProfiles
        {
            get { return selectedAssignedAccessProfiles; }
            set { this.Set(() => SelectedAssignedAccessProfiles, ref selectedAssignedAccessProfiles, value); }
        }

        private BindingList<AccessProfileItem> selectedUnassignedAccessProfiles;
        public BindingList<AccessProfileItem> SelectedUnassignedAccessProfiles
        {
            get { return selectedUnassignedAccessProfiles; }
            set { this.Set(() => SelectedUnassignedAccessProfiles, ref selectedUnassignedAccessProfiles, value); }
        }

        public ICommand AssignAccessProfileCommand { get; private set; }
        public ICommand UnassignAccessProfileCommand { get; private set; }
        #endregion

        /// <summary>
        /// Collects reference additions and removals per access profile id until OnEndEdit,
        /// ClearJobModifications or OnCleanup clears it.
        /// </summary>
        private readonly JobTriggeringHandler jobTriggeringHandler = new JobTriggeringHandler();
        
        /// <summary>
        /// All four lists start empty so bindings never see null before InitializeData replaces the
        /// assigned and unassigned lists.
        /// </summary>
        public MediumAssignAccessProfilesViewModel(IMediaManager mediaManager, IAccessProfileManager accessProfileManager, IUnitOfWorkService unitOfWork, IJobManager jobManager, ObroRio.EasyAccess.Common.Core.Services.IUiServicesFacade uiServicesFacade, IInfoBarService infobarService, ILogger logger,
            ViewModelParameters viewModelParameters = null) : base(mediaManager.MediaManipulator, unitOfWork, uiServicesFacade, viewModelParameters)
        {
            if (mediaManager == null)
            {
                throw new ArgumentNullException("mediaManager");
            }

            if (accessProfileManager == null)
            {
                throw new ArgumentNullException("accessProfileManager");
            }
            
            if (jobManager == null)
            {
                throw new ArgumentNullException("jobManager");
            }

            this.mediaManager = mediaManager;
            this.accessProfileManager = accessProfileManager;
            this.jobManager = jobManager;
            this.infobarService = infobarService;
            this.logger = logger;

            // This info bar is a separate instance from infobarService. Only LoadData's failure
            // path writes to it.
            this.InfoBar = new InfoBarService(this.logger);

            this.AssignAccessProfileCommand = new SafeRelayCommand(this.AssignCommandExecute, this.AssignCommandCanExecute);
            this.UnassignAccessProfileCommand = new SafeRelayCommand(this.UnassignCommandExecute, this.UnassignCommandCanExecute);

            this.assignedAccessProfiles = new BindingList<AccessProfileItem>();
            this.unassignedAccessProfiles = new BindingList<AccessProfileItem>();
            this.selectedAssignedAccessProfiles = new BindingList<AccessProfileItem>();
            this.selectedUnassignedAccessProfiles = new BindingList<AccessProfileItem>();

            this.originalAccessProfiles = new List<AccessProfile>();
        }

        public void ClearJobModifications()
        {
            this.jobTriggeringHandler.Clear();
        }

        private void AssignCommandExecute()
        {
            // Copies the selection so the loop runs over a fixed set of items.
            var selectedItems = this.SelectedUnassignedAccessProfiles.ToList();
            var bindingLists = new List<BindingList<AccessProfileItem>> {this.assignedAccessProfiles, this.unassignedAccessProfiles};
            // Both bound lists stay wrapped in the postponer for the whole batch. It is disposed
            // only after the selection is cleared and usage is recalculated.
            using (new BindingListEventsPostponer<AccessProfileItem>(bindingLists))
            {
                foreach (var selectedItem in selectedItems)
                {
                    // When Medium is null, every item is skipped, yet the selection is still
                    // cleared below.
                    if (this.Medium != null)
                    {
                        this.unassignedAccessProfiles.Remove(selectedItem);
                        this.assignedAccessProfiles.Add(selectedItem);
                        this.Medium.AccessProfiles.Add(selectedItem.AccessProfile);
                        if (this.MediumCapacity != null)
                        {
                            // Example: OccupiedBlocks 3 plus a profile with BlockSize 2 gives 5.
                            // OnCancelEdit reverts this through the media manager.
                            this.Medium.MediumCapacity.OccupiedBlocks += selectedItem.AccessProfile.BlockSize;
                        }

                        // Records the new reference under the item's id so a job can be generated
                        // for it when the edit ends.
                        this.jobTriggeringHandler.AddJobReferenceModification<StandardUseElectronicMedium, ICollection<AccessProfile>>(Medium,
                            mvm => mvm.AccessProfiles, selectedItem.Id);
                    }
                }

                this.SelectedUnassignedAccessProfiles.Clear();
                // Recomputed from the assigned list's block sizes, not from OccupiedBlocks.
                this.CalculateMediumUsedSpace();
            }
        }

        private bool AssignCommandCanExecute()
        {
            return this.Medium != null && this.SelectedUnassignedAccessProfiles.Count > 0;
        }

        private void UnassignCommandExecute()
        {
            var selectedItems = this.SelectedAssignedAccessProfiles.ToList();
            var bindingLists = new List<BindingList<AccessProfileItem>> { this.assignedAccessProfiles, this.unassignedAccessProfiles };
            using (new BindingListEventsPostponer<AccessProfileItem>(bindingLists))
            {
                foreach (var selectedItem in selectedItems)
                {
                    if (this.Medium != null)
                    {
                        this.assignedAccessProfiles.Remove(selectedItem);
                        this.unassignedAccessProfiles.Add(selectedItem);
                        // Removal from the medium's collection relies on AccessProfile equality to
                        // find the matching instance.
                        this.Medium.AccessProfiles.Remove(selectedItem.AccessProfile);
                        if (this.MediumCapacity != null)
                        {
                            // Mirrors the increment in AssignCommandExecute. Example: 5 minus a
                            // BlockSize of 2 returns to 3.
                            this.Medium.MediumCapacity.OccupiedBlocks -= selectedItem.AccessProfile.BlockSize;
                        }

                        this.jobTriggeringHandler.RemoveJobReferenceModification<StandardUseElectronicMedium, ICollection<AccessProfile>>(Medium,
                            mvm => mvm.AccessProfiles, selectedItem.Id);
                    }
                }

                this.SelectedAssignedAccessProfiles.Clear();
                this.CalculateMediumUsedSpace();
            }
        }

        private bool UnassignCommandCanExecute()
        {
            return this.Medium != null && this.SelectedAssignedAccessProfiles.Count > 0;
        }

        /// <summary>
        /// Runs the base validation first, then appends the media manager's capacity errors to the
        /// same ErrorStack. MediumCapacity is null for media without one.
        /// </summary>
        protected override void OnValidate()
        {
            base.OnValidate();

            var validation = this.mediaManager.ValidateMediumCapacity(this.MediumCapacity);
            foreach (var validationError in validation.EntityValidationErrors)
            {
                this.ErrorStack.EntityValidationErrors.Add(validationError);
            }
        }

        /// <summary>
        /// Hands the job changes of the assigned and removed access profiles to the job manager
        /// before the medium is saved.
        /// </summary>
        protected override void OnEndEdit()
        {
            // The job manager receives the modifications after the base end-edit. Clearing them
            // right afterwards keeps a later end-edit from sending them again.
            base.OnEndEdit();
            this.jobManager.GenerateChanges(this.JobModifications);
            this.jobTriggeringHandler.Clear();
        }

        protected override void OnCancelEdit()
        {
            base.OnCancelEdit();

            // Reverting the capacity discards the OccupiedBlocks changes the commands made.
            if (this.MediumCapacity != null)
            {
                this.mediaManager.RevertChanges(this.MediumCapacity);
            }

            // Assigns a fresh copy so that later edits to the medium's list cannot alter the
            // snapshot.
            this.Medium.AccessProfiles = this.originalAccessProfiles.ToList();
        }

        /// <summary>
        /// Returns newly assigned profiles first, then removed ones. Example: original {A,B},
        /// assigned {B,C}, unassigned {A,D} gives [C, A]. Both comparisons use AccessProfile
        /// equality.
        /// </summary>
        private List<AccessProfile> GetAffectedAccessProfiles()
        {
            var result = new List<AccessProfile>();

            this.AssignedAccessProfiles.Select(p => p.AccessProfile).Except(this.originalAccessProfiles).ToList().ForEach(result.Add);
            this.UnassignedAccessProfiles.Select(p => p.AccessProfile).Intersect(this.originalAccessProfiles).ToList().ForEach(result.Add);

            return result;
        }

        private void CalculateMediumUsedSpace()
        {
            var usedBlockCount = this.AssignedAccessProfiles.Sum(ap => ap.AccessProfile.BlockSize);
            // Example: block sizes 2 and 4 on a medium with BlockCount 8 give 6 blocks, so usage
            // is 75.0.
            this.EstimatedMediumCapacityUsage = (100.0 * usedBlockCount) / this.MediumCapacityBlockCount;
        }

        private void LoadData()
        {
            try
            {
                // Replaces the medium's collection with a list from the manager, then copies it as
                // the snapshot so the two do not share a list.
                this.Medium.AccessProfiles = this.mediaManager.GetAccessProfilesInCurrentLockingPlanForMedia(this.Medium.Id, false).ToList();
                this.originalAccessProfiles = this.Medium.AccessProfiles.ToList();

                // The capacity is reloaded only when the medium has a positive capacity id and
                // already holds a capacity object. Example: OccupiedBlocks 4 of BlockCount 16
                // gives 25.0.
                if (this.Medium.MediumCapacityId > 0 && this.Medium.MediumCapacity != null)
                {
                    this.Medium.MediumCapacity = this.mediaManager.GetMediumCapacity(this.Medium.MediumCapacityId);
                    this.EstimatedMediumCapacityUsage = (100.0 * this.Medium.MediumCapacity.OccupiedBlocks) / this.MediumCapacityBlockCount;
                }

                var allAccessProfiles = this.accessProfileManager.GetAllForLockingPlan().ToList();
                var assignedAccessProfiles = this.Medium.AccessProfiles.Select(ap => new AccessProfileItem(ap)).ToList();
                // Unassigned means every profile of the locking plan minus those on the medium,
                // compared by AccessProfile equality.
                var unassignedAccessProfiles = allAccessProfiles.Except(this.Medium.AccessProfiles).Select(ap => new AccessProfileItem(ap)).ToList();

                // New lists go through the setters so PropertyChanged lets the view rebind. The
                // selection lists are left as they are.
                this.AssignedAccessProfiles = new BindingList<AccessProfileItem>(assignedAccessProfiles);
                this.UnassignedAccessProfiles = new BindingList<AccessProfileItem>(unassignedAccessProfiles);
            }
            catch (Exception ex)
            {
                // The exception is not rethrown. It is logged and reported on this view model's
                // own InfoBar.
                this.logger.Error(ex, "LoadData failed");
                this.InfoBar.SetError(MediaStrings.MediaGridLoadFailedInfoBarMessage);
            }
        }

        /// <summary>
        /// Clears the pending job changes and empties all four lists in place rather than replacing
        /// them.
        /// </summary>
        protected override void OnCleanup()
        {
            this.jobTriggeringHandler.Clear();
            this.AssignedAccessProfiles.Clear();
            this.UnassignedAccessProfiles.Clear();
            this.SelectedAssignedAccessProfiles.Clear();
            this.SelectedUnassignedAccessProfiles.Clear();
        }

        /// <summary>
        /// Exposes the handler's live collection. OnEndEdit passes this same collection to the job
        /// manager.
        /// </summary>
        public ICollection<IJobModification> JobModifications
        {
            get { return jobTriggeringHandler.JobModifications; }
        }

        public void InitializeData()
        {
            // IsBusy is set before LoadData starts, and both continuations reset it.
            base.IsBusy = true;

            this.UiServices.DispatcherService.RunAsyncAndContinue(
                this.LoadData,
                () =>
                {
                    base.IsBusy = false;
                    this.infobarService.ClearInfoBar();
                },
                e =>
                {
                    base.IsBusy = false;
                    this.infobarService.SetError(MediaStrings.MediumDetailsLoadFailedInfoBarMessage);
                }
            );
        }

        /// <summary>
        /// An id with no matching medium leaves the current entity unchanged. The lists are rebuilt
        /// only by LoadData, so InitializeData must run again for them to show the new medium.
        /// </summary>
        public void ResetEntity(int id)
        {
            var medium = this.mediaManager.GetElectronicMediumFullDetails(id);
            if (medium == null)
            {
                return;
            }

            this.SetEntity(medium);
        }

        /// <summary>
        /// Marks only the BlockSize property of the given profile as modified in the unit of work.
        /// </summary>
        private void MarkBlockSizeModified(AccessProfile ap)
        {
            this.UnitOfWork.SetEntityPropertyModified<AccessProfile, int>(ap, a => a.BlockSize);
        }
    }
}
