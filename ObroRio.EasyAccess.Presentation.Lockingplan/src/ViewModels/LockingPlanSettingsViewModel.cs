/*
 * Backs the locking-plan settings page. It holds the locking plans the current user may open, the
 * selected plan id and the detail view, and it switches plans through the current user manager.
 * InitLockingPlans builds the list from the license and the user's permissions.
 * ChangeLockingPlanExecute performs a switch, and on success PrepareViewForNewlyOpenedLockingplan
 * rebuilds the detail view and starts device synchronization. A switch that needs a secondary
 * login swaps in the login view and blocks closing until a
 * SecondaryLoginOnLockingPlanChangeMessage arrives. Messenger registrations drive reloads after
 * saves, assignment changes and demo switches, and device syncing disables plan changes while it
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;

using Autofac;

using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Devices;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Licensing;
using ObroRio.EasyAccess.Common.Localization.Presentation.Login;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Data.DataLayer.ModelExtensions;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Security;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Lockingplan.ViewModels
{
   public sealed class LockingPlanSettingsViewModel : ViewModelBase, IDisposable, ILockingplanChanger, IInfoBarProvider
   {
      #region Services
      private readonly ICurrentUserManager currentUserManager;
      private readonly ILockingplanManager lockingPlanManager;
      private readonly IUserManager userManager;
      /// <summary>
      /// Resolved by name in the constructor and re-initialized with this view model each time the
      /// detail view is rebuilt.
      /// </summary>
      private readonly IController detailController;
      /// <summary>
      /// Resolved by name; its view replaces the detail view when a switch requires a secondary
      /// login.
      /// </summary>
      private readonly IController secondaryLoginController;
      /// <summary>
      /// Shared data bag; its AllTransactionsEnabled entry is removed after each switch attempt.
      /// </summary>
      private readonly ILifetimeScopeBag scopeBag;
      /// <summary>
      /// Used only in the constructor, to resolve the two named controllers.
      /// </summary>
      private readonly ILifetimeScope container;
      private readonly IUiServicesFacade uiServices;
      /// <summary>
      /// Supplies the connected devices; the first one is synchronized after each successful plan
      /// switch.
      /// </summary>
      private readonly IPelriRel deviceManager;
      #endregion

      #region Variables
      /// <summary>
      /// Rebuilt by InitLockingPlans and SwitchLockingPlanToDemo; OnLockingPlanSaved may also edit
      /// entries in place.
      /// </summary>
      private List<LockingPlanInfoViewModel> lockingPlans;
      /// <summary>
      /// Cached from the current user manager in InitLockingPlans; null is treated as a demo,
      /// non-mechanics license.
      /// </summary>
      private ILicenseInfo currentLicenseInfo;
      /// <summary>
      /// The plan the user picked; it becomes the open plan only when SwitchLockingplan succeeds.
      /// </summary>
      private int selectedLockingPlanId;
      private FrameworkElement detailView;
      /// <summary>
      /// True only while the last device sync message reported StartedSep; it is folded into
      /// IsLockingPlanChangeEnabled.
      /// </summary>
      private bool isDeviceSynchronizing;
      #endregion

      #region Member
      private bool isLockingPlanChangeEnabled = true;
      private bool isNewForeignLockingPlanEnabled = true;
      private string lockingPlanHeading = BackstageStrings.LockingPlanCurrentHeading;
      #endregion

      #region Properties
      public IEnumerable<LockingPlanInfoViewModel> LockingPlans
      {
         get
         {
            return this.lockingPlans;
         }
      }

      public int SelectedLockingPlanId
      {
         get
         {
            return this.selectedLockingPlanId;
         }
         set
         {
            if (this.selectedLockingPlanId == value) {
               return;
            }

            this.selectedLockingPlanId = value;
            this.RaisePropertyChanged(() => this.SelectedLockingPlanId);
         }
      }

      public bool IsLockingPlanChangeEnabled
      {
         get
         {
            // A device sync overrides a true backing flag, so the setter alone cannot re-enable
            // changes while syncing runs.
            return this.isLockingPlanChangeEnabled && !this.isDeviceSynchronizing;

         }
         set
         {
            this.isLockingPlanChangeEnabled = value;
            this.RaisePropertyChanged(() => this.IsLockingPlanChangeEnabled);
         }
      }

      public bool IsNewForeignLockingPlanEnabled
      {
         get
         {
            // The stored flag is only one of four conditions. The user also needs the
            // CreateNewForeignLockingPlan right, the license must not be demo (a missing license
            // counts as demo), and it must be a mechanics license.
            bool isMechanics = false;
            if (this.currentLicenseInfo != null) {
               isMechanics = this.currentLicenseInfo.IsMechanics;
            }
            return this.isNewForeignLockingPlanEnabled && this.currentUserManager.CanExecute(GlobalActions.CreateNewForeignLockingPlan)
               && !this.CheckIsCurrentlyUsingDemoPlan() && isMechanics;
         }
         set
         {
            this.isNewForeignLockingPlanEnabled = value;
            this.RaisePropertyChanged(() => this.IsNewForeignLockingPlanEnabled);
         }
      }

      public string LockingPlanHeading
      {
         get
         {
            return this.lockingPlanHeading;
         }
         set
         {
            this.lockingPlanHeading = value;
            this.RaisePropertyChanged(() => this.LockingPlanHeading);
         }
      }

      public FrameworkElement DetailView
      {
         get
         {
            return this.detailView;
         }
         set
         {
            this.Set(() => this.DetailView, ref this.detailView, value);
         }
      }

      public ICommand ChangeLockingPlanCommand { get; private set; }
      public ICommand NewForeignLockingPlanCommand { get; private set; }

      public SafeRelayCommand StatisticsCommand { get; private set; }


      #endregion 

      #region Constructor & Destruction

      public LockingPlanSettingsViewModel(ICurrentUserManager currentUserManager,
                                          ILockingplanManager lockingPlanManager,
                                          ILifetimeScopeBag scopeBag,
                                          IUserManager userManager,
                                          IUiServicesFacade uiServices,
                                          IPelriRel deviceManager,
                                          ILifetimeScope container,
                                          IInfoBarService infoBarService)
      {
         if (currentUserManager == null) {
            throw new ArgumentNullException("currentUserManager");
         }
         if (lockingPlanManager == null) {
            throw new ArgumentNullException("lockingPlanManager");
         }
         if (scopeBag == null) {
            throw new ArgumentNullException("scopeBag");
         }
         if (userManager == null) {
            throw new ArgumentNullException("userManager");
         }
         if (uiServices == null) {
            throw new ArgumentNullException("uiServices");
         }
         if (deviceManager == null) {
            throw new ArgumentNullException("deviceManager");
         }
         if (container == null) {
            throw new ArgumentNullException("container");
         }
         if (infoBarService == null) {
            throw new ArgumentNullException("infoBarService");
         }

         this.currentUserManager = currentUserManager;
         this.lockingPlanManager = lockingPlanManager;
         this.userManager = userManager;
         this.container = container;
         this.scopeBag = scopeBag;
         this.uiServices = uiServices;
         this.deviceManager = deviceManager;
         this.InfoBar = infoBarService;

         // Loads the list and caches the license before the commands are created, because
         // IsNewForeignLockingPlanEnabled reads that license.
         this.InitLockingPlans();
         this.selectedLockingPlanId = this.currentUserManager.GetCurrentLockingplanId();

         this.ChangeLockingPlanCommand = new SafeRelayCommand(this.ChangeLockingPlanExecute, this.ChangeLockingPlanCanExecute);
         this.StatisticsCommand = new SafeRelayCommand(this.StatisticsCommandExecute, this.StatisticsCommandCanExecute);
         this.NewForeignLockingPlanCommand = new SafeRelayCommand(this.NewForeignLockingPlanExecute, this.NewForeignLockingPlanCanExecute);

         // The detail controller must be resolved before the RefreshLockingPlanView call at the
         // end, which initializes it.
         this.detailController = this.container.ResolveNamed<IController>("LockingplanDetail");
         this.secondaryLoginController = this.container.ResolveNamed<IController>("SecondaryLogin");

         this.MessengerInstance.Register<LockingPlanDetailsSavedMessage>(this, this.OnLockingPlanSaved);
         this.MessengerInstance.Register<SecondaryLoginOnLockingPlanChangeMessage>(this, this.OnSecondaryLogin);
         this.MessengerInstance.Register<UserLockingplansAssignmentUpdatedMessage>(this, this.OnUserLockingplansAssignmentUpdated);
         this.MessengerInstance.Register<DeviceSyncingMessage>(this, true, this.DeviceSyncingChange);
         this.MessengerInstance.Register<SwitchLockingPlanToDemoMessage>(this, this.SwitchLockingPlanToDemo);
         this.MessengerInstance.Register<RefreshLockingPlanOptionsMessage>(this, this.RefreshLockingPlanOptions);
         // Performs the same switch as the command, using the id carried in the message.
         this.MessengerInstance.Register<SwitchLockingPlanToSelectedMessage>(this, this.ChangeLockingPlanExecuteMessage);


         this.RefreshLockingPlanView();
      }


      private void DeviceSyncingChange(DeviceSyncingMessage msg)
      {
         // The update is dispatched to the UI thread, so the flag changes after this method
         // returns.
         this.uiServices.DispatcherService.BeginInvoke(() =>
         {
            // Any state other than StartedSep re-enables plan changes, subject to the stored flag.
            this.isDeviceSynchronizing = msg.SyncingState == DeviceSyncingState.StartedSep;
            this.RaisePropertyChanged(() => this.IsLockingPlanChangeEnabled);
         });
      }

      #endregion

      #region Event Hanlders

      /// <summary>
      /// Completes the flow begun by InduceSecondaryLogin. It rebuilds the detail view in place of
      /// the login view, lets the backstage close again and re-enables plan changes.
      /// </summary>
      private void OnSecondaryLogin(SecondaryLoginOnLockingPlanChangeMessage message)
      {
         this.PrepareViewForNewlyOpenedLockingplan();
         this.MessengerInstance.Send(new BlockBackStageViewClosing { IsBlock = false });
         this.IsLockingPlanChangeEnabled = true;
      }

      private void OnLockingPlanSaved(LockingPlanDetailsSavedMessage message)
      {
         // A user who is neither admin nor holds all-plans permission only sees their unblocked
         // plans in InitLockingPlans. A new plan is therefore added to that set and the user is
         // saved. First throws if the saved id is not among all locking plans.
         if (message.IsNewLockingplan &&
            !this.currentUserManager.IsCurrentUserAAdmin() &&
            !this.currentUserManager.GetCurrentHasAllLockingPlansPermission()) {
            User user = this.userManager.GetUserWithDetailsById(this.currentUserManager.GetCurrentUserId());
            var newLockingplan = this.lockingPlanManager.GetAllLockingPlans().First(lp => lp.Id == message.LockingPlanId);
            user.UnblockedLockingPlans.Add(newLockingplan);

            this.userManager.InsertOrUpdateUser(user);
         }

         LockingPlanInfoViewModel lockingPlanInList = this.lockingPlans.FirstOrDefault(lp =>
         {
            return lp.Id == message.LockingPlanId;
         });
         // A plan already in the list is updated in place and reloaded in the current user
         // manager; an unknown id, such as a newly created plan, rebuilds the whole list.
         if (lockingPlanInList != null) {
            lockingPlanInList.Name = message.LockingPlanName;
            lockingPlanInList.LockingPlanNumber = message.LockingPlanNumber;
            this.currentUserManager.RefreshLockingplan(message.LockingPlanId);
         } else {
            this.InitLockingPlans();
         }

         // If the saved plan is not the open one, it is selected and opened with isNewLockingplan
         // set to true.
         if (this.currentUserManager.GetCurrentLockingplanId() != message.LockingPlanId) {
            this.SelectedLockingPlanId = message.LockingPlanId;
            this.ChangeLockingPlanExecute(true);
         }

      }
      private void OnUserLockingplansAssignmentUpdated(UserLockingplansAssignmentUpdatedMessage message)
      {
         // Only changes for the current user rebuild the list; changes for other users are
         // ignored.
         if (message.UserId == currentUserManager.GetCurrentUserId()) {
            this.InitLockingPlans();
         }
      }
      #endregion

      #region Private methods
      private bool CheckIsCurrentlyUsingDemoPlan()
      {
         // A missing license counts as a demo license.
         return this.currentLicenseInfo == null || this.currentLicenseInfo.IsDemo;
      }

      private bool CheckIsCurrentlyLicensedMechanik()
      {
         return this.currentLicenseInfo != null && this.currentLicenseInfo.IsMechanics;
      }

      private void InitLockingPlans()
      {
         int userId = this.currentUserManager.GetCurrentUserId();

         this.currentLicenseInfo = this.currentUserManager.CurrentLicense;
         bool isUsingDemoPlan = this.CheckIsCurrentlyUsingDemoPlan();
         bool isLicensedMechanik = this.CheckIsCurrentlyLicensedMechanik();

         User user = this.userManager.GetUserWithAssignedLockingplans(userId);
         // Users with all-plans permission get the manager's available plans for the license.
         // Everyone else gets only their unblocked plans, filtered here by the same license rules.
         if (user.HasAllLockingPlanPermission) {
            this.lockingPlans = this.lockingPlanManager.GetAvailableLockingPlans(isUsingDemoPlan, isLicensedMechanik)
                                    .Select(lpi => new LockingPlanInfoViewModel(this.currentUserManager, lpi))
                                    .ToList();
         } else {
            var availableLockingplans = user.UnblockedLockingPlans.AsEnumerable();
            // With a demo license only demo plans remain, and without a mechanics license only
            // imported plans remain; both filters can apply together.
            if (isUsingDemoPlan) {
               availableLockingplans = availableLockingplans.Where(lp => lp.IsDemoPlan);
            }

            if (!isLicensedMechanik) {
               availableLockingplans = availableLockingplans.Where(lp => lp.Imported);
            }

            // Imported plans sort first because false orders before true, and then plans sort by
            // number. For example, imported 5, non-imported 1 and imported 2 come out as 2, 5, 1.
            this.lockingPlans = availableLockingplans.OrderBy(lp => lp.Imported == false)
            .ThenBy(lp => lp.LockingplanNumber)
                                    .Select(lp => new LockingPlanInfo() {
                                       Id = lp.Id,
                                       Name = lp.Name,
                                       LockingPlanNumber = lp.LockingplanNumber,
                                       Philosophy = lp.GetPhilosophy(),
                                       IsImported = lp.Imported
                                    })
                                    .Select(lpi => new LockingPlanInfoViewModel(this.currentUserManager, lpi))
                                    .ToList();
         }

         // The selection is reset to the open plan, which discards any unconfirmed choice.
         this.selectedLockingPlanId = this.currentUserManager.GetCurrentLockingplanId();
         this.RaisePropertyChanged(() => this.LockingPlans);
      }
      private void ChangeLockingPlanExecuteMessage(SwitchLockingPlanToSelectedMessage message)
      {
         this.SelectedLockingPlanId = message.SelectedLockingPlanId;
         // Passes false, so this switch is not treated as opening a new plan.
         this.ChangeLockingPlanExecute(false);
      }

      private void ChangeLockingPlanExecute()
      {
         this.ChangeLockingPlanExecute(false);
      }

      private void ChangeLockingPlanExecute(bool isNewLockingplan)
      {
         // The second argument is always true here; the third is the caller's isNewLockingplan
         // flag.
         LoginResult loginResult = this.currentUserManager.SwitchLockingplan(this.selectedLockingPlanId, true, isNewLockingplan);
         switch (loginResult) {
            case LoginResult.Success:
               this.PrepareViewForNewlyOpenedLockingplan();

               // Other parts of the UI are told about the change only on success.
               this.MessengerInstance.Send(new LockingplanChangedMessage());
               this.MessengerInstance.Send(new CheckSpecialDaysMessage());
               this.MessengerInstance.Send(new WizardAvailabilityChangedMessage());
               break;

            // Neither this case nor the failure cases change the open plan; the secondary login
            // path resumes in OnSecondaryLogin.
            case LoginResult.SecondaryLoginRequired:
               this.InduceSecondaryLogin();
               break;

            case LoginResult.FailureLockingPlanIsDisabled:
               this.InfoBar.SetError(LoginStrings.LoginFailedLockingPlanDisabled);
               break;

            // Any other login result shows a fixed, unlocalized error text.
            default:
               this.InfoBar.SetError("Something is really wrong, we shouldn't be here (no login rights for this locking plan).");
               break;
         }

         // Runs after every result, including failures and the secondary-login case.
         this.ResetAllTransactions();

      }

      private void NewForeignLockingPlanExecute()
      {
         // Only posts a message; the create flow is left to the receivers of
         // NewForeignLockingPlanMessage.
         this.MessengerInstance.Send(new NewForeignLockingPlanMessage());
      }

      private void SwitchLockingPlanToDemo(SwitchLockingPlanToDemoMessage message)
      {
         // Reloads the list with true as the first argument and the mechanics flag from the cached
         // license, then opens the first plan in it.
         bool isLicensedMechanik = this.CheckIsCurrentlyLicensedMechanik();
         this.lockingPlans = this.lockingPlanManager.GetAllLockingplanInfos(true, isLicensedMechanik)
                                    .Select(lpi => new LockingPlanInfoViewModel(this.currentUserManager, lpi))
                                    .ToList();
         this.RaisePropertyChanged(() => this.LockingPlans);
         if (this.lockingPlans != null && this.lockingPlans.Any()) {
            // The field is set directly, so no change notification is raised for
            // SelectedLockingPlanId.
            this.selectedLockingPlanId = this.lockingPlans.First().Id;
            // Unlike ChangeLockingPlanExecute, success here sends no change messages and does not
            // reset transactions; a failed switch leaves the view unchanged.
            if (this.currentUserManager.SwitchLockingplan(this.lockingPlans.First().Id, true, false) == LoginResult.Success) {
               this.PrepareViewForNewlyOpenedLockingplan();
            }
         }
      }

      private void RefreshLockingPlanOptions(RefreshLockingPlanOptionsMessage message)
      {
         // The current plan is reloaded before the list is rebuilt. The foreign-plan flag is then
         // re-raised because InitLockingPlans replaced the cached license that its getter reads.
         this.currentUserManager.ReloadLockingplan();
         this.InitLockingPlans();
         this.RaisePropertyChanged(() => this.IsNewForeignLockingPlanEnabled);
      }

      private void ResetAllTransactions()
      {
         ((IDictionary<string, object>)this.scopeBag.Data).Remove("AllTransactionsEnabled");
      }

      private void PrepareViewForNewlyOpenedLockingplan()
      {
         this.InfoBar.ClearInfoBar();
         this.RefreshLockingPlanView();

         // Each entry is asked to refresh against the newly opened plan.
         foreach (LockingPlanInfoViewModel lockingPlanInfo in this.lockingPlans) {
            lockingPlanInfo.RefreshCurrent();
         }

         // Only the first connected device is synchronized; with none connected nothing happens.
         ISeaDevice connectedDevice = this.deviceManager.ConnectedDevices.FirstOrDefault();
         if (connectedDevice != null) {
            this.deviceManager.SynchronizeAsync(connectedDevice.Device);
         }
      }

      private void InduceSecondaryLogin()
      {
         // The login controller's view replaces the detail view until OnSecondaryLogin rebuilds
         // it. Meanwhile plan changes are disabled and the backstage is kept from closing.
         this.secondaryLoginController.Initialize(true);
         this.DetailView = this.secondaryLoginController.View;
         this.IsLockingPlanChangeEnabled = false;
         this.MessengerInstance.Send(new BlockBackStageViewClosing { IsBlock = true });
      }

      private bool ChangeLockingPlanCanExecute()
      {
         // Enabled only for a positive id that differs from the open plan. For example, selecting
         // 0, or selecting the id of the plan already open, disables the command.
         return this.selectedLockingPlanId > 0 &&
                this.selectedLockingPlanId != this.currentUserManager.GetCurrentLockingplanId();
      }

      private bool NewForeignLockingPlanCanExecute()
      {
         return this.IsNewForeignLockingPlanEnabled;
      }

      private void RefreshLockingPlanView()
      {
         // re-initialize detail controller
         // this be neccessary to have a clean redraw of the locking plan view
         if (this.detailController.View != null) {
            // Cleanup is skipped when the controller has no view yet, as on the first call from
            // the constructor.
            this.detailController.Cleanup();
         }

         // The controller is initialized with this view model, and its new view replaces
         // DetailView.
         this.detailController.Initialize(this);
         this.DetailView = this.detailController.View;
      }

      private void StatisticsCommandExecute()
      {

      }

      private bool StatisticsCommandCanExecute()
      {
         return false;
      }

      #endregion

      #region IDisposable

      public void Dispose()
      {
         this.Cleanup();
      }

      #endregion


      #region IInfoBarProvider
      /// <summary>
      /// Set once from the constructor's infoBarService; it shows switch errors and is cleared
      /// after each successful switch.
      /// </summary>
      public IInfoBarService InfoBar { get; private set; }
      #endregion
   }
}
