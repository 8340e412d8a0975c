/*
 * Lets the user assign electronic media to one access profile and saves the result.
 * AccessProfileAssignMediaViewModel loads the media off the UI thread and splits them into
 * assigned and unassigned lists. Its two commands move the selected items between those lists,
 * update the entity's AssignedMedia and the media's occupied blocks, and record job modifications.
 * On end of edit it sends those modifications through the command bus and blocks until a response
 * arrives. AccessProfileDetailViewModel gates saving on a user permission and warns before an edit
 * that affects assigned media. AccessProfileElectronicMediumItem wraps each medium for display and
 * checks its capacity.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Localization.Presentation.Access;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.WriteStore.AccessProfiles;
using System.Threading;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Data.DataLayer;
using Utility.Logging;
using Philosophy = ObroRio.EasyAccess.Common.Core.Philosophy.Philosophy;

namespace ObroRio.EasyAccess.Presentation.AccessProfiles.ViewModels
{
    /// <summary>
    /// Edits which electronic media carry the current access profile entity. The media lists, the
    /// entity's AssignedMedia and the media's OccupiedBlocks are changed together in memory, and
    /// nothing is persisted until OnEndEdit.
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class AccessProfileAssignMediaViewModel : EditableEntityViewModel<Data.Model.AccessProfiles.AccessProfile>, IInfoBarProvider, IJobTriggeringViewModel, IAssignmentViewModel, IResetEntity
    {
        /// <summary>
        /// Gathers the medium-to-profile reference changes made by the assign and unassign
        /// commands. GenerateChanges passes them with the save request, and ClearJobModifications
        /// and OnCleanup empty them.
        /// </summary>
        private readonly JobTriggeringHandler jobTriggeringHandler = new JobTriggeringHandler();



        private readonly IAccessProfileManager accessProfileManager;

        private readonly ILogger logger;

        private readonly ICommandBus commandBus;

        private readonly ICurrentUserManager currentUserManager;

  

        /// <summary>
        /// Set by LoadDataAsync on the background side of InitiliazeMedia and read by
        /// FillAssignmentCollections in its continuation; it is reset to null before each load.
        /// </summary>
        private IEnumerable<StandardUseElectronicMedium> electronicMedia;
        /// <summary>
        /// Percentage of blocks used on the assigned medium with the fewest free blocks, as
        /// computed by RecalcEstimatedMediumCapacityUsage.
        /// </summary>
        private double estimatedMediumUsage;
        private BindingList<AccessProfileElectronicMediumItem> assignedMedia;
        private BindingList<AccessProfileElectronicMediumItem> selectedAssignedMedia;
        private BindingList<AccessProfileElectronicMediumItem> unassignedMedia;
        private BindingList<AccessProfileElectronicMediumItem> selectedUnassignedMedia;

        public string Name
        {
            get { return Entity.Name; }
        }

        public IInfoBarService InfoBar { get; private set; }


        public double EstimatedMediumCapacityUsage
        {
            get { return estimatedMediumUsage; }
            // Raises PropertyChanged on every set, even when the value is unchanged.
            set
            {
                estimatedMediumUsage = value;
                RaisePropertyChanged(() => EstimatedMediumCapacityUsage);
            }
        }

        public BindingList<AccessProfileElectronicMediumItem> AssignedMedia
        {
            get { return assignedMedia; }
            set { Set(() => AssignedMedia, ref assignedMedia, value); }
        }

        public BindingList<AccessProfileElectronicMediumItem> SelectedAssignedMedia
        {
            get { return selectedAssignedMedia; }
            set { Set(() => SelectedAssignedMedia, ref selectedAssignedMedia, value); }
        }

        public BindingList<AccessProfileElectronicMediumItem> UnassignedMedia
        {
            get { return unassignedMedia; }
            set
            {
                Set(() => UnassignedMedia, ref unassignedMedia, value);
            }
        }

        public BindingList<AccessProfileElectronicMediumItem> SelectedUnassignedMedia
        {
            get { return selectedUnassignedMedia; }
            set
            {
                Set(() => SelectedUnassignedMedia, ref selectedUnassignedMedia, value);
            }
        }

        public ICommand AssignMediumCommand { get; private set; }

        public ICommand UnassignMediumCommand { get; private set; }

        #region Constructor

        public AccessProfileAssignMediaViewModel(IAccessProfileManager accessProfileManager, IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServices, ILogger logger, IInfoBarService infoBarService,
            ICommandBus commandBus, ICurrentUserManager currentUserManager, ViewModelParameters viewModelParameters = null)
            : base(accessProfileManager.AccessProfileManipulator, unitOfWork, uiServices, viewModelParameters)
        {
            if (accessProfileManager == null) throw new ArgumentNullException("accessProfileManager");
            if (logger == null) throw new ArgumentNullException("logger");
            if (infoBarService == null) throw new ArgumentNullException("infoBarService");

            this.accessProfileManager = accessProfileManager;
            this.logger = logger;
            this.commandBus = commandBus;
            this.currentUserManager = currentUserManager;
            
            InfoBar = infoBarService;
            // Each command can run only while its source selection has at least one item.
            AssignMediumCommand = new SafeRelayCommand(AssignMediumExecute, AssignCommandCanExecute);
            UnassignMediumCommand = new SafeRelayCommand(UnassignMediumExecute, UnassignCommandCanExecute);

            // The lists are created empty here, so the properties are never null before the first
            // load or after OnCleanup.
            assignedMedia = new BindingList<AccessProfileElectronicMediumItem>();
            selectedAssignedMedia = new BindingList<AccessProfileElectronicMediumItem>();
            unassignedMedia = new BindingList<AccessProfileElectronicMediumItem>();
            selectedUnassignedMedia = new BindingList<AccessProfileElectronicMediumItem>();

        }

        #endregion Constructor


        /// <summary>
        /// Moves the selected unassigned media into the assigned list and attaches each one to the
        /// entity.
        /// </summary>
        private void AssignMediumExecute()
        {
            // A fixed copy is taken because the selection list itself is cleared further down,
            // after the moves.
            var mediaToMove = SelectedUnassignedMedia.ToArray();

            // All the removes and adds on both lists happen inside the postponer's using block,
            // which is disposed before the job modifications and the usage recalculation.
            using (var eventPostponer = new BindingListEventsPostponer<AccessProfileElectronicMediumItem>(assignedMedia, unassignedMedia))
            {
                foreach (var ap in mediaToMove)
                {
                    unassignedMedia.Remove(ap);
                    assignedMedia.Add(ap);
                    Entity.AssignedMedia.Add(ap.Medium);
                    // Each assigned medium takes the profile's BlockSize. For example, a medium
                    // with 40 occupied blocks and a BlockSize of 8 goes to 48.
                    // UnassignMediumExecute subtracts the same amount, so the two commands undo
                    // each other while BlockSize stays unchanged.
                    ap.Medium.MediumCapacity.OccupiedBlocks += Entity.BlockSize;
                }
            }
            var modifiedObjectIds = mediaToMove.Select(t => t.Medium.Id).ToList();
            // Needs at least one moved medium, which AssignCommandCanExecute guarantees. The
            // runtime type of the first medium is used for every id in the list.
            jobTriggeringHandler.AddJobReferenceModifications<StandardFocusElectronicMedium, ICollection<Data.Model.AccessProfiles.AccessProfile>>(mediaToMove.First().Medium.GetType(), modifiedObjectIds, m => m.AccessProfiles, Entity);

            SelectedUnassignedMedia.Clear();

            RecalcEstimatedMediumCapacityUsage();
        }

        private bool AssignCommandCanExecute()
        {
            return SelectedUnassignedMedia.Count > 0;
        }

        /// <summary>
        /// Mirror of AssignMediumExecute: it moves the selected assigned media back, detaches them
        /// from the entity and frees their blocks.
        /// </summary>
        private void UnassignMediumExecute()
        {
            var mediaToMove = SelectedAssignedMedia.ToArray();

            using (var eventPostponer = new BindingListEventsPostponer<AccessProfileElectronicMediumItem>(new List<BindingList<AccessProfileElectronicMediumItem>>{assignedMedia, unassignedMedia}))
            {
                foreach (var ap in mediaToMove)
                {
                    assignedMedia.Remove(ap);
                    unassignedMedia.Add(ap);
                    Entity.AssignedMedia.Remove(ap.Medium);
                    ap.Medium.MediumCapacity.OccupiedBlocks -= Entity.BlockSize;
                }
            }
            var modifiedObjectIds = mediaToMove.Select(t => t.Medium.Id).ToList();
            // Like the assign path, it relies on UnassignCommandCanExecute to ensure that First
            // has an element.
            jobTriggeringHandler.RemoveJobReferenceModifications<StandardFocusElectronicMedium, ICollection<Data.Model.AccessProfiles.AccessProfile>>(mediaToMove.First().Medium.GetType(), modifiedObjectIds, m => m.AccessProfiles, Entity);

            SelectedAssignedMedia.Clear();

            RecalcEstimatedMediumCapacityUsage();
        }

        private bool UnassignCommandCanExecute()
        {
            return SelectedAssignedMedia.Count > 0;
        }

        /// <summary>
        /// Clears both lists and sets IsBusy. It then runs LoadDataAsync off the UI thread and, on
        /// success, fills the lists in the continuation. IsBusy is reset on both the success path
        /// and the failure path.
        /// </summary>
        private void InitiliazeMedia()
        {
            AssignedMedia.Clear();
            UnassignedMedia.Clear();
            electronicMedia = null;

            IsBusy = true;

            UiServices
                .DispatcherService
                .RunAsyncAndContinue(LoadDataAsync,
                                     () =>
                                     {
                                         FillAssignmentCollections();
                                         IsBusy = false;
                                     },
                                     e =>
                                     {
                                         OnDataLoadFailed(e);
                                         IsBusy = false;
                                     }
                );
        }

        private void LoadDataAsync()
        {
            // The full set of media to classify; FillAssignmentCollections depends on this being
            // assigned before it runs.
            electronicMedia = accessProfileManager.GetElectronicFocusProMedia();
            accessProfileManager.GetAccessProfileWithAssignedMedia(Entity.Id);
        }

        /// <summary>
        /// Puts every loaded medium into exactly one of the two lists, then refreshes the capacity
        /// estimate.
        /// </summary>
        private void FillAssignmentCollections()
        {
            foreach (var electronicMedium in electronicMedia)
            {
                // A medium counts as assigned when one of its AccessProfiles equals this Entity
                // under ==.
                if (electronicMedium.AccessProfiles.Any(ap => ap == Entity))
                {
                    AssignedMedia.Add(new AccessProfileElectronicMediumItem(electronicMedium));
                }
                else
                {
                    UnassignedMedia.Add(new AccessProfileElectronicMediumItem(electronicMedium));
                }
            }

            RecalcEstimatedMediumCapacityUsage();
        }

        /// <summary>
        /// Shows a generic load error in the info bar and logs the exception together with the
        /// profile id.
        /// </summary>
        private void OnDataLoadFailed(Exception e)
        {
            InfoBar.SetError(CommonStrings.LoadOfDataFailed);
            logger.Error(e, "Loading of data in ViewModel {0} / with AccessProfile Id {1} failed", typeof(AccessProfileAssignMediaViewModel), Entity.Id);
        }

        /// <summary>
        /// Finds the assigned medium with the fewest free blocks and reports its used share in
        /// percent. When blocks are tied, the first medium found is kept. For example, medium A has
        /// 100 blocks with 40 occupied (60 free) and medium B has 50 blocks with 45 occupied (5
        /// free). B is chosen, which gives 100 * (50 - 5) / 50 = 90.
        /// </summary>
        private void RecalcEstimatedMediumCapacityUsage()
        {
            int remaining = int.MaxValue;
            int total = int.MaxValue;

            foreach (var am in AssignedMedia)
            {
                if (am.MediumCapacity.BlockCount - am.MediumCapacity.OccupiedBlocks < remaining)
                {
                    remaining = am.MediumCapacity.BlockCount - am.MediumCapacity.OccupiedBlocks;
                    total = am.MediumCapacity.BlockCount;
                }
            }

            // When no media are assigned, or the chosen medium has BlockCount 0, the values fall
            // back to 100/100. This yields 0 % and avoids a division by zero.
            if (remaining == int.MaxValue || total == 0)
            {
                remaining = 100;
                total = 100;
            }

            EstimatedMediumCapacityUsage = 100.0 * (total - remaining) / total;
        }

        /// <summary>
        /// Sends the save request with the current lockingplan, user login, unit of work and
        /// collected job modifications. The calling thread then waits on the AutoResetEvent until
        /// the bus callback delivers a response.
        /// </summary>
        private void GenerateChanges()
        {
            var waitEvent = new AutoResetEvent(false);
            IResponse response = null;
            var command = new AccessProfileAssignMediaRequest(this.Entity.Id, currentUserManager.GetCurrentLockingplanId(), currentUserManager.GetCurrentUserLogin(), this.UnitOfWork.UnitOfWork, jobTriggeringHandler.JobModifications);
            this.commandBus.Send(command, r =>
            {
                response = r;
                waitEvent.Set();
            });
            waitEvent.WaitOne();

            // Only a CommandFailResponse counts as failure; any other response is treated as
            // success.
            var commandFail = response as CommandFailResponse;
            if (commandFail != null)
            {
                // Rethrows as a plain Exception carrying just the message of the failure's
                // exception, so the failure surfaces from OnEndEdit.
                throw new Exception(commandFail.Exception.Message);
            }
        }

        public void ClearJobModifications()
        {
            jobTriggeringHandler.Clear();
        }

        public ICollection<IJobModification> JobModifications
        {
            get { return jobTriggeringHandler.JobModifications; }
        }

        /// <summary>
        /// &amp;= is used instead of &amp;&amp; so that every item's Validate runs and refreshes
        /// its own errors, even after an earlier item has failed.
        /// </summary>
        public override bool Validate()
        {
            bool result = base.Validate();
            foreach (var item in AssignedMedia.Concat(UnassignedMedia))
            {
                result &= item.Validate();
            }
            return result;
        }

        /// <summary>
        /// Sets the busy header before the blocking save; an exception from GenerateChanges
        /// propagates out of here.
        /// </summary>
        protected override void OnEndEdit()
        {
            this.BusyService.SetCustomHeader(CommonStrings.Saving);

            GenerateChanges();
        }

        /// <summary>
        /// Drops pending job modifications and empties all four lists without replacing them, so
        /// the bound instances stay the same.
        /// </summary>
        protected override void OnCleanup()
        {          
            jobTriggeringHandler.Clear();
            AssignedMedia.Clear();
            UnassignedMedia.Clear();
            SelectedAssignedMedia.Clear();
            SelectedUnassignedMedia.Clear();
        }


        public void InitializeData()
        {
            InitiliazeMedia();
        }


        /// <summary>
        /// Reloads the profile by id and swaps it in only when one is found; otherwise the current
        /// entity stays.
        /// </summary>
        public void ResetEntity(int id)
        {
            var accessProfile = accessProfileManager.GetAccessProfile(id);
            if (accessProfile != default(Data.Model.AccessProfiles.AccessProfile))
            {
                this.SetEntity(accessProfile);
            }
        }
    }

    /// <summary>
    /// Detail editor for a single access profile. It allows saving only when the user permission
    /// check passes and neither view model is busy, and it warns when an existing profile with
    /// media assigned is edited.
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class AccessProfileDetailViewModel : DetailViewModel<AccessProfileViewModelForDetail, Data.Model.AccessProfiles.AccessProfile>, IRefreshableGrid
    {
        private readonly IUiServicesFacade uiServices;

        private readonly IAccessProfileManager accessProfileManager;

        private readonly ICurrentUserManager currentUserManager;

        /// <summary>
        /// Set by SetViewModel; model holds its entity, and CheckMediaAssignment reads the id from
        /// model.
        /// </summary>
        AccessProfileViewModelForDetail viewModel;


        Data.Model.AccessProfiles.AccessProfile model;

        private bool isEditEnabled;

        public AccessProfileDetailViewModel(ILogger logger,
                                                IAccessProfileManager accessProfileManager,
                                                ICurrentUserManager currentUserManager,
                                                IUiServicesFacade uiServices,
                                                IInfoBarService infobarService)
            : base(logger, infobarService, uiServices)
        {
            if (logger == null) throw new ArgumentNullException("logger");
            if (uiServices == null) throw new ArgumentNullException("uiServices");

            this.uiServices = uiServices;
            this.accessProfileManager = accessProfileManager;
            this.currentUserManager = currentUserManager;
            // Edit permission is fixed once from the current user here, and it can be overridden
            // later through IsEditEnabled.
            isEditEnabled = this.currentUserManager.CanExecute(3001);
            EditValueChangingCommand = new SafeRelayCommand(OnEditValueChanging, Logger);
        }

        public bool? StartDateActive
        {
            get { return EntityViewModel.StartDateActive; }
            // Setting the flag also notifies StartDateEnabled, which is derived from it.
            set
            {
                EntityViewModel.StartDateActive = value;
                RaisePropertyChanged(() => StartDateEnabled);
            }
        }

        public bool? EndDateActive
        {
            get { return EntityViewModel.EndDateActive; }
            set
            {
                EntityViewModel.EndDateActive = value;
                RaisePropertyChanged(() => EndDateEnabled);
            }
        }

        public virtual bool StartDateEnabled
        {
            // A null flag counts as not active, so the date field is disabled.
            get { return StartDateActive ?? false; }
        }

        public virtual bool EndDateEnabled
        {
            get { return EndDateActive ?? false; }
        }

        #region Validation

        /// <summary>
        /// Save is available only while this view model and the entity view model are both idle and
        /// edit permission is set.
        /// </summary>
        protected override bool OnSaveCommandCanExecute()
        {
            return !IsBusy && !EntityViewModel.IsBusy && isEditEnabled;
        }

        protected virtual void OnDataLoadFailed(Exception exception)
        {
            SetError(AccessProfileStrings.AccessRightProfilesLoadFailedInfoBarMessage);
            Logger.Error("OnDataLoadFailed with exception:{0}", exception);
        }

        /// <summary>
        /// Reloading may change the busy state, so the save command's CanExecute is re-queried
        /// after loading.
        /// </summary>
        protected virtual void OnDataLoaded()
        {
            SaveCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Must be called before any edit so that hasMediaAssigned reflects the profile. It queries
        /// the manager for the entity's assigned media.
        /// </summary>
        public void SetViewModel(AccessProfileViewModelForDetail accessProfileViewModel)
        {
            ClearInfoBar();
            viewModel = accessProfileViewModel;
            model = viewModel.Entity;
            CheckMediaAssignment();
        }

        public void RefreshAsync(int? idToFocus = null)
        {
            EntityViewModel.LoadDataAsync(OnDataLoaded, OnDataLoadFailed);
        }
        #endregion

        /// <summary>
        /// On success the info bar is cleared; on failure it shows the entity view model's error
        /// summary.
        /// </summary>
        public override bool Validate()
        {
            var isEntityValid = base.Validate();
            if (isEntityValid)
            {
                ClearInfoBar();
                return isEntityValid;
            }

            SetError(EntityViewModel.ErrorInfo.Error);
            return isEntityValid;
        }

        #region Access Profiles Edit Changing

        /// <summary>
        /// Cached by CheckMediaAssignment and read by OnEditValueChanging.
        /// </summary>
        private bool hasMediaAssigned;

        public bool IsEditEnabled
        {
            set
            {
                isEditEnabled = value;
                RaisePropertyChanged(() => IsEditEnabled);
            }
            get { return isEditEnabled; }
        }

        /// <summary>
        /// Gets the command that responds to changes in edited value in grid
        /// </summary>
        public ICommand EditValueChangingCommand { get; private set; }
        
        /// <summary>
        /// Warns only when an already stored profile that has media assigned is edited; new
        /// profiles and profiles without media raise nothing.
        /// </summary>
        private void OnEditValueChanging()
        {
            if (!EntityViewModel.IsNew)
            {
                if (hasMediaAssigned)
                {
                    SetWarning(AccessProfileStrings.EditingAffectsMediaAssignedMessage);
                }
            }
        }

        private void CheckMediaAssignment()
        {
            hasMediaAssigned = false;
            hasMediaAssigned = accessProfileManager.GetAccessProfileWithAssignedMedia(model.Id).AssignedMedia.Count > 0;
        }
        
        #endregion



    }

    /// <summary>
    /// A wrapper around an <see cref="ElectronicMediumBase"/> that is to be used
    /// in connection with wpf-bindings.
    /// </summary>
    public class AccessProfileElectronicMediumItem : GalaSoft.MvvmLight.ViewModelBase, IValidatingViewModel, IDataErrorInfo
    {
        /// <summary>
        /// The wrapped medium. Every display property reads from it live, so changes to the medium,
        /// such as OccupiedBlocks, show on the next read.
        /// </summary>
        private readonly StandardUseElectronicMedium electronicMedium;

        /// <summary>
        /// Holds the messages from the last Validate call, keyed by property name; IsValid and both
        /// IDataErrorInfo members read from it.
        /// </summary>
        private readonly ValidationErrorMessageStack errorStack = new ValidationErrorMessageStack();

        public AccessProfileElectronicMediumItem(StandardUseElectronicMedium electronicMedium)
        {
            this.electronicMedium = electronicMedium;
        }

        public StandardUseElectronicMedium Medium
        {
            get { return electronicMedium; }
        }

        public int MediumCode
        {
            get { return electronicMedium.MediumCode; }
        }

        /// <summary>
        /// Returns null instead of throwing when the medium has no designation; the other name
        /// properties below follow the same pattern.
        /// </summary>
        public string DesignationCode
        {
            get {
                if (electronicMedium.Designation == null)
                    return null;
                return electronicMedium.Designation.Code;
            }
        }

        public string DesignationName
        {
            get
            {
                if (electronicMedium.Designation == null)
                    return null;
                return electronicMedium.Designation.Name;
            }
        }

        public string PersonFirstName
        {
            get {
                if (electronicMedium.Person == null)
                    return null; 
                return electronicMedium.Person.FirstName;
            }
        }

        public string PersonLastName
        {
            get
            {
                if (electronicMedium.Person == null)
                    return null;
                return electronicMedium.Person.LastName;
            }
        }

        public string PersonGroup
        {
            get
            {
                // Null when either the person or the person's group is missing.
                if (electronicMedium.Person == null || electronicMedium.Person.Group == null)
                    return null;
                return electronicMedium.Person.Group.Name;
            }
        }

        public MediumCapacity MediumCapacity
        {
            get { return electronicMedium.MediumCapacity; }
        }

        public IEnumerable<Data.Model.AccessProfiles.AccessProfile> AccessProfiles
        {
            get { return electronicMedium.AccessProfiles; }
        }

        #region IValidatingViewModel Members

        public bool IsValid
        {
            get { return errorStack.IsEmpty; }
        }

        /// <summary>
        /// Lets WPF bindings ask for the error of a single column.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "Only required by WPF.")]
        string IDataErrorInfo.this[string columnName]
        {
            get { return errorStack[columnName]; }
        }

        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "Only required by WPF.")]
        string IDataErrorInfo.Error
        {
            get { return errorStack.Summary; }
        }

        /// <summary>
        /// Rebuilds the errors from scratch on each call. A medium fails when its occupied blocks
        /// exceed its block count; for example, 100 blocks with 104 occupied after an assignment
        /// gives an error under the key MediumCapacity.
        /// </summary>
        public bool Validate()
        {
            errorStack.Clear();
            if (MediumCapacity.OccupiedBlocks > MediumCapacity.BlockCount)
            {
                string errorMessage = string.Format(ErrorMessages.MediumCapacityOccupiedSpaceIsHigherThanCapacity, electronicMedium.MediumCode);
                errorStack.AppendErrorMessage("MediumCapacity", errorMessage);
            }
            // Raises a change notification for ValidateProperties so that bindings re-query the
            // error state.
            this.RaisePropertyChanged("ValidateProperties");
            return errorStack.IsEmpty;
        }

        #endregion
    }
}
