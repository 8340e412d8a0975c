/*
 * Represents one person group as an editable grid row with an expandable list of its members. Name
 * and Description write straight to the entity and are validated when they change. The People
 * collection is filled only on demand. ExpandDetails and RefreshExpandedDetails start a load
 * through the dispatcher service that builds one PersonViewModel per member, and CollapseDetails
 * clears the list. While a load runs, the IsBusy flag causes expand and collapse requests to be
 * refused through ExpandHelper. ResetEntity reloads the group with its details by id.
 */
using Autofac;
using DevExpress.Xpf.Grid;
using ObroRio.EasyAccess.Common.Core.Attributes;
using ObroRio.EasyAccess.Common.Localization.Presentation.People.PeopleGroups;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.People;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using ObroRio.EasyAccess.Common.Core.Services;

namespace ObroRio.EasyAccess.Presentation.People.ViewModels
{
    public class PersonGroupViewModel : CreateEntityViewModel<PersonGroup>, IEntityViewModelWithDetails<PersonGroup>, IResetEntity
    {
        private readonly IPeopleManager peopleManager;
        private readonly IMediaManager mediaManager;
        private readonly ICurrentUserManager currentUserManager;
        private readonly IJobManager jobManager;
        /// <summary>
        /// Passed on unchanged to every member view model created by CreateEmptyPersonViewModel.
        /// </summary>
        private readonly ILifetimeScope scope;

        public PersonGroupViewModel(IPeopleManager peopleManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices, IMediaManager mediaManager, ICurrentUserManager currentUserManager, IJobManager jobManager, ILifetimeScope scope, ViewModelParameters viewModelParameters = null)
            : base(peopleManager.GroupManipulator, unitOfWork, uiServices, viewModelParameters)
        {
            if (peopleManager == null)
            {
                throw new ArgumentNullException("peopleManager");
            }
            if (mediaManager == null)
            {
                throw new ArgumentNullException("mediaManager");
            }
            this.peopleManager = peopleManager;
            this.mediaManager = mediaManager;
            this.currentUserManager = currentUserManager;
            this.jobManager = jobManager;
            this.scope = scope;

            // Starts with an empty collection, so People is non-null until CollapseDetails sets it
            // to null.
            people = new ObservableCollection<PersonViewModel>();
        }

        #region Master-Detail

        /// <summary>
        /// Set to true once a load finishes, whether it succeeded or failed, and set back to false
        /// only by CollapseDetails; RefreshExpandedDetails checks it.
        /// </summary>
        public bool IsExpanded { get; private set; }

        #endregion

        #region Detail collections

        private ObservableCollection<PersonViewModel> people;

        #endregion

        #region Grid cell properties

        public string Name
        {
            get { return Entity.Name; }
            set
            {
                // Returning early for an unchanged value skips both validation and the change
                // notification.
                if (Entity.Name == value)
                    return;

                Entity.Name = value;
                // Validation runs before the change notification, so listeners see the validation
                // state for the new value.
                Validate(() => Name, p => p.Name);
                RaisePropertyChanged(() => Name);
            }
        }

        public string Description
        {
            get { return Entity.Description; }
            set
            {
                if (Entity.Description == value)
                    return;

                Entity.Description = value;
                Validate(() => Description, p => p.Description);
                RaisePropertyChanged(()=> Description);
            }
        }

        [NoRaisePropertyChangeOnValidate]
        public ObservableCollection<PersonViewModel> People
        {
            get
            {
                return people;
            }
            // Unlike Name and Description, this setter has no equality check and always raises a
            // change notification, even when it is set to null on collapse.
            set
            {
                people = value;
                RaisePropertyChanged(() => People);
            }
        }

        #endregion

        #region Methods
        #region Data

        public void ExpandDetails(RowAllowEventArgs args = null, Action doneCallback = null)
        {
            // Refusing while busy means a second expand cannot start an overlapping load.
            if (IsBusy)
            {
                ExpandHelper.RefuseExpandAction(args, doneCallback);
                return;
            }

            if (args != null)
            {
                // The grid row is allowed to expand immediately; members arrive later through the
                // load's continuation.
                args.Allow = true;
                args.Handled = true;
            }

            LoadDetailsAsync(doneCallback);
        }

        private void LoadDetailsAsync(Action doneCallback = null)
        {
            // IsBusy is cleared again in the success continuation and in OnLoadDetailFailed, which
            // keeps the busy guard from locking the row permanently after a single load.
            IsBusy = true;
            UiServices.DispatcherService.RunAsyncAndContinue(LoadPeople,
               peopleForGroup =>
               {
                   // An empty group gives an empty collection here, not null.
                   People = new ObservableCollection<PersonViewModel>(peopleForGroup);
                   IsExpanded = true;
                   IsBusy = false;
               }, OnLoadDetailFailed, doneCallback);
        }

        void OnLoadDetailFailed(Exception e)
        {
            IsBusy = false;
            // IsExpanded is also set after a failure, so the row counts as expanded and a later
            // RefreshExpandedDetails will retry the load.
            IsExpanded = true;
            MessengerInstance.Send(OpenInfoBarMessage.CreateError(PeopleGroupsStrings.PeopleGroupDetailsLoadFailedInfoBarMessage));
        }

        public void RefreshExpandedDetails(Action doneCallback = null)
        {
            // Refreshing a collapsed row does not load anything; the request is handed to
            // ExpandHelper as a refusal.
            if (!IsExpanded)
            {
                ExpandHelper.RefuseExpandAction(null, doneCallback);
                return;
            }
            LoadDetailsAsync(doneCallback);
        }


        public void CollapseDetails(RowAllowEventArgs args)
        {
            if (IsBusy)
            {
                ExpandHelper.RefuseExpandAction(args);
                return;
            }
            
            People = null;
            IsExpanded = false;

            // Unlike ExpandDetails, this method uses args without a null check, so callers must
            // always pass one.
            args.Allow = true;
            args.Handled = true;
        }

        private ICollection<PersonViewModel> LoadPeople()
        {
            // Asks the manager for this group's members by the current entity Id.
            var peopleForGroup = peopleManager.GetPeopleForPersonGroup(Id, true);

            var allPeopleInPeopleGroup = new List<PersonViewModel>();

            foreach (var person in peopleForGroup)
            {
                // Each member gets a new view model that shares this group's managers, unit of
                // work and lifetime scope, and that view model's entity is then set to the loaded
                // person.
                var personViewModel = CreateEmptyPersonViewModel();
                personViewModel.SetEntity(person);

                allPeopleInPeopleGroup.Add(personViewModel);
            }

            return allPeopleInPeopleGroup;
        }

        private PersonViewModel CreateEmptyPersonViewModel()
        {
            return new PersonViewModel(peopleManager, UnitOfWork, UiServices, mediaManager, currentUserManager, jobManager, scope);
        }

        public void ResetEntity(int id)
        {
            // Reloads the group by id, including its details, and replaces the current entity with
            // it.
            var entity = peopleManager.GetPersonGroupWithDetails(id);
            SetEntity(entity);
        }
        #endregion
        #endregion
    }
}
