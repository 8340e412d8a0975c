/*
 * Wraps a User entity for editing in a grid row and a detail dialog. Most properties read and
 * write straight through to the entity and raise change notifications, while the password fields
 * are held locally and written to the entity, encrypted, only during validation. Role changes are
 * checked against the roles known to the user manager, and choosing the administrator role forces
 * full locking-plan permission and both visibility flags on. Validation errors keyed by model
 * property names are mapped back to view-model names through a dictionary built in the
 * constructor. Row expansion is guarded by IsBusy and runs a detail load through the dispatcher
 * service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpf.Grid;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Model.Security;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Localization.Presentation.UserRole;
using ObroRio.EasyAccess.Common.Localization.Presentation.Users;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Data.DataLayer;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.Model.Common;
using ObroRio.EasyAccess.Data.Model.Security;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using RoleNames = ObroRio.EasyAccess.Common.Localization.Model.Security.Role.EnumNames;

namespace ObroRio.EasyAccess.Presentation.Security.ViewModels
{
    public class UserViewModel : CreateEntityViewModel<User>, IEntityViewModelWithDetails<User>, IResetEntity
    {
        /// <summary>
        /// Minimum length enforced by PasswordLengthValidation; null is exempt, but an empty string
        /// (length 0) fails unless CorrectPasswordIfEmpty has already turned it into null.
        /// </summary>
        private const int MinPasswordLength = 6;

        /// <summary>
        /// Role ids handled specially: RoleDescription maps each to a text, and AdministratorRoleId
        /// also drives the RoleId setter and CanSeeTransactionsAndLogsEnabled.
        /// </summary>
        private const int ReaderRoleId = 1;
        private const int MediaManagerRoleId = 2;
        private const int PersonManagerRoleId = 3;
        private const int LockingPlanManagerRoleId = 4;
        private const int AdministratorRoleId = 5;

        /// <summary>
        /// Becomes true when a detail load finishes or fails and false when the row is collapsed;
        /// RefreshExpandedDetails does nothing but refuse while it is false.
        /// </summary>
        public bool IsExpanded { get; private set; }

        public string Login
        {
            get { return Entity.Login; }
            set
            {
                Entity.Login = value;
                RaisePropertyChanged(() => Login);
            }
        }

        private string password;
        /// <summary>
        /// Kept in a field rather than on the entity, so the typed plain text reaches
        /// Entity.Password only through ValidateAndEncryptPassword; each changed value re-runs the
        /// length check only.
        /// </summary>
        public string Password
        {
            get { return password; }
            set
            {
                if (password != value)
                {
                    password = value;
                    PasswordLengthValidation();
                }
            }
        }

        /// <summary>
        /// Source of role lookups, the four-eyes check, user reloads and end-of-edit handling; the
        /// constructor requires it to be non-null.
        /// </summary>
        private readonly IUserManager usersManager;

        /// <summary>
        /// The entity's stored password captured in OnSetEntity, compared against in
        /// ValidateAndEncryptPassword to tell whether a new password was typed.
        /// </summary>
        private string oldpassword;

        private string passwordRepeat;
        /// <summary>
        /// Each changed value re-checks that it equals Password; a change notification is raised
        /// only when the check fails.
        /// </summary>
        public string PasswordRepeat
        {
            get { return passwordRepeat; }
            set
            {
                if (passwordRepeat != value)
                {
                    passwordRepeat = value;
                    PasswordRepeatMatchValidation();
                }
            }
        }

        private bool passwordReset;
        /// <summary>
        /// Stored only on the view model, unlike IsPasswordResetOn, which writes through to the
        /// entity.
        /// </summary>
        public bool PasswordReset
        {
            get { return passwordReset; }
            set
            {
                passwordReset = value;
                RaisePropertyChanged(() => PasswordReset);
            }
        }

        public bool IsActive
        {
            get { return Entity.IsActive; }
            set
            {
                Entity.IsActive = value;
                RaisePropertyChanged(() => IsActive);
            }
        }

        public bool IsPasswordResetOn
        {
            get { return Entity.IsPasswordResetOn; }
            set
            {
                Entity.IsPasswordResetOn = value;
                RaisePropertyChanged(() => IsPasswordResetOn);
            }
        }

        /// <summary>
        /// Has no setter; the RoleId setter changes the underlying entity flag when the
        /// administrator role is chosen.
        /// </summary>
        public bool HasAllLockingPlanPermission
        {
            get { return Entity.HasAllLockingPlanPermission; }
        }

        public string HasAllLockingPlanPermissionString
        {
            get
            {
                if (HasAllLockingPlanPermission)
                {
                    return CommonStrings.Yes;
                }

                return CommonStrings.No;
            }
        }

        /// <summary>
        /// String.Format turns a null name part into an empty string, so FirstName "Ann" with
        /// LastName null gives "Ann " with a trailing space.
        /// </summary>
        public string CompleteName
        {
            get { return string.Format("{0} {1}", Entity.FirstName, Entity.LastName); }
        }

        public string FirstName
        {
            get { return Entity.FirstName; }
            set
            {
                Entity.FirstName = value;
                RaisePropertyChanged(() => FirstName);
            }
        }

        public string LastName
        {
            get { return Entity.LastName; }
            set
            {
                Entity.LastName = value;
                RaisePropertyChanged(() => LastName);
            }
        }

        public string Email
        {
            get { return Entity.Email; }
            set
            {
                Entity.Email = value;
                RaisePropertyChanged(() => Email);
            }
        }

        /// <summary>
        /// The three phone properties dereference Entity.Phone, so the entity must carry a non-null
        /// Phone object.
        /// </summary>
        public string HomePhone
        {
            get { return Entity.Phone.Home; }
            set
            {
                Entity.Phone.Home = value;
                RaisePropertyChanged(() => HomePhone);
            }
        }

        public string MobilePhone
        {
            get { return Entity.Phone.Mobile; }
            set
            {
                Entity.Phone.Mobile = value;
                RaisePropertyChanged(() => MobilePhone);
            }
        }

        public string WorkPhone
        {
            get { return Entity.Phone.Work; }
            set
            {
                Entity.Phone.Work = value;
                RaisePropertyChanged(() => WorkPhone);
            }
        }

        public string Description
        {
            get { return Entity.Description; }
            set
            {
                Entity.Description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        /// <summary>
        /// Turning the flag on is always accepted. Turning it off succeeds only if the user
        /// manager's four-eyes check on the current entity passes; otherwise the old value stays,
        /// no change is raised, and an error box is shown.
        /// </summary>
        public bool CanSeeTransactions
        {
            get { return Entity.CanSeeTransactions; }
            set
            {
                var validationResult = usersManager.ValidateFourEyesRuleForTransaction(Entity);
                if (value || validationResult.IsValid)
                {
                    Entity.CanSeeTransactions = value;
                    RaisePropertyChanged(() => CanSeeTransactions);
                }
                else
                {
                    UiServices.MessageBoxService.ShowMessage(ErrorMessages.UserAssociatedWithFourEyesRuleForTansactionThatHasLessThanTwoOtherUsers);
                }
            }
        }

        public bool CanSeeLogs
        {
            get { return Entity.CanSeeLogs; }
            set
            {
                Entity.CanSeeLogs = value;
                RaisePropertyChanged(() => CanSeeLogs);
            }
        }

        /// <summary>
        /// The visibility flags are editable for every role except administrator, whose role setter
        /// forces both on.
        /// </summary>
        public bool CanSeeTransactionsAndLogsEnabled
        {
            get { return RoleId != AdministratorRoleId; }
        }

        /// <summary>
        /// True when at least one of the two visibility flags is set.
        /// </summary>
        public bool Option
        {
            get { return CanSeeLogs || CanSeeTransactions; }
        }

        /// <summary>
        /// Comma-separated numbers of the entity's unblocked locking plans, so plans 3 and 7 give
        /// "3, 7"; the result is an empty string when the list is null or empty.
        /// </summary>
        public string LockingPlansRestrictionText
        {
            get
            {
                var unblockedLockingPlans = Entity.UnblockedLockingPlans;
                string result = string.Empty;

                if (unblockedLockingPlans != null && unblockedLockingPlans.Count > 0)
                {
                    result = string.Join(", ", unblockedLockingPlans.Select(lockingplan => lockingplan.LockingplanNumber));
                }

                return result;
            }
        }

        public int RoleId
        {
            get { return Entity.RoleId; }
            // An id missing from the cached role map (refresh: false) is rejected with a message
            // box and nothing changes. The dependent properties are notified afterwards for every
            // accepted id, administrator or not.
            set
            {
                //Checks if this is a valid Role and notifies the user if it's not
                if (!usersManager.GetRoleIdsAndNames(refresh: false).ContainsKey(value))
                {
                    ShowMessage(string.Format(ErrorMessages.RoleDoesNotExist, value));
                    return;
                }

                if (Entity != null)
                {
                    Entity.RoleId = value;
                }

                // Administrator implies access to every locking plan, so the explicit plan list is
                // cleared and both flags are set through their setters, which raises their
                // notifications.
                if (value == AdministratorRoleId)
                {
                    Entity.HasAllLockingPlanPermission = true;
                    Entity.UnblockedLockingPlans.Clear();
                    CanSeeLogs = true;
                    // Setting true never triggers the four-eyes refusal, because the setter only
                    // refuses a change to false.
                    CanSeeTransactions = true;
                }

                RaisePropertyChanged(() => HasAllLockingPlanPermission);
                RaisePropertyChanged(() => HasAllLockingPlanPermissionString);
                RaisePropertyChanged(() => RoleId);
                RaisePropertyChanged(() => Role);
                RaisePropertyChanged(() => RoleDescription);
                RaisePropertyChanged(() => CanSeeTransactionsAndLogsEnabled);
            }
        }

        public string Role
        {
            // Localized role name resolved by the user manager from the role enum's resource
            // names.
            get { return usersManager.GetRoleLocalization(Entity.RoleId, RoleNames.ResourceManager); }
        }

        /// <summary>
        /// Ids outside the five known roles give an empty string rather than throwing.
        /// </summary>
        public string RoleDescription
        {
            get
            {
                switch (Entity.RoleId)
                {
                    case AdministratorRoleId:
                        return UserRoleStrings.RoleTypeAdministratorDescription;
                    case LockingPlanManagerRoleId:
                        return UserRoleStrings.RoleTypeLockingPlanManagerDescription;
                    case MediaManagerRoleId:
                        return UserRoleStrings.RoleTypeMediaManagerDescription;
                    case PersonManagerRoleId:
                        return UserRoleStrings.RoleTypePersonsManagerDescription;
                    case ReaderRoleId:
                        return UserRoleStrings.RoleTypeReaderDescription;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Seeds the old, current and repeated password fields with the entity's stored password,
        /// bypassing the setters and their validation. Without edits, ValidateAndEncryptPassword
        /// therefore sees no change and leaves the stored value alone.
        /// </summary>
        protected override void OnSetEntity(User newEntity)
        {
            base.OnSetEntity(newEntity);
            var newEntityPassword = newEntity.Password;
            oldpassword = newEntityPassword;
            password = newEntityPassword;
            passwordRepeat = newEntityPassword;
        }

        /// <summary>
        /// Base validation runs first, then the password checks, which may write an encrypted
        /// password into the entity.
        /// </summary>
        protected override void OnValidate()
        {
            base.OnValidate();
            ValidateAndEncryptPassword();
        }

        /// <summary>
        /// Returns whether the password is null or at least MinPasswordLength long, so "abc" fails
        /// and "abcdef" passes. It then replaces or clears the Password validation message to
        /// match.
        /// </summary>
        private bool PasswordLengthValidation()
        {
            var isValid = password == null || password.Length >= MinPasswordLength;
            if (!isValid)
            {
                // Deleting before appending keeps a single length message even when validation
                // runs repeatedly.
                DeleteValidationMessages(PropertyHelper.GetPropertiesName<UserViewModel, string>(uvm => uvm.Password));
                AppendValidationMessage(PropertyHelper.GetPropertiesName<UserViewModel, string>(uvm => uvm.Password), ErrorMessages.UserPasswordLengthInvalid);
                RaisePropertyChanged(() => Password);
            }
            else
            {
                DeleteValidationMessages(PropertyHelper.GetPropertiesName<UserViewModel, string>(uvm => uvm.Password));
            }

            return isValid;
        }

        /// <summary>
        /// Two nulls match, but null and an empty string do not unless CorrectPasswordIfEmpty has
        /// normalised them first.
        /// </summary>
        private bool PasswordRepeatMatchValidation()
        {
            var isValid = string.Equals(password, passwordRepeat);
            if (!isValid)
            {
                DeleteValidationMessages(PropertyHelper.GetPropertiesName<UserViewModel, string>(uvm => uvm.PasswordRepeat));
                AppendValidationMessage(PropertyHelper.GetPropertiesName<UserViewModel, string>(uvm => uvm.PasswordRepeat), ErrorMessages.UserPasswordRepeatNotMatched);
                RaisePropertyChanged(() => PasswordRepeat);
            }
            else
            {
                DeleteValidationMessages(PropertyHelper.GetPropertiesName<UserViewModel, string>(uvm => uvm.PasswordRepeat));
            }

            return isValid;
        }

        /// <summary>
        /// Normalises both fields in place, so later length and match checks treat a blank entry as
        /// no password.
        /// </summary>
        private void CorrectPasswordIfEmpty()
        {
            //null and empty string are the same concept
            if (password == string.Empty)
            {
                password = null;
            }

            if (passwordRepeat == string.Empty)
            {
                passwordRepeat = null;
            }
        }

        /// <summary>
        /// Intended to run before saving. After normalising blanks, it asks a Yes/No question when
        /// both fields are empty and returns true only on Yes; otherwise it returns true without
        /// prompting.
        /// </summary>
        public bool ShouldContinueOnEmptyPassword()
        {
            CorrectPasswordIfEmpty();

            bool shouldContinue = true;
            //null and empty string are the same concept
            if (passwordRepeat == null && password == null)
            {
                shouldContinue = UiServices.MessageBoxService.ShowMessage(UserRoleStrings.EmptyPasswordWarning,
                    UserRoleStrings.ChangePasswordCaption, System.Windows.MessageBoxButton.YesNo)
                    == System.Windows.MessageBoxResult.Yes;
            }

            return shouldContinue;
        }

        /// <summary>
        /// Maps view-model property names to entity property paths. Role and RoleId share a value,
        /// as do the two HasAllLockingPlanPermission entries, so the reverse lookup returns
        /// whichever matching key the dictionary enumerates first.
        /// </summary>
        private readonly IDictionary<string, string> viewModelToModelPropertyNamesMap = new Dictionary<string, string>();

        /// <summary>
        /// Rejects a null user manager and builds the validation property map once per instance.
        /// </summary>
        public UserViewModel(IEntityManipulator<User, int> manipulator,
            IUnitOfWorkService unitOfWork, IUiServicesFacade uiServicesFacade, IUserManager usersManager, ViewModelParameters viewModelParameters = null)
            : base(manipulator, unitOfWork, uiServicesFacade, viewModelParameters)
        {
            if (usersManager == null)
            {
                throw new ArgumentNullException("usersManager");
            }

            this.usersManager = usersManager;

            InitializePropertyMapperForValidation();
        }

        /// <summary>
        /// Reloads the user with its assigned locking plans from the user manager and installs it
        /// through SetEntity.
        /// </summary>
        public void ResetEntity(int id)
        {
            User user = usersManager.GetUserWithAssignedLockingplans(id);
            SetEntity(user);
        }

        /// <summary>
        /// Only an already expanded row reloads; otherwise the request is refused and doneCallback
        /// is handed to the refuse helper.
        /// </summary>
        public void RefreshExpandedDetails(Action doneCallback)
        {
            if (!IsExpanded)
            {
                ExpandHelper.RefuseExpandAction(null, doneCallback);
                return;
            }

            IsBusy = true;
            LoadDetailsAsync(doneCallback);
        }

        /// <summary>
        /// A collapse is refused while a load is running, because the load's continuation sets
        /// IsExpanded back to true.
        /// </summary>
        public void CollapseDetails(RowAllowEventArgs args)
        {
            if (IsBusy)
            {
                ExpandHelper.RefuseExpandAction(args);
                return;
            }

            IsExpanded = false;

            args.Allow = true;
            args.Handled = true;
        }

        /// <summary>
        /// Both parameters are optional: a call with null args just loads, while a grid-driven call
        /// marks the event as allowed and handled first.
        /// </summary>
        public void ExpandDetails(RowAllowEventArgs args = null, Action doneCallback = null)
        {
            if (IsBusy)
            {
                ExpandHelper.RefuseExpandAction(args, doneCallback);
                return;
            }

            if (args != null)
            {
                args.Allow = true;
                args.Handled = true;
            }

            LoadDetailsAsync(doneCallback);
        }

        /// <summary>
        /// IsBusy is set before scheduling so that overlapping expand and collapse requests are
        /// refused. LoadDetails runs through the dispatcher service; on success the continuation
        /// marks the row expanded and idle, a failure goes to OnLoadDetailFailed, and doneCallback
        /// is passed along.
        /// </summary>
        private void LoadDetailsAsync(Action doneCallback = null)
        {
            IsBusy = true;
            UiServices.DispatcherService.RunAsyncAndContinue(LoadDetails, () =>
            {
                OnDetailsLoaded();
                IsExpanded = true;
                IsBusy = false;
            },
            OnLoadDetailFailed, doneCallback);
        }

        private void OnDetailsLoaded()
        {
        }

        private void LoadDetails()
        {
        }

        /// <summary>
        /// Leaves the row marked expanded even on failure and reports the error through an info bar
        /// message rather than a dialog.
        /// </summary>
        private void OnLoadDetailFailed(Exception e)
        {
            IsBusy = false;
            IsExpanded = true;
            MessengerInstance.Send(OpenInfoBarMessage.CreateError(UsersStrings.UserDetailsLoadFailedInfoBarMessage));
        }

        private void ShowMessage(string messageCode)
        {
            UiServices.MessageBoxService.ShowMessage(messageCode);
        }

        private void InitializePropertyMapperForValidation()
        {
            // Phone entries are built as the Phone property name, a dot and the member name,
            // giving a nested path such as Phone.Home for HomePhone.
            var phonePrefixProperty = GetPropertyName(() => Entity.Phone) + ".";

            // Clearing first keeps Add from throwing on duplicate keys if the map is ever rebuilt.
            viewModelToModelPropertyNamesMap.Clear();
            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => Login), GetPropertyName(() => Entity.Login));
            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => Password), GetPropertyName(() => Entity.Password));
            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => IsActive), GetPropertyName(() => Entity.IsActive));
            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => HasAllLockingPlanPermissionString), GetPropertyName(() => Entity.HasAllLockingPlanPermission));
            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => FirstName), GetPropertyName(() => Entity.FirstName));
            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => LastName), GetPropertyName(() => Entity.LastName));
            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => Email), GetPropertyName(() => Entity.Email));
            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => HomePhone), phonePrefixProperty + GetPropertyName(() => Entity.Phone.Home));
            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => MobilePhone), phonePrefixProperty + GetPropertyName(() => Entity.Phone.Mobile));
            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => WorkPhone), phonePrefixProperty + GetPropertyName(() => Entity.Phone.Work));
            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => Description), GetPropertyName(() => Entity.Description));
            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => CanSeeTransactions), GetPropertyName(() => Entity.CanSeeTransactions));
            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => CanSeeLogs), GetPropertyName(() => Entity.CanSeeLogs));
            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => HasAllLockingPlanPermission), GetPropertyName(() => Entity.HasAllLockingPlanPermission));
            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => Role), GetPropertyName(() => Entity.RoleId));
            viewModelToModelPropertyNamesMap.Add(GetPropertyName(() => RoleId), GetPropertyName(() => Entity.RoleId));
        }

        /// <summary>
        /// Reverse lookup by value that returns null when no view-model property maps to the given
        /// model property.
        /// </summary>
        protected override string GetViewModelPropertyForModelProperty(string modelProperty)
        {
            return viewModelToModelPropertyNamesMap.Where(kvp => kvp.Value == modelProperty).Select(kvp => kvp.Key).FirstOrDefault();
        }

        /// <summary>
        /// Base end-edit runs before the user manager is told the entity edit is finished.
        /// </summary>
        protected override void OnEndEdit()
        {
            base.OnEndEdit();
            usersManager.EndEdit(Entity);
        }

        /// <summary>
        /// Both checks always run, so each field gets its message. The entity changes only when
        /// both pass and either field differs from the loaded password; null clears it, and any
        /// other value is encrypted into the entity by PasswordHelper. For example, with a loaded
        /// value H and both fields still H, nothing is written.
        /// </summary>
        private void ValidateAndEncryptPassword()
        {
            var len = PasswordLengthValidation();
            var matches = PasswordRepeatMatchValidation();
            var pwdChanged = !string.Equals(oldpassword, password) || !string.Equals(oldpassword, passwordRepeat);
            
            if (len && matches && pwdChanged)
            {
                if (string.IsNullOrEmpty(password))
                {
                    Entity.Password = null;
                }
                else
                {
                    PasswordHelper.EncryptPassword(Entity, password);
                }
            }
        }
    }
}
