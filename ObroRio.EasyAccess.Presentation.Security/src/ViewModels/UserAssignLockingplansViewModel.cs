/*
 * Holds the editable user behind the locking-plan assignment dialog, plus four binding lists:
 * assigned plans, unassigned plans and the current selection in each. InitializeData loads the
 * user's assigned plans and all plans and splits them between the two lists. It also keeps a copy
 * of the original assignment, which OnCancelEdit writes back to the entity. Checks on whether a
 * plan may be unassigned are delegated to the user manager.
 */
namespace ObroRio.EasyAccess.Presentation.Security.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Data.Model.LockingPlans;
    using ObroRio.EasyAccess.Data.Model.Security;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    public class UserAssignLockingplansViewModel : EditableEntityViewModel<User>, IAssignmentViewModel, IResetEntity
    {
        private readonly IUserManager userManager;

        private readonly ILockingplanManager lockingplanManager;
        
        private string name;

        private User origUser;

        public UserAssignLockingplansViewModel(
            IUserManager userManager, 
            ILockingplanManager lockingplanManager, 
            IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServices, 
            IInfoBarService infoBarService)
            : base(userManager.UserManipulator, unitOfWork, uiServices)
        {
            if (userManager == null)
            {
                throw new System.ArgumentNullException("userManager");
            }

            if (lockingplanManager == null)
            {
                throw new System.ArgumentNullException("lockingplanManager");
            }

            if (infoBarService == null)
            {
                throw new ArgumentNullException("infoBarService");
            }

            this.InfoBar = infoBarService;
            this.userManager = userManager;
            this.lockingplanManager = lockingplanManager;
            // All four lists start empty and are filled only by InitializeData, so bindings show
            // nothing until it runs.
            this.AssignedLockingplans = new BindingList<LockingplanItemViewModel>();
            this.SelectedAssignedLockingplans = new BindingList<LockingplanItemViewModel>();
            this.UnassignedLockingplans = new BindingList<LockingplanItemViewModel>();
            this.SelectedUnassignedLockingplans = new BindingList<LockingplanItemViewModel>();
        }

        public string Name
        {
            get
            {
                // Built on first read and cached in the field, so later changes to the user's
                // names are not reflected.
                return this.name ??
                       (this.name = string.Format("{0} {1}", this.User.FirstName, this.User.LastName));
            }
        }

        public IInfoBarService InfoBar { get; private set; }

        public BindingList<LockingplanItemViewModel> AssignedLockingplans { get; }

        public BindingList<LockingplanItemViewModel> SelectedAssignedLockingplans { get; }

        public BindingList<LockingplanItemViewModel> UnassignedLockingplans { get; }

        public BindingList<LockingplanItemViewModel> SelectedUnassignedLockingplans { get; }

        /// <summary>
        /// Copy of the assignment taken in InitializeData; OnCancelEdit restores the entity from
        /// it.
        /// </summary>
        private ICollection<Lockingplan> OriginallyAssignedLockingplans { get; set; }

        public User User
        {
            get
            {
                return this.Entity;
            }
        }

        /// <summary>
        /// Must run before OnCancelEdit, which relies on the snapshot and origUser set here. The
        /// lists are not cleared first, so each further call appends to them.
        /// </summary>
        public void InitializeData()
        {
            var user = this.userManager.GetUserWithAssignedLockingplans(this.User.Id);
            var allLockingplans = this.lockingplanManager.GetAllLockingPlans();

            // ToList takes a separate copy, so later edits to the entity's collection do not
            // change the snapshot.
            this.OriginallyAssignedLockingplans = user.UnblockedLockingPlans.ToList();

            this.origUser = user;

            List<Lockingplan> userLockingPlans = user.UnblockedLockingPlans.ToList();
            foreach (var lockingplan in allLockingplans)
            {
                // Membership uses List.Contains, so the split depends on how Lockingplan equality
                // is defined; each plan goes into exactly one of the two lists.
                if (userLockingPlans.Contains(lockingplan))
                {
                    this.AssignedLockingplans.Add(new LockingplanItemViewModel(lockingplan));
                }
                else
                {
                    this.UnassignedLockingplans.Add(new LockingplanItemViewModel(lockingplan));
                }
            }
        }

        public void ResetEntity(int id)
        {
            // An id that returns no user leaves the current entity in place.
            var user = this.userManager.GetUserWithDetailsById(id);

            if (user == null)
            {
                return;
            }

            this.SetEntity(user);
        }

        /// <summary>
        /// isUnassignment defaults to false; the detail view model passes either true or whether
        /// the assigned list is empty.
        /// </summary>
        public bool IsValidUnassignment(Lockingplan lockingPlan, bool isUnassignment = false)
        {
            return this.userManager.IsValidUnassignment(lockingPlan, this.User, isUnassignment);
        }

        protected override void OnCancelEdit()
        {
            base.OnCancelEdit();

            // Assigns a fresh copy so later edits cannot alter the snapshot; the permission flag
            // is taken from the user loaded in InitializeData.
            this.User.UnblockedLockingPlans = this.OriginallyAssignedLockingplans.ToList();
            this.User.HasAllLockingPlanPermission = this.origUser.HasAllLockingPlanPermission;
        }
    }
}
