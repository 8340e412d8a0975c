/*
 * Backs the detail form of a person group. It reads edit rights from the current user manager,
 * gates saving on them, and offers a command that saves the group and, on success, sends a message
 * to open the people-assignment dialog for it. SetViewModel records the group and checks whether
 * any people belong to it; the edit-value-changing handler then uses that result to warn that
 * changes affect those people.
 */
using ObroRio.EasyAccess.Data.Model.People;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using System.Diagnostics.CodeAnalysis;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Common.Localization.Presentation.People.PeopleGroups;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using Utility.Logging;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Common.Core.Services;
using System.Windows.Input;
using System.Linq;

namespace ObroRio.EasyAccess.Presentation.People.ViewModels
{
    public class PersonGroupDetailViewModel : DetailViewModel<PersonGroupViewModel, PersonGroup>
    {
        private readonly IPeopleManager peopleManager;
        private ICurrentUserManager currentUserManager;
        private PersonGroupViewModel viewModel;
        private PersonGroup model;
        private bool hasPersonAssigned;
        private bool isEditEnabled;

        public PersonGroupDetailViewModel(ILogger logger, IPeopleManager peopleManager, IInfoBarService infobarService, ICurrentUserManager currentUserManager, IUiServicesFacade uiServices)
            : base(logger, infobarService, uiServices)
        {
            this.peopleManager = peopleManager;

            EditValueChangingCommand = new SafeRelayCommand(OnEditValueChanging, this.Logger);

            SaveAndAssignCommand = new SafeRelayCommand(SaveEntityAndAssign, SaveAndAssignCommandCanExecute);

            this.currentUserManager = currentUserManager;
            // Read once here. Because OnSaveCommandCanExecute includes this flag, both the save
            // and the save-and-assign commands depend on it.
            isEditEnabled = this.currentUserManager.CanExecute(1006);
        }

        private bool SaveAndAssignCommandCanExecute()
        {
            // All four conditions must hold. OnSaveCommandCanExecute already requires
            // isEditEnabled, so save-and-assign needs both the 1006 and 1011 checks to pass.
            return EntityViewModel != null
                && !EntityViewModel.IsEmpty
                && OnSaveCommandCanExecute() &&
                currentUserManager.CanExecute(1011);
        }

        private void SaveEntityAndAssign()
        {
            // OnEndSaveCallback runs after success and failure alike; the dialog message is sent
            // only when the exception is null, and it carries the same EntityViewModel that was
            // saved.
            SaveEntity(ex =>
            {
                OnEndSaveCallback(ex);
                if (ex == null)
                {
                    MessengerInstance.Send(new OpenModalDialogMessage<PersonGroupViewModel>("PersonGroupAssignPeopleDetail", EntityViewModel));
                }
            });

        }

        /// <summary>
        /// Lets the user to edit or not to edit
        /// </summary>
        public bool IsEditEnabled
        {
            get { return isEditEnabled; }
            set
            {
                isEditEnabled = value;
                RaisePropertyChanged(() => IsEditEnabled);
            }
        }

        public ICommand EditValueChangingCommand { get; private set; }

        public ICommand SaveAndAssignCommand { get; private set; }

        public void SetViewModel(PersonGroupViewModel personGroupViewModel)
        {
            viewModel = personGroupViewModel;
            model = viewModel.Entity;
            // hasPersonAssigned stays false until this runs, so edits made before SetViewModel
            // never raise the warning.
            CheckPersonAssignment();
        }


        protected override bool OnSaveCommandCanExecute()
        {
            return base.OnSaveCommandCanExecute() && isEditEnabled;
        }

        /// <summary>
        /// Warns that editing an existing group affects the people assigned to it
        /// </summary>
        void OnEditValueChanging()
        {
            // New groups never warn, whatever hasPersonAssigned holds.
            if (!this.EntityViewModel.IsNew && hasPersonAssigned)
            {
                SetWarning(PeopleGroupsStrings.EditingAffectsPeopleInGroupMessage);
            }
        }

        /// <summary>
        /// Check assigned people at view model loading
        /// </summary>
        private void CheckPersonAssignment()
        {
            hasPersonAssigned = false;
            // Both conditions must hold: a group whose Id is 0 or below stays false even if the
            // query returns people.
            if (peopleManager.GetPeopleForPersonGroup(model.Id, false).Any() && model.Id > 0)
            {
                hasPersonAssigned = true;
            }
        }
    }

}
