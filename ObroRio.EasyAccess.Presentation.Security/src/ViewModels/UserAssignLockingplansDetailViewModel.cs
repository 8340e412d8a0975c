/*
 * Drives the dialog that moves locking plans between a user's unassigned and assigned lists,
 * working on the UserAssignLockingplansViewModel exposed as EntityViewModel. The assign and
 * unassign commands first run a four-eyes check through EntityViewModel.IsValidUnassignment and
 * stop with a warning at the first failure. Otherwise they move each selected item between the two
 * binding lists, update the user entity's UnblockedLockingPlans, and recompute its
 * HasAllLockingPlanPermission flag. Validation results go to the info bar, and a successful save
 * also broadcasts which user's assignments changed.
 */
namespace ObroRio.EasyAccess.Presentation.Security.ViewModels
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Input;

    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Users;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Data.DataLayer;
    using ObroRio.EasyAccess.Data.Model.LockingPlans;
    using ObroRio.EasyAccess.Data.Model.Security;
    using ObroRio.EasyAccess.Presentation.Common.Commands;
    using ObroRio.EasyAccess.Presentation.Common.Messages;
    using ObroRio.EasyAccess.Presentation.Common.Utils;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    using Utility.Logging;

    public class UserAssignLockingplansDetailViewModel : DetailViewModel<UserAssignLockingplansViewModel, User>
    {
        /// <summary>
        /// Optional; when no manager is passed it stays null and the current-user fields below are
        /// left unset.
        /// </summary>
        private readonly ICurrentUserManager container;

        /// <summary>
        /// Holds the raw id text; the CurrentUserId getter wraps it in the localized label.
        /// </summary>
        private string currentUserId;

        private string currentUserName;

        /// <summary>
        /// The container argument may be null; only the command wiring runs unconditionally.
        /// </summary>
        public UserAssignLockingplansDetailViewModel(
            ILogger logger, 
            IInfoBarService infobarService, 
            ICurrentUserManager container,
            IUiServicesFacade uiServices)
            : base(logger, infobarService, uiServices)
        {
            if (container != null)
            {
                this.container = container;
            }

            // Commands
            this.AssignLockingplanCommand = new SafeRelayCommand(this.AssignLockingPlan, this.AssignCommandCanExecute);
            this.UnAssignLockingplanCommand = new SafeRelayCommand(this.UnAssignLockingPlan, this.UnassignCommandCanExecute);

            // Fill Current User
            ICurrentUserManager currentUserContainer = this.container;

            if (currentUserContainer != null)
            {
                // Stores the invariant-culture id text, e.g. id 42 becomes "42", which the getter
                // later formats with UsersStrings.UserIdLabel.
                this.CurrentUserId = currentUserContainer.GetCurrentUserId().ToString(CultureInfo.InvariantCulture);
                // Joins first and last name with one space, e.g. "Ana" and "Silva" become "Ana
                // Silva".
                this.CurrentUserName = string.Format(
                    "{0} {1}", 
                    currentUserContainer.GetCurrentUserFirstName(), 
                    currentUserContainer.GetCurrentUserLastName());
            }
        }
        
        /// <summary>
        /// Computed on every read from the selected user's name; no change notification is raised
        /// for it.
        /// </summary>
        public string DialogTitle
        {
            get
            {
                return string.Format(UsersStrings.AssignLockingPlansToUserTitle, this.SelectedUserName);
            }
        } 

        /// <summary>
        /// Reads return the formatted label while writes store the plain value, so assigning a read
        /// value back would wrap it in the label a second time.
        /// </summary>
        public string CurrentUserId
        {
            get
            {
                return string.Format(UsersStrings.UserIdLabel, this.currentUserId);
            }

            set
            {
                this.Set(() => this.CurrentUserId, ref this.currentUserId, value);
            }
        }

        public string CurrentUserName
        {
            get
            {
                return this.currentUserName;
            }

            set
            {
                this.Set(() => this.CurrentUserName, ref this.currentUserName, value);
            }
        }

        public string SelectedUserId
        {
            get
            {
                // Read from EntityViewModel.User, so the entity must be set before this is bound.
                return string.Format(UsersStrings.UserIdLabel, this.EntityViewModel.User.Id);
            }
        }

        public string SelectedUserName
        {
            get
            {
                return string.Format("{0} {1}", 
                    this.EntityViewModel.User.FirstName, 
                    this.EntityViewModel.User.LastName);
            }
        }

        /// <summary>
        /// Runs base validation first. On success it clears any earlier warning; on failure it
        /// shows the entity's ErrorInfo.Error text as a warning. Either way the base result is
        /// returned unchanged.
        /// </summary>
        public override bool Validate()
        {
            bool valid = base.Validate();
            if (valid)
            {
                base.InfoBar.ClearInfoBar();
                return valid;
            }

            base.InfoBar.SetWarning(this.EntityViewModel.ErrorInfo.Error);
            return valid;
        }

        protected override void SendCloseMessageOnSave()
        {
            base.SendCloseMessageOnSave();

            // Sent after the base close handling so listeners can refresh the assignment data for
            // this user id.
            base.MessengerInstance.Send(new UserLockingplansAssignmentUpdatedMessage(this.EntityViewModel.User.Id));
        }

        public ICommand AssignLockingplanCommand { get; private set; }

        public ICommand UnAssignLockingplanCommand { get; private set; }

        /// <summary>
        /// Runs as AssignLockingplanCommand and, if the check passes, moves the selected items from
        /// unassigned to assigned.
        /// </summary>
        private void AssignLockingPlan()
        {
            bool badResult = false;
            base.InfoBar.ClearInfoBar();

            // True when the user currently has no assigned plans; this value is passed as the flag
            // to every check below.
            var isAssignableLockingPlansEmpty = !this.EntityViewModel.AssignedLockingplans.Any();

            // Checks every plan that will remain unassigned, i.e. the unassigned list minus the
            // selected ones, materialized before iterating.
            foreach (LockingplanItemViewModel lockingPlan in 
                this.EntityViewModel.UnassignedLockingplans.Except(this.EntityViewModel.SelectedUnassignedLockingplans).ToList())
            {
                // The first rejected plan sets the warning and ends the loop, and the early return
                // below leaves the lists and the selection untouched.
                if (!this.EntityViewModel.IsValidUnassignment(lockingPlan.Lockingplan, isAssignableLockingPlansEmpty))
                {
                    base.InfoBar.SetWarning(ErrorMessages.FourEyesRuleViolationOnUnassign);
                    badResult = true;
                    break;
                }
            }

            if (badResult)
            {
                return;
            }

            // Both lists that change are handed to the postponer, which the using block disposes
            // once every move is done.
            var dataLists = new List<BindingList<LockingplanItemViewModel>>();
            dataLists.Add(this.EntityViewModel.UnassignedLockingplans);
            dataLists.Add(this.EntityViewModel.AssignedLockingplans);

            using (new BindingListEventsPostponer<LockingplanItemViewModel>(dataLists))
            {
                foreach (LockingplanItemViewModel selectedUnassignedLockingplan in this.EntityViewModel.SelectedUnassignedLockingplans.ToArray())
                {
                    // Items without a Lockingplan are skipped and stay in the unassigned list,
                    // though the selection is still cleared below.
                    if (selectedUnassignedLockingplan.Lockingplan != null)
                    {
                        this.EntityViewModel.UnassignedLockingplans.Remove(selectedUnassignedLockingplan);
                        this.EntityViewModel.AssignedLockingplans.Add(selectedUnassignedLockingplan);
                        
                        // Keeps the entity in step with the visible lists; OnCancelEdit in the
                        // entity view model restores this collection from its snapshot.
                        this.EntityViewModel.Entity.UnblockedLockingPlans.Add(selectedUnassignedLockingplan.Lockingplan);
                        
                        // Recomputed after each move; after the first assignment the collection is
                        // non-empty, so the flag becomes false.
                        this.CheckHasAllLockingplanPermission(this.EntityViewModel.Entity);
                    }
                }
            }

            this.EntityViewModel.SelectedUnassignedLockingplans.Clear();
        }

        /// <summary>
        /// Mirrors AssignLockingPlan for SelectedAssignedLockingplans. Here the check runs on each
        /// selected plan with true as the flag, rather than on the plans that stay behind.
        /// </summary>
        private void UnAssignLockingPlan()
        {
            base.InfoBar.ClearInfoBar();

            var badResult = false;
            foreach (LockingplanItemViewModel assignedLockingplan in this.EntityViewModel.SelectedAssignedLockingplans.ToList())
            {
                if (!this.EntityViewModel.IsValidUnassignment(assignedLockingplan.Lockingplan, true))
                {
                    this.InfoBar.SetWarning(ErrorMessages.FourEyesRuleViolationOnUnassign);
                    badResult = true;
                    break;
                }
            }

            // Items move only when every check passed; unlike assign, the selection below is
            // cleared even when a warning was shown.
            if (!badResult)
            {
                var dataLists = new List<BindingList<LockingplanItemViewModel>>();
                dataLists.Add(this.EntityViewModel.UnassignedLockingplans);
                dataLists.Add(this.EntityViewModel.AssignedLockingplans);

                using (new BindingListEventsPostponer<LockingplanItemViewModel>(dataLists))
                {
                    foreach (LockingplanItemViewModel selectedAssignedPlant in this.EntityViewModel.SelectedAssignedLockingplans.ToArray())
                    {
                        if (selectedAssignedPlant.Lockingplan != null)
                        {
                            this.EntityViewModel.AssignedLockingplans.Remove(selectedAssignedPlant);
                            this.EntityViewModel.UnassignedLockingplans.Add(selectedAssignedPlant);
                            // Removing the last plan leaves UnblockedLockingPlans empty, so the
                            // next call sets HasAllLockingPlanPermission back to true.
                            this.EntityViewModel.Entity.UnblockedLockingPlans.Remove(selectedAssignedPlant.Lockingplan);
                            this.CheckHasAllLockingplanPermission(this.EntityViewModel.Entity);
                        }
                    }
                }
            }

            this.EntityViewModel.SelectedAssignedLockingplans.Clear();
        }

        /// <summary>
        /// Enabled only when the entity has a plan collection to add to and at least one unassigned
        /// item is selected.
        /// </summary>
        private bool AssignCommandCanExecute()
        {
            return this.EntityViewModel.Entity.UnblockedLockingPlans != null
                   && this.EntityViewModel.SelectedUnassignedLockingplans.Count > 0;
        }

        /// <summary>
        /// Enabled as soon as one assigned item is selected.
        /// </summary>
        private bool UnassignCommandCanExecute()
        {
            return this.EntityViewModel.SelectedAssignedLockingplans.Count > 0;
        }
        
        /// <summary>
        /// The flag is true exactly when the user has no unblocked locking plans, e.g. 0 plans
        /// gives true and 2 plans give false.
        /// </summary>
        private void CheckHasAllLockingplanPermission(User user)
        {
            if (user.UnblockedLockingPlans.Any())
            {
                user.HasAllLockingPlanPermission = false;
            }
            else
            {
                user.HasAllLockingPlanPermission = true;
            }
        }
     }
}
