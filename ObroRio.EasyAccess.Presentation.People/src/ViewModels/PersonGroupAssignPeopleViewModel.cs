/*
 * Lets the user move people between two lists for one person group: those returned for the group's
 * Id, and those returned for a null group. InitializeData fills both lists from the people
 * manager. The assign and unassign commands move the currently selected items across, setting each
 * person's GroupId to the group Id or to null as they go. Each move is recorded in a toggling
 * change list, and cancelling the edit asks the people manager to revert every person still in
 * that list. ResetEntity loads a group with details and makes it the edited entity.
 */
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model.People;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace ObroRio.EasyAccess.Presentation.People.ViewModels
{
    public sealed class PersonGroupAssignPeopleViewModel : EditableEntityViewModel<PersonGroup>, IAssignmentViewModel, Common.ViewModels.IResetEntity
    {
        private readonly IPeopleManager peopleManager;
        private BindingList<PersonItem> assignedPersonList;
        private BindingList<PersonItem> unassignedPersonList;
        private BindingList<PersonItem> selectedAssignedPersonList;
        private BindingList<PersonItem> selectedUnassignedPersonList;
        /// <summary>
        /// Holds the items moved an odd number of times since loading; OnCancelEdit reverts only
        /// these, not every item that was ever moved.
        /// </summary>
        private List<PersonItem> changedPersonList;
        /// <summary>
        /// Set to true by every assign or unassign, even when later moves cancel earlier ones, and
        /// never set back to false in this class.
        /// </summary>
        private bool isThereAnyChange;
        int selectedAssignedPersonListFocusedRowHandle;
        int selectedUnassignedPersonListFocusedRowHandle;

        public string PersonGroupName { get { return Entity.Name; } }
        public string PersonGroupDescription { get { return Entity.Name; } }

        public BindingList<PersonItem> AssignedPersonList
        {
            get
            {
                return assignedPersonList;
            }
            set
            {
                Set(() => AssignedPersonList, ref assignedPersonList, value);
            }
        }


        public BindingList<PersonItem> UnassignedPersonList
        {
            get
            {
                return unassignedPersonList;
            }
            set
            {
                Set(() => UnassignedPersonList, ref unassignedPersonList, value);
            }
        }

        public BindingList<PersonItem> SelectedAssignedPersonList
        {
            get
            {
                return selectedAssignedPersonList;
            }
            set
            {
                Set(() => SelectedAssignedPersonList, ref selectedAssignedPersonList, value);
            }
        }


        public BindingList<PersonItem> SelectedUnassignedPersonList
        {
            get
            {
                return selectedUnassignedPersonList;
            }
            set
            {
                Set(() => SelectedUnassignedPersonList, ref selectedUnassignedPersonList, value);
            }
        }

        public bool IsThereAnyChange
        {
            get { return isThereAnyChange; }
            private set
            {
                isThereAnyChange = value;
                RaisePropertyChanged(() => IsThereAnyChange);
            }
        }

        public int SelectedAssignedPersonListFocusedRowHandle
        {
            get
            {
                return selectedAssignedPersonListFocusedRowHandle;
            }
            set
            {
                selectedAssignedPersonListFocusedRowHandle = value;
                RaisePropertyChanged(() => SelectedAssignedPersonListFocusedRowHandle);
            }
        }

        public int SelectedUnassignedPersonListFocusedRowHandle
        {
            get
            {
                return selectedUnassignedPersonListFocusedRowHandle;
            }
            set
            {
                selectedUnassignedPersonListFocusedRowHandle = value;
                RaisePropertyChanged(() => SelectedUnassignedPersonListFocusedRowHandle);
            }
        }

        public PersonGroupAssignPeopleViewModel(IPeopleManager peopleManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServicesFacade)
            : base(peopleManager.GroupManipulator, unitOfWork, uiServicesFacade, null)
        {
            if (peopleManager == null)
                throw new ArgumentNullException("peopleManager");

            assignedPersonList = new BindingList<PersonItem>();
            unassignedPersonList = new BindingList<PersonItem>();
            selectedAssignedPersonList = new BindingList<PersonItem>();
            selectedUnassignedPersonList = new BindingList<PersonItem>();
            changedPersonList = new List<PersonItem>();
            this.peopleManager = peopleManager;

        }

        SafeRelayCommand assignPersonCommand;
        public ICommand AssignPersonCommand
        {
            get
            {
                // Built on first read and then cached; it can execute only while at least one
                // unassigned item is selected.
                return assignPersonCommand ?? (assignPersonCommand = new SafeRelayCommand(
                    AssignPerson,
                    () => { return SelectedUnassignedPersonList.Count > 0; }));

            }
        }

        SafeRelayCommand unassignPersonCommand;
        public ICommand UnassignPersonCommand
        {
            get
            {
                // Same pattern as AssignPersonCommand, but enabled by a non-empty selection of
                // assigned items.
                return unassignPersonCommand ?? (unassignPersonCommand = new SafeRelayCommand(
                    UnassignPerson,
                    () => { return SelectedAssignedPersonList.Count > 0; }));

            }
        }

        /// <summary>
        /// Appends to the lists the constructor creates empty, wrapping each Person in a new
        /// PersonItem; the first query passes the group Id and the second passes null.
        /// </summary>
        private void InitPersonList()
        {
            // list of people assigned to selected person group:
            foreach (Person p in peopleManager.GetPeopleForPersonGroup(Id, false))
            {
                AssignedPersonList.Add(new PersonItem(p));
            }

            // list of people which can be assigned to selected person group:
            foreach (Person p in peopleManager.GetPeopleForPersonGroup(null, false))
            {
                UnassignedPersonList.Add(new PersonItem(p));
            }
        }

        void AssignPerson()
        {
            IsThereAnyChange = true;
            // Snapshot of the selection, so the loop walks a fixed set while items leave
            // unassignedPersonList; the selection list itself is emptied after the loop.
            List<PersonItem> selectedPersons = SelectedUnassignedPersonList.ToList();
            IList<BindingList<PersonItem>> bindingLists = new List<BindingList<PersonItem>>();
            bindingLists.Add(assignedPersonList);
            bindingLists.Add(unassignedPersonList);
            // optimization: we postpone events to dragging performance
            using (new BindingListEventsPostponer<PersonItem>(bindingLists))
            {
                foreach (PersonItem p in selectedPersons)
                {
                    // The GroupId on the Person is the change that gets kept or reverted; moving
                    // the item between lists only mirrors it.
                    p.Person.GroupId = Id;
                    unassignedPersonList.Remove(p);
                    assignedPersonList.Add(p);
                    TrackChangedPerson(p);
                }
            }

            // Selection and focused handle are reset together, so the command's CanExecute turns
            // false until the user selects again.
            SelectedUnassignedPersonList.Clear();
            SelectedUnassignedPersonListFocusedRowHandle = -1;
        }

        protected override void OnCancelEdit()
        {
            // Base cancel runs first, then each tracked person is reverted. A person moved and
            // then moved back is no longer tracked and is not reverted, because the second move
            // has already set its GroupId again.
            base.OnCancelEdit();
            foreach (var item in changedPersonList)
            {
                peopleManager.RevertChanges(item.Person);
            }

        }
        void UnassignPerson()
        {
            IsThereAnyChange = true;
            List<PersonItem> selectedPersons = SelectedAssignedPersonList.ToList();
            IList<BindingList<PersonItem>> bindingLists = new List<BindingList<PersonItem>>();
            bindingLists.Add(assignedPersonList);
            bindingLists.Add(unassignedPersonList);
            // optimization: we postpone events to dragging performance
            using (new BindingListEventsPostponer<PersonItem>(bindingLists))
            {
                foreach (PersonItem p in selectedPersons)
                {
                    // Mirror of AssignPerson: GroupId becomes null and the item goes to the
                    // unassigned list, with the same snapshot and reset steps.
                    p.Person.GroupId = null;
                    assignedPersonList.Remove(p);
                    unassignedPersonList.Add(p);
                    TrackChangedPerson(p);
                }
            }

            SelectedAssignedPersonList.Clear();
            SelectedAssignedPersonListFocusedRowHandle = -1;
        }

        /// <summary>
        /// Toggles membership by List.Contains. For example, assign P adds it, unassign P removes
        /// it, and assigning P again adds it back, so after three moves P is tracked once.
        /// </summary>
        private void TrackChangedPerson(PersonItem changedPerson)
        {
            if (changedPersonList.Contains(changedPerson))
            {
                changedPersonList.Remove(changedPerson);
            }
            else
            {
                changedPersonList.Add(changedPerson);
            }
        }

        public void InitializeData()
        {
            InitPersonList();
        }

        public void ResetEntity(int id)
        {
            // Replaces the edited entity with a freshly loaded group for the given id; the person
            // lists are not touched here.
            var personGroup = peopleManager.GetPersonGroupWithDetails(id);
            SetEntity(personGroup);
        }
    }
}
