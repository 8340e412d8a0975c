/*
 * Backs the person detail dialog. It loads sorted lists of group names, status names and locking
 * plans for the form, and it uses the current user's permissions to decide whether editing and the
 * locking-plan section are available. It also adds a command that saves the person and then opens
 * the media assignment dialog. Groups and locking plans are loaded in the constructor, but
 * statuses are loaded only when InitializeObjects runs, so PersonStatuses is null until then.
 * Saving itself is inherited; this class only narrows when saving is allowed and chains a
 * follow-up dialog onto a successful save.
 */
using GalaSoft.MvvmLight.Command;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.People;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Utility.Logging;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Data.Model.LockingPlans;

namespace ObroRio.EasyAccess.Presentation.People.ViewModels
{
    public sealed class PersonDetailViewModel : DetailViewModel<PersonViewModel, Person>
    {
        /// <summary>
        /// Supplies the id-to-name lookups for groups and statuses that feed the dropdown lists.
        /// </summary>
        private readonly IPeopleManager peopleManager;
        private readonly ICurrentUserManager currentUserManager;
        private readonly ILockingplanManager lockingplanManager;

        public RelayCommand SaveAndAssignCommand { get; private set; }

        public PersonDetailViewModel(ILogger logger, IPeopleManager peopleManager, IInfoBarService infobarService, ICurrentUserManager currentUserManager, ILockingplanManager lockingplanManager, IUiServicesFacade uiServices)
            : base(logger, infobarService, uiServices)
        {
            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            if (peopleManager == null)
            {
                throw new ArgumentNullException("peopleManager");
            }

            this.peopleManager = peopleManager;
            this.currentUserManager = currentUserManager;
            this.lockingplanManager = lockingplanManager;

            // Both flags are read once here and are get-only, so a permission change while the
            // dialog is open does not affect them.
            IsEditEnabled = this.currentUserManager.CanExecute(1001);
            IsLockingPlansVisible = this.currentUserManager.CanExecute(1016);

            SaveAndAssignCommand = new RelayCommand(SaveEntityAndAssign, SaveAndAssignCommandCanExecute);

            InitPersonGroups();
            InitLockingPlans();
        }

        private void SaveEntityAndAssign()
        {
            // The callback first runs the normal end-of-save handling. It opens the assignment
            // dialog for the same person view model only when the save reported no exception, so a
            // failed save keeps the user in this dialog.
            SaveEntity(ex =>
            {
                OnEndSaveCallback(ex);
                if (ex == null)
                {
                    MessengerInstance.Send(new OpenModalDialogMessage<PersonViewModel>("PersonAssignMediaDetail", EntityViewModel));
                }
            });
        }

        private bool SaveAndAssignCommandCanExecute()
        {
            // Enabled only when the entity is set and not empty, the regular save would be enabled
            // (which already requires IsEditEnabled), and the user also passes permission check
            // 1011.
            return EntityViewModel != null && !EntityViewModel.IsEmpty && OnSaveCommandCanExecute() &&
                   currentUserManager.CanExecute(1011);
        }

        public bool IsEditEnabled { get; }
        public bool IsLockingPlansVisible { get; }
        public ObservableCollection<string> PersonGroups { get; private set; }
        public ObservableCollection<string> PersonStatuses { get; private set; }
        public IList<LockingplanItemViewModel> AllLockingPlans { get; private set; }

        public override void InitializeObjects()
        {
            InitPersonStatuses();
        }

        internal void InitializeDataForEdit()
        {
            EntityViewModel.InitializeData();
        }

        protected override bool OnSaveCommandCanExecute()
        {
            // Adds the edit permission to the base conditions, so a user without it cannot save
            // even a valid entity. SaveAndAssignCommand inherits this restriction because it calls
            // this method.
            return base.OnSaveCommandCanExecute() && IsEditEnabled;
        }

        private void InitPersonGroups()
        {
            var groups = peopleManager.GetGroupsIdsAndNames(false);

            // Only the names are kept, sorted alphabetically, and the ids are dropped. For
            // example, {3: "Staff", 1: "Admin"} gives ["Admin", "Staff"], and equal names under
            // different ids appear twice.
            PersonGroups = new ObservableCollection<string>(groups.Values.OrderBy(a => a));
        }

        private void InitLockingPlans()
        {
            // Plans are sorted by LockingplanNumber and each is wrapped once in an item view
            // model. The result is a plain list, so later changes to it raise no collection
            // notifications.
            AllLockingPlans = lockingplanManager.GetAllLockingPlans().OrderBy(lp => lp.LockingplanNumber).Select(lp => new LockingplanItemViewModel(lp)).ToList();
        }

        private void InitPersonStatuses()
        {
            var statuses = peopleManager.GetStatusIdsAndNames(false);

            // Uses the same names-only, alphabetical projection as the groups.
            PersonStatuses = new ObservableCollection<string>(statuses.Values.OrderBy(a => a));
        }
    }
}
