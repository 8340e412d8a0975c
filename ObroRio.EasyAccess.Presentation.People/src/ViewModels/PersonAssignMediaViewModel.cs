/*
 * Lets a user move access media between a person's assigned list and a pool of unassigned media,
 * then writes the result back when editing ends. InitializeData loads both lists through the
 * people manager, AssignMedium and UnassignMedium move selected items between the two
 * BindingLists, and OnEndEdit hands the final split to the people manager, then ends editing on
 * the person and on each medium whose assignment changed. OriginalAssignedMediaList keeps the
 * loaded state so that changed media can be found by Id. The selection lists are filled by the
 * bound view and decide whether the two commands can run.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using JetBrains.Annotations;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model.People;
using Utility.Logging;
using ObroRio.EasyAccess.Common.Core.Services;

namespace ObroRio.EasyAccess.Presentation.People.ViewModels
{
    /// <summary>
    /// The class is marked for the Standard, Focus, FocusPro and Foreign philosophies.
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard,
                        Philosophy.Focus,
                        Philosophy.FocusPro,
                        Philosophy.Foreign)]
    public sealed class PersonAssignMediaViewModel : EditableEntityViewModel<Person>, IAssignmentViewModel, IResetEntity
    {
        private readonly IPeopleManager peopleManager;
        private readonly IMediaManager mediaManager;
        /// <summary>
        /// The current user manager and the locking plan manager are used only in OnEndEdit, to add
        /// the current locking plan to the person.
        /// </summary>
        private readonly ICurrentUserManager currentUserManager;
        private readonly ILockingplanManager lockingplanManager;
        private readonly ILogger logger;

        /// <summary>
        /// These lists are created empty in the constructor and later replaced as whole objects by
        /// InitMediumList, so the view has to bind through the properties, whose setters raise
        /// change notification.
        /// </summary>
        private BindingList<MediumItemViewModel> assignedMediumList;
        private BindingList<MediumItemViewModel> unassignedMediumList;
        private BindingList<MediumItemViewModel> selectedAssignedMediumList;
        private BindingList<MediumItemViewModel> selectedUnassignedMediumList;
        private SafeRelayCommand assignMediumCommand;
        private SafeRelayCommand unassignMediumCommand;
        private bool isThereAnyChange;
        private int selectedAssignedMediumListFocusedRowHandle;
        private int selectedUnassignedMediumListFocusedRowHandle;

        public PersonAssignMediaViewModel([NotNull] IPeopleManager peopleManager,
                                          [NotNull] IMediaManager mediaManager,
                                          IUnitOfWorkService unitOfWork,
                                          IUiServicesFacade uiServicesFacade,
                                          ICurrentUserManager currentUserManager,
                                          ILockingplanManager lockingplanManager,
                                          [NotNull] ILogger logger,
                                          ViewModelParameters viewModelParameters = null)
            : base(peopleManager.PersonManipulator, unitOfWork, uiServicesFacade, viewModelParameters)
        {
            if (peopleManager == null)
                throw new ArgumentNullException(nameof(peopleManager));
            if (mediaManager == null)
                throw new ArgumentNullException(nameof(mediaManager));

            this.unassignedMediumList = new BindingList<MediumItemViewModel>();
            this.assignedMediumList = new BindingList<MediumItemViewModel>();
            this.selectedAssignedMediumList = new BindingList<MediumItemViewModel>();
            this.selectedUnassignedMediumList = new BindingList<MediumItemViewModel>();
            // OriginalAssignedMediaList starts empty, so if OnEndEdit runs before any load, every
            // assigned medium counts as added.
            this.OriginalAssignedMediaList = new List<MediumItemViewModel>();

            this.logger = logger;
            this.peopleManager = peopleManager;
            this.mediaManager = mediaManager;
            this.currentUserManager = currentUserManager;
            this.lockingplanManager = lockingplanManager;
        }

        /// <summary>
        /// Built by interpolation, so a null part shows as empty text: FirstName "Ana" with a null
        /// LastName gives "Ana " with a trailing space.
        /// </summary>
        public string PersonFullName => $"{this.Entity.FirstName} {this.Entity.LastName}";
        public BindingList<MediumItemViewModel> AssignedMediaList
        {
            get => this.assignedMediumList;
            set => this.Set(() => this.AssignedMediaList, ref this.assignedMediumList, value);
        }

        public BindingList<MediumItemViewModel> UnassignedMediaList
        {
            get => this.unassignedMediumList;
            set => this.Set(() => this.UnassignedMediaList, ref this.unassignedMediumList, value);
        }

        public BindingList<MediumItemViewModel> SelectedAssignedMediumList
        {
            get => this.selectedAssignedMediumList;
            set => this.Set(() => this.SelectedAssignedMediumList, ref this.selectedAssignedMediumList, value);
        }

        public BindingList<MediumItemViewModel> SelectedUnassignedMediumList
        {
            get => this.selectedUnassignedMediumList;
            set => this.Set(() => this.SelectedUnassignedMediumList, ref this.selectedUnassignedMediumList, value);
        }

        /// <summary>
        /// Change notification is raised on every set, with no equality check here.
        /// </summary>
        public int SelectedAssignedMediumListFocusedRowHandle
        {
            get => this.selectedAssignedMediumListFocusedRowHandle;
            set
            {
                this.selectedAssignedMediumListFocusedRowHandle = value;
                this.RaisePropertyChanged(() => this.SelectedAssignedMediumListFocusedRowHandle);
            }
        }

        public int SelectedUnassignedMediumListFocusedRowHandle
        {
            get => this.selectedUnassignedMediumListFocusedRowHandle;
            set
            {
                this.selectedUnassignedMediumListFocusedRowHandle = value;
                this.RaisePropertyChanged(() => this.SelectedUnassignedMediumListFocusedRowHandle);
            }
        }

        /// <summary>
        /// Every assign or unassign sets this to true, and nothing in this class sets it back to
        /// false, so moving a medium and then moving it back still reports a change.
        /// </summary>
        public bool IsThereAnyChange
        {
            get => this.isThereAnyChange;
            private set
            {
                this.isThereAnyChange = value;
                this.RaisePropertyChanged(() => this.IsThereAnyChange);
            }
        }
        /// <summary>
        /// Holds a separate set of item objects from AssignedMediaList, so OnEndEdit matches the
        /// two by Id rather than by reference.
        /// </summary>
        public List<MediumItemViewModel> OriginalAssignedMediaList { get; private set; }

        /// <summary>
        /// Created once, on first read; it can execute only while at least one unassigned medium is
        /// selected.
        /// </summary>
        public ICommand AssignMediumCommand => this.assignMediumCommand ??
                                               (this.assignMediumCommand =
                                                   new SafeRelayCommand(this.AssignMedium,
                                                                        () => this.SelectedUnassignedMediumList.Count > 0));

        /// <summary>
        /// Likewise created once, and enabled only while at least one assigned medium is selected.
        /// </summary>
        public ICommand UnassignMediumCommand => this.unassignMediumCommand ??
                                                 (this.unassignMediumCommand =
                                                     new SafeRelayCommand(this.UnassignMedium,
                                                                          () => this.SelectedAssignedMediumList.Count > 0));

        /// <summary>
        /// Exceptions are logged and swallowed, so the error callback in InitializeData never sees
        /// them. A failure after the clear leaves the lists empty, or leaves only the assigned list
        /// filled.
        /// </summary>
        private void InitMediumList()
        {
            try
            {
                this.AssignedMediaList.Clear();
                this.UnassignedMediaList.Clear();

                // The query is deferred, so each ToList below calls the people manager again and
                // builds new item objects; the two resulting lists share Ids but not instances.
                var assignedMediumList =
                    this.peopleManager.GetMediaWithDetailsInCurrentLockingPlanForPerson(this.Id)
                        .Select(medium => new MediumItemViewModel(medium, this.mediaManager));

                this.AssignedMediaList = new BindingList<MediumItemViewModel>(assignedMediumList.ToList());
                this.OriginalAssignedMediaList = new List<MediumItemViewModel>(assignedMediumList.ToList());

                // Passing null asks for media with no person; only those with status Delivered or
                // Depot are offered for assignment.
                var unassignedMediumList =
                    this.peopleManager.GetMediaWithDetailsInCurrentLockingPlanForPerson(null)
                        .Where(p => p.MediumManagementStatusId == Data.Model.Media.MediaManagementStatus.Delivered ||
                                    p.MediumManagementStatusId == Data.Model.Media.MediaManagementStatus.Depot)
                        .ToList().Select(medium => new MediumItemViewModel(medium, this.mediaManager));
                this.UnassignedMediaList = new BindingList<MediumItemViewModel>(unassignedMediumList.ToList());
            }
            catch (Exception exception)
            {
                this.logger.Error(exception, "InitMediumList failed");
            }
        }

        protected override void OnEndEdit()
        {
            // The base ending runs first; after that come the person's locking plans and the media
            // assignment.
            base.OnEndEdit();
            var currentLockingplanId = this.currentUserManager.GetCurrentLockingplanId();

            // kendisine atadığı çalışanın mevcut lockingplan'ını da eklesin.
            if (this.AssignedMediaList.Count > 0 && this.Entity.LockingPlans.All(lp => lp.Id != currentLockingplanId))
            {
                // The plan is added only when the person keeps at least one medium and none of the
                // person's locking plans has the current Id. The added object comes from the
                // locking plan manager, not from the Id read above.
                this.Entity.LockingPlans.Add(this.lockingplanManager.GetCurrentLockingplanDetails());
            }

            // Both sequences are lazy projections to the underlying media, evaluated when
            // ResolveMediaAssignment reads them, so they reflect the lists at that moment.
            var notAssignedMedia = this.UnassignedMediaList.Select(mi => mi.Medium);
            var assignedMedia = this.AssignedMediaList.Select(mi => mi.Medium);
            this.peopleManager.ResolveMediaAssignment(this.Entity, assignedMedia, notAssignedMedia);
            // The person is ended before the individual media, so each medium's EndEdit follows
            // the assignment resolution.
            this.peopleManager.EndEdit(this.Entity);

            // Added media are those whose Id is not in the original list. For example, original
            // Ids {1, 2} and current Ids {2, 3} end edit on medium 3 here and on medium 1 in the
            // next loop, while medium 2 is left untouched. ToArray collects the whole set before
            // the first EndEdit call.
            foreach (var addedMedium in this.AssignedMediaList
                                            .Where(a => this.OriginalAssignedMediaList
                                                            .All(o => o.Id != a.Id))
                                            .Select(a => a.Medium)
                                            .ToArray())
            {
                this.mediaManager.EndEdit(addedMedium);
            }

            // Removed media are the reverse case: an Id that was loaded as assigned and is no
            // longer in AssignedMediaList.
            foreach (var removedMedium in this.OriginalAssignedMediaList
                                              .Where(o => this.AssignedMediaList
                                                              .All(a => a.Id  != o.Id))
                                              .Select(o => o.Medium)
                                              .ToArray())
            {
                this.mediaManager.EndEdit(removedMedium);
            }
        }

        /// <summary>
        /// Runs from AssignMediumCommand, moving each selected unassigned medium to the assigned
        /// list.
        /// </summary>
        private void AssignMedium()
        {
            this.IsThereAnyChange = true;
            // The selection is copied first because the loop changes the lists and the selection
            // is cleared afterwards.
            var selectedMediumList = this.SelectedUnassignedMediumList.ToList();

            // Both lists change inside one BindingListEventsPostponer scope, which is disposed
            // before the selection is cleared.
            using (new BindingListEventsPostponer<MediumItemViewModel>(new List<BindingList<MediumItemViewModel>>
                                                                           {this.assignedMediumList, this.unassignedMediumList}))
            {
                foreach (var selectedMedium in selectedMediumList)
                {
                    this.unassignedMediumList.Remove(selectedMedium);
                    this.assignedMediumList.Add(selectedMedium);
                }
            }

            this.SelectedUnassignedMediumList.Clear();
            // The focused row handle is reset to -1 together with the emptied selection.
            this.SelectedUnassignedMediumListFocusedRowHandle = -1;
        }

        /// <summary>
        /// Mirror of AssignMedium, moving the selected items from the assigned list back to the
        /// unassigned pool.
        /// </summary>
        private void UnassignMedium()
        {
            this.IsThereAnyChange = true;
            var selectedMediumList = this.SelectedAssignedMediumList.ToList();

            using (new BindingListEventsPostponer<MediumItemViewModel>(new List<BindingList<MediumItemViewModel>>
                                                                           {this.assignedMediumList, this.unassignedMediumList}))
            {
                foreach (var selectedMedium in selectedMediumList)
                {
                    this.assignedMediumList.Remove(selectedMedium);
                    this.unassignedMediumList.Add(selectedMedium);
                }
            }
          
            this.SelectedAssignedMediumList.Clear();
            this.SelectedAssignedMediumListFocusedRowHandle = -1;
        }

        /// <summary>
        /// IsBusy is set before the load is handed to RunAsyncAndContinue, and both the success
        /// callback and the error callback clear it.
        /// </summary>
        public void InitializeData()
        {
            this.IsBusy = true;
            this.UiServices.DispatcherService.RunAsyncAndContinue(this.InitMediumList, () => { this.IsBusy = false; },
                e => { this.IsBusy = false; });
        }

        /// <summary>
        /// Replaces the edited person with a freshly loaded one; the media lists are not reloaded
        /// here and need InitializeData.
        /// </summary>
        public void ResetEntity(int id)
        {
            var person = this.peopleManager.GetPersonWithDetails(id);
            this.SetEntity(person);
        }
    }
}
