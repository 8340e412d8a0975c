/*
 * Edits a medium's management status, holder person, depot and depot place, and applies those
 * choices to the entity only when editing ends. InitializeData must run after the entity is set.
 * It snapshots the original status, person and depot, derives suggested current values, and fills
 * the depot, person, status and denied-component lists. The public setters only change the
 * current* fields and set IsThereAnyChange. OnEndEdit dispatches on the chosen status to a
 * behaviour method. That method writes or clears the person and depot, saves the replaced values
 * into the entity's Old* fields, and may delete jobs. Job modifications gathered in
 * JobTriggeringHandler are then passed to the job manager and cleared. ResetEntity reloads the
 * medium and clears the change flag.
 */
namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Common
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;
    using Common;
    using Data.Model;
    using Data.Model.Components;
    using Data.Model.Media;
    using Data.Model.People;
    using EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Data.Model.LockingPlans;
    using ObroRio.EasyAccess.Presentation.Common.Commands;
    using ObroRio.EasyAccess.Presentation.Common.Helpers;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    public abstract class MediumManagementStatusAssignmentViewModel : EditableEntityViewModel<Medium>, IAssignmentViewModel, IResetEntity, IJobTriggeringViewModel
    {
        #region members

        private readonly IPeopleManager peopleManager;

        private readonly IComponentsManager componentsManager;

        private readonly ILockingplanManager lockingplanManager;

        /// <summary>
        /// The current* fields hold the user's pending choices. The original* fields are a snapshot
        /// taken in InitializeData and are compared against them by the report and transition
        /// flags.
        /// </summary>
        private int? currentDepotId;
        private ObservableCollection<ElectronicComponentItem> elecomsDeniedOnList;
        private ObservableCollection<PersonItem> personList;
        private ObservableCollection<DepotItem> depotList;
        private ObservableCollection<MediaManagementStatusViewModel> statusViewModelList;
        private string depotPlace;
        private bool isThereAnyChange;
        private int currentStatusId;
        private int? originalPersonId;
        private int? originalDepotId;
        private int? currentPersonId;
        private string originalDepotPlace;
        private int originalStatusId;

        #endregion members

        /// <summary>
        /// Collects job modifications, for example those added by RemoveFromDeniedLists. OnEndEdit
        /// hands them to the job manager and empties the handler.
        /// </summary>
        protected readonly JobTriggeringHandler JobTriggeringHandler = new JobTriggeringHandler(); 

        protected MediumManagementStatusAssignmentViewModel(IMediaManager mediaManager, IComponentsManager componentsManager,
            IPeopleManager peopleManager, IJobManager jobManager, ILockingplanManager lockingplanManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices)
            : base(mediaManager.MediaManipulator, unitOfWork, uiServices)
        {
            if (mediaManager == null)
            {
                throw new ArgumentNullException("mediaManager");
            }

            if (componentsManager == null)
            {
                throw new ArgumentNullException("componentsManager");
            }

            if (peopleManager == null)
            {
                throw new ArgumentNullException("peopleManager");
            }

            if (jobManager == null)
            {
                throw new ArgumentNullException("jobManager");
            }

            this.componentsManager = componentsManager;
            this.peopleManager = peopleManager;
            this.MediaManager = mediaManager;
            this.JobManager = jobManager;
            this.lockingplanManager = lockingplanManager;
        }

        protected IMediaManager MediaManager { get; private set; }

        protected IJobManager JobManager { get; private set; }

        #region Properties

        public string MediumName
        {
            get { return this.Entity.Description; }
        }

        public int? MediumCode
        {
            get
            {
                var electronicMedium = this.Entity as ElectronicMediumBase;
                return electronicMedium == null ? (int?)null : electronicMedium.MediumCode;
            }
        }

        public int? MechanicalMediumId
        {
            get
            {
                var mechanicalMedium = this.Entity as MechanicalMedium;
                return mechanicalMedium == null ? (int?)null : mechanicalMedium.MechanicalMediaId;
            }
        }

        public string DesignationCode
        {
            get { return this.Entity.Designation == null ? null : this.Entity.Designation.Code; }
        }

        /// <summary>
        /// The two transition flags depend on currentStatusId, so they are re-raised together with
        /// it.
        /// </summary>
        public int CurrentStatusId
        {
            get { return this.currentStatusId; }
            set
            {
                if (this.currentStatusId != value)
                {
                    this.currentStatusId = value;
                    this.IsThereAnyChange = true;
                    this.RaisePropertyChanged(() => this.CurrentStatusId);
                    this.RaisePropertyChanged(() => this.IsChangeLostToDelivered);
                    this.RaisePropertyChanged(() => this.IsChangeAnyToLost);
                }
            }
        }

        public bool IsChangeLostToDelivered
        {
            // For example, an original status of Lost and a chosen status of Delivered gives true.
            // Any other pair gives false.
            get { return this.OriginalMediumManagementStatusIdId == MediaManagementStatus.Lost && this.currentStatusId == MediaManagementStatus.Delivered; }
        }

        public bool IsChangeAnyToLost
        {
            get { return this.OriginalMediumManagementStatusIdId != MediaManagementStatus.Lost && this.currentStatusId == MediaManagementStatus.Lost; }
        }

        public DepotItem CurrentDepot
        {
            get
            {
                // Returns null when no depot in the list has the stored id, while the id itself
                // stays stored.
                return this.depotList.FirstOrDefault(d => d.Id == this.currentDepotId);
            }
            set
            {
                // A null selection maps to a null id, so clearing the depot compares and stores
                // null.
                var newMediaDepotId = (value == null ? (int?)null : value.Id);
                if (this.currentDepotId == newMediaDepotId)
                {
                    return;
                }
                this.currentDepotId = newMediaDepotId;
                this.IsThereAnyChange = true;
                this.RaisePropertyChanged(() => this.CurrentDepot);
            }
        }

        public PersonItem CurrentPerson
        {
            get
            {
                return this.personList.FirstOrDefault(p => p.Id == this.currentPersonId);
            }
            // The setter compares against the stored id, not the resolved item, so setting null
            // also clears an id that matches no list entry.
            set
            {
                if (this.currentPersonId == (value == null ? (int?)null : value.Id))
                {
                    return;
                }

                this.currentPersonId = value == null ? (int?)null : value.Id;
                this.IsThereAnyChange = true;
                this.RaisePropertyChanged(() => this.CurrentPerson);
                this.RaisePropertyChanged(() => this.IsPersonSelected);
            }
        }

        public int? OldPersonId
        {
            get { return this.Entity.OldPersonId; }
        }

        public bool IsPersonSelected
        {
            // True only while the stored person id resolves to an entry in the person list.
            get { return this.CurrentPerson != null; }
            set
            {
                // Unticking clears the person. Ticking selects the original person, or failing
                // that the old person. If neither exists, nothing is selected and the getter stays
                // false.
                if (value == false)
                {
                    this.CurrentPerson = null;
                    this.RaisePropertyChanged(() => this.CurrentPerson);
                }
                else
                {
                    var todaysPerson = this.GetSuggestedPersonId();
                    if (todaysPerson.HasValue)
                    {
                        this.CurrentPerson = this.GetPerson(todaysPerson);
                    }
                }
                
                this.RaisePropertyChanged(() => this.IsPersonSelected);
            }
        }

        public ObservableCollection<ElectronicComponentItem> ElecomsDeniedOnList
        {
            get
            {
                // These collection getters create their list on first access, so bindings never
                // see null.
                return this.elecomsDeniedOnList ?? (this.elecomsDeniedOnList = new ObservableCollection<ElectronicComponentItem>());
            }
        }

        public ObservableCollection<PersonItem> PersonList
        {
            get
            {
                return this.personList ?? (this.personList = new ObservableCollection<PersonItem>());
            }
        }

        public ObservableCollection<DepotItem> DepotList
        {
            get
            {
                return this.depotList ?? (this.depotList = new ObservableCollection<DepotItem>());
            }
        }

        public ObservableCollection<MediaManagementStatusViewModel> StatusList
        {
            get
            {
                return this.statusViewModelList ?? (this.statusViewModelList = new ObservableCollection<MediaManagementStatusViewModel>());
            }
        }

        public string DepotPlace
        {
            get
            {
                return this.depotPlace;
            }
            set
            {
                if (this.depotPlace != value)
                {
                    this.depotPlace = value;
                    this.IsThereAnyChange = true;
                    this.RaisePropertyChanged(() => this.DepotPlace);
                }
            }
        }

        /// <summary>
        /// Every editing setter sets this to true, and only ResetEntity sets it back to false.
        /// InitializeData writes the backing fields directly, so loading does not raise it.
        /// </summary>
        public bool IsThereAnyChange
        {
            get
            {
                return this.isThereAnyChange;
            }
            private set
            {

                this.isThereAnyChange = value;
                this.RaisePropertyChanged(() => this.IsThereAnyChange);
            }
        }

        public bool IsMediumSetLost
        {
            get
            {
                // Only an electronic medium whose chosen status is Lost and differs from the
                // original status counts.
                return this.currentStatusId == MediaManagementStatus.Lost
                       && this.OriginalMediumManagementStatusIdId != this.currentStatusId
                       && this.Entity is IElectronicMediumBase;
            }
        }

        protected int OriginalMediumManagementStatusIdId
        {
            get
            {
                return this.originalStatusId;
            }
        }

        public bool IsKeyReceiptReportNeeded
        {
            get
            {
                // For example, a medium originally handed over to person 5 and now handed over to
                // person 7 gives true. The same status and the same person gives false.
                return this.currentStatusId == MediaManagementStatus.HandedOver
                    && (this.currentStatusId != this.originalStatusId || this.currentPersonId != this.originalPersonId);
            }
        }

        public bool IsReturnKeyReportNeeded
        {
            // True when there was an original holder and the current person differs, including
            // when the person was cleared to null.
            get { return this.originalPersonId != null && this.originalPersonId != this.currentPersonId; }
        }
        #endregion

        private ICommand clearCurrentDepotCommand;

        public ICommand ClearCurrentDepotCommand
        {
            get
            {
                // Created once on first access. It can execute only while a depot is selected.
                return this.clearCurrentDepotCommand ?? (this.clearCurrentDepotCommand =
                    new SafeRelayCommand(this.ClearCurrentDepot, () => this.CurrentDepot != null));
            }
        }

        private void InitElecomDeniedOnList()
        {
            // The denied-component list is filled only for a medium that was originally Lost.
            // Otherwise the list is left as it is.
            if (this.OriginalMediumManagementStatusIdId == MediaManagementStatus.Lost)
            {
                var elecomList = this.MediaManager.GetBlackListElectronicComponentsForMedium(this.Id);
                this.ElecomsDeniedOnList.Clear();
                foreach (var elecomEntryPointPair in elecomList)
                {
                    // Each pair from the media manager becomes one item, with its first element as
                    // the component and its second passed on alongside it.
                    var elecomViewModel =
                        new ElectronicComponentItem(
                            elecomEntryPointPair.Item1,
                            this.componentsManager,
                            elecomEntryPointPair.Item2,
                            isFromComponent: false,
                            isFromMedium: false);
                    this.ElecomsDeniedOnList.Add(elecomViewModel);
                }
            }
        }

        private void InitPersonList()
        {
            var persons = this.peopleManager.GetAllPeopleWithDetails(false);
            this.PersonList.Clear();
            foreach (var person in persons)
            {
                this.PersonList.Add(new PersonItem(person));
            }
        }

        private void InitDepotList()
        {
            // Depots are ordered by name before they are added, so the bound list appears
            // alphabetical.
            var mediaDepots = this.MediaManager.GetAllMediaDepot(false)
                ?.OrderBy(a => a.Name);
            this.DepotList.Clear();
            foreach (var mediaDepot in mediaDepots)
            {
                this.DepotList.Add(new DepotItem(mediaDepot));
            }
        }

        private void ClearCurrentDepot()
        {
            this.CurrentDepot = null;
        }

        protected bool PreSaveBasedOnStatus()
        {
            // Every known status runs its behaviour, and all of those behaviours return true. An
            // unrecognised id returns false, so OnEndEdit leaves the entity's status unchanged.
            switch (this.currentStatusId)
            {
                case MediaManagementStatus.HandedOver:
                    return this.MediaOnStatusHandedOverBehavior();
                case MediaManagementStatus.Depot:
                    return this.MediaOnStatusDepotBehavior();
                case MediaManagementStatus.Defect:
                    return this.MediaOnStatusDefectBehavior();
                case MediaManagementStatus.Lost:
                    return this.MediaOnStatusLostBehavior();
                case MediaManagementStatus.Destroyed:
                    return this.MediaOnStatusDestroyedBehavior();
                case MediaManagementStatus.Delivered:
                    return this.MediaOnStatusDeliveredBehavior();
                default:
                    return false;
            }
        }

        /// <summary>
        /// Applies the chosen status with its side effects to the medium before it is saved, and
        /// hands the job changes those side effects gathered to the job manager.
        /// </summary>
        protected override void OnEndEdit()
        {
            if (this.PreSaveBasedOnStatus())
            {
                // The status is written only after the behaviour has updated the person, depot and
                // jobs for it.
                this.Entity.MediumManagementStatusId = this.currentStatusId;
            }

            // The gathered job changes are handed over and cleared even when no status was
            // applied.
            this.JobManager.GenerateChanges(this.JobModifications);
            this.ClearJobModifications();
        }

        protected virtual void InitStatusList()
        {
            this.StatusList.Clear();
            
            IEnumerable<MediaManagementStatus> mediumStatusList =
                this.MediaManager.GetAllMediaManagementStatuses(false);
            // A Lost or Destroyed medium may only keep its status or move to Delivered. For
            // example, an original status of Lost leaves just Lost and Delivered in the list.
            if (this.OriginalMediumManagementStatusIdId == MediaManagementStatus.Lost
                || this.OriginalMediumManagementStatusIdId == MediaManagementStatus.Destroyed)
            {
                mediumStatusList = mediumStatusList.Where(
                    s =>
                        s.Id == this.OriginalMediumManagementStatusIdId
                        || s.Id == MediaManagementStatus.Delivered);
            }

            foreach (var mediumStatus in mediumStatusList)
            {
                this.StatusList.Add(new MediaManagementStatusViewModel(mediumStatus.Id, mediumStatus.LocKeyCode));
            }
        }

        protected virtual bool MediaOnStatusDeliveredBehavior()
        {
            // Delivered removes both the person and the depot, and records each of them in the
            // Old* fields.
            this.ClearPerson();
            this.ClearDepot();

            return true;
        }

        protected virtual bool MediaOnStatusDestroyedBehavior()
        {
            // The current person is cleared first, so UpdatePerson stores the entity's former
            // person in OldPersonId and writes null as the new holder.
            this.CurrentPerson = null;
            this.UpdatePerson();
            this.DeleteJobs();

            return true;
        }

        protected virtual bool MediaOnStatusHandedOverBehavior()
        {
            // Handing over writes the chosen person and removes any depot.
            this.UpdatePerson();
            this.ClearDepot();

            return true;
        }

        protected virtual bool MediaOnStatusDepotBehavior()
        {
            // The chosen depot is written and the person is cleared, recording the old values of
            // both.
            this.UpdateDepot();
            this.ClearPerson();

            return true;
        }

        protected virtual bool MediaOnStatusLostBehavior()
        {
            // A Lost medium keeps its person and depot; only its jobs are deleted.
            this.DeleteJobs();

            return true;
        }

        protected virtual bool MediaOnStatusDefectBehavior()
        {
            // Like the Depot status, but the medium's jobs are also deleted.
            this.UpdateDepot();
            this.ClearPerson();
            this.DeleteJobs();

            return true;
        }

        protected void RemoveFromDeniedLists()
        {
            var elecom = this.Entity as ElectronicMediumBase;
            if (elecom != null)
            {
                // A job reference removal is recorded for each component before the collection is
                // cleared, because the components can no longer be reached after Clear.
                foreach (var elecomComp in elecom.ElectronicComponentsWhichMediumIsDenied)
                {
                    this.JobTriggeringHandler.RemoveJobReferenceModification(elecomComp, m => m.DeniedMedia, this.Entity.Id);
                }
                elecom.ElectronicComponentsWhichMediumIsDenied.Clear();
            }
        }

        private void DeleteJobs()
        {
            var standardUseElectronicMedium = this.Entity as StandardUseElectronicMedium;

            // Job deletion applies only to standard-use electronic media. Other media are skipped.
            if (standardUseElectronicMedium != null)
            {
                this.JobManager.DeleteAllExistingJobsOfMedium(standardUseElectronicMedium.Id);
            }
        }

        /// <summary>
        /// These two empty hooks let derived classes add status-specific clean-up.
        /// </summary>
        protected virtual void ClearOptions()
        {
            
        }

        protected virtual void RemoveAccessProfiles()
        {
            
        }

        protected void UpdateDepot()
        {
            // The entity's present depot is saved as the old depot before it is overwritten.
            // Reversing these steps would record the new depot as the old one.
            this.UpdateOldDepot(this.Entity.DepotId, this.Entity.DepotPlace);
            this.Entity.DepotId = this.currentDepotId;
            this.Entity.DepotPlace = this.depotPlace;
        }

        protected void UpdatePerson()
        {
            this.UpdateOldPerson(this.Entity.PersonId);
            this.Entity.PersonId = this.currentPersonId;
            // The person entity is resolved from the person list. When the id is null, Person is
            // set to null.
            var currentPerson = this.GetPerson(this.currentPersonId);
            this.Entity.Person = currentPerson == null ? null : currentPerson.Person;
            // The current locking plan is added to the chosen person's locking plans if it is
            // missing, matched by id, so repeated hand-overs do not add it twice.
            var lockingPlan = this.lockingplanManager.GetCurrentLockingplanDetails();
            if (currentPerson != null && currentPerson.Person.LockingPlans.All(lp => lp.Id != lockingPlan.Id))
            {
                currentPerson.Person.LockingPlans.Add(lockingPlan);
            }
        }

        protected void ClearDepot()
        {
            // Unlike UpdateDepot, this records the snapshot values taken in InitializeData rather
            // than the entity's present ones.
            this.UpdateOldDepot(this.originalDepotId, this.originalDepotPlace);
            this.Entity.DepotId = null;
            this.Entity.DepotPlace = null;
        }

        protected void ClearPerson()
        {
            this.UpdateOldPerson(this.originalPersonId);
            this.Entity.PersonId = null;
            this.Entity.Person = null;
            // The current selection is also cleared, so the view model matches the entity after
            // saving.
            this.CurrentPerson = null;
        }

        protected void UpdateOldPerson(int? personIdToBeSaved)
        {
            // A null id is ignored, so clearing an empty slot keeps the earlier history. For
            // example, with an original person of null and OldPersonId 4, OldPersonId stays 4.
            if (personIdToBeSaved != null)
            {
                this.Entity.OldPersonId = personIdToBeSaved;
            }
        }

        protected void UpdateOldDepot(int? depotIdToBeSaved, string depotPlaceToBeSaved)
        {
            // The depot id and the depot place are each saved independently, and only when they
            // are non-null.
            if (depotIdToBeSaved != null)
            {
                this.Entity.OldDepotId = depotIdToBeSaved;
            }
            if (depotPlaceToBeSaved != null)
            {
                this.Entity.OldDepotPlace = depotPlaceToBeSaved;
            }
        }

        protected virtual Medium LoadElectronicMedium(int id, Medium untyped)
        {
            // The StandardUseElectronicMedium test comes first, so that type takes the non-generic
            // load even if it also matches the ElectronicMediumBase test. Any other medium is
            // returned unchanged.
            if (untyped is StandardUseElectronicMedium)
            {
                untyped = this.MediaManager.GetElectronicMediumFullDetails(id);
            }
            else if (untyped is ElectronicMediumBase)
            {
                untyped = this.MediaManager.GetElectronicMediumFullDetails<ElectronicMediumBase>(id);
            }
            return untyped;
        }

        public void InitializeData()
        {
            // The backing fields are set directly, bypassing the setters, so loading does not mark
            // the view model as changed.
            this.currentStatusId = this.Entity.MediumManagementStatusId;
            this.originalPersonId = this.Entity.PersonId;
            this.originalStatusId = this.Entity.MediumManagementStatusId;
            this.originalDepotId = this.Entity.DepotId;
            this.originalDepotPlace = this.Entity.DepotPlace;

            var suggestedPersonId = this.GetSuggestedPersonId();
            // The entity's current depot and place are used first. If there are none, the old ones
            // are suggested, except when the status is Depot or Defect. For example, HandedOver
            // with DepotId null and OldDepotId 3 suggests 3, while Depot with no depot suggests
            // nothing.
            var suggestedDepotId = this.originalDepotId ?? ((this.currentStatusId == MediaManagementStatus.Depot || this.currentStatusId == MediaManagementStatus.Defect) ? null : this.Entity.OldDepotId);
            var suggestedDepotPlace = this.originalDepotPlace ?? ((this.currentStatusId == MediaManagementStatus.Depot || this.currentStatusId == MediaManagementStatus.Defect) ? null : this.Entity.OldDepotPlace);

            // A HandedOver medium without a holder starts with no person. Otherwise the original
            // person or the old person is suggested. For example, Depot with PersonId null and
            // OldPersonId 9 gives 9.
            this.currentPersonId = this.currentStatusId == MediaManagementStatus.HandedOver && this.Entity.PersonId == null ? null : suggestedPersonId;
            this.currentDepotId = suggestedDepotId;
            this.depotPlace = suggestedDepotPlace;

            // The lists are built after the snapshot fields, because the denied-component and
            // status lists read the original status.
            this.InitElecomDeniedOnList();
            this.InitDepotList();
            this.InitPersonList();
            this.InitStatusList();
        }

        public int? GetSuggestedPersonId()
        {
            return this.originalPersonId ?? this.Entity.OldPersonId;
        }

        public PersonItem GetPerson(int? personId)
        {
            if (personId == null)
            {
                return null;
            }
            var nonNullablePersonId = personId.Value;
            // Searches the person list field directly and returns null when the id is not in the
            // list.
            return this.personList.FirstOrDefault(p => p.Id == nonNullablePersonId);
        }

        public void ResetEntity(int id)
        {
            // Electronic media are loaded a second time through LoadElectronicMedium to get their
            // type-specific details before the entity is replaced.
            var medium = this.MediaManager.GetMediumFullDetails(id);
            if (medium is IElectronicMediumBase)
            {
                medium = this.LoadElectronicMedium(id, medium);
            }
            this.SetEntity(medium);
            this.IsThereAnyChange = false;
        }

        public ICollection<IJobModification> JobModifications
        {
            get
            {
                // Exposes the handler's collection itself, so callers see modifications as they
                // are added.
                return this.JobTriggeringHandler.JobModifications;
            }
        }


        public void ClearJobModifications()
        {
            this.JobTriggeringHandler.Clear();
        }
    }
}
