/*
 * Drives the locking-plan detail screen by swapping a read-only LockingPlanViewModel for an
 * editing one resolved inside an editing scope. An edit starts from the command or from a
 * new-foreign-plan message: it opens the scope, keeps the shown view model in readonlyViewModel,
 * installs the editing one, locks the plan changer and blocks the backstage from closing. Save or
 * cancel releases the scope, restores the read-only view model and unblocks the backstage. Save
 * also builds a warning from changed conservation times and sync intervals and broadcasts
 * messages. Messenger registrations keep the multiple-days flag in step with the current plan's
 * philosophy.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.LifeTimeScope;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Localization.Presentation.LockingPlan.View;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Lockingplan.ViewModels
{
    public sealed class LockingplanDetailViewModel : DetailViewModel<LockingPlanViewModel, Data.Model.LockingPlans.Lockingplan>, IDisposable
    {
        private readonly ICurrentUserManager currentUserManager;
        private readonly ILockingplanManager lockingPlanManager;
        private readonly IEditingScopeProvider editingScopeProvider;
        /// <summary>
        /// Read once in the constructor from permission 8007, so a later change of rights does not
        /// change whether the command is enabled.
        /// </summary>
        private readonly bool isEditEnabled;

        private bool isMultipleDaysCaptionEnabled;
        /// <summary>
        /// Set in PrepareEditingViewModel to the view model shown before editing, and assigned back
        /// to EntityViewModel on save or cancel.
        /// </summary>
        private LockingPlanViewModel readonlyViewModel;

        /// <summary>
        /// Optional, and every use is null-checked. While an edit runs, plan switching and new
        /// foreign plans are turned off on it, and save or cancel turns them back on.
        /// </summary>
        public ILockingplanChanger LockingplanChanger { get; set; }

        public bool IsMultipleDaysEnabledAndEditMode
        {
            // Multiple-day fields show when the current plan is a FocusPro plan (the one with several
            // holiday types), or at any time while editing.
            get { return (EntityViewModel != null) ? isMultipleDaysCaptionEnabled || EntityViewModel.IsInEditMode : isMultipleDaysCaptionEnabled; }
        }

        public bool IsMultipleDaysCaptionEnabled
        {
            get { return isMultipleDaysCaptionEnabled; }
            // Raises both properties because IsMultipleDaysEnabledAndEditMode is derived from this
            // field.
            set
            {
                isMultipleDaysCaptionEnabled = value;
                RaisePropertyChanged(() => IsMultipleDaysCaptionEnabled);
                RaisePropertyChanged(() => IsMultipleDaysEnabledAndEditMode);
            }
        }

        public ObservableCollection<PlanningTypeViewModel> PlanningTypes { get; private set; }

        public ObservableCollection<MechanicalSystemViewModel> MechanicalSystems { get; private set; }

        public SafeRelayCommand StartEditingCommand { get; private set; }

        public LockingplanDetailViewModel(ILogger logger, ICurrentUserManager currentUserManager, IInfoBarService infobarService,
            IUiServicesFacade uiServices, ILockingplanManager lockingPlanManager, IEditingScopeProvider scopeProvider) :
            base(logger, infobarService, uiServices)
        {
            if (currentUserManager == null)
                throw new ArgumentNullException("currentUserManager");

            if (uiServices == null)
                throw new ArgumentNullException("uiServices");

            if (lockingPlanManager == null)
                throw new ArgumentNullException("lockingPlanManager");

            this.currentUserManager = currentUserManager;
            this.lockingPlanManager = lockingPlanManager;
            this.editingScopeProvider = scopeProvider;

            StartEditingCommand = new SafeRelayCommand(StartEditingCommandExecute, StartEditingCommandCanExecute);

            // The true argument also delivers messages of types derived from each registered
            // message type.
            MessengerInstance.Register<BackstageCloseMessage>(this, true, ShowCannotLeave);
            MessengerInstance.Register<NewForeignLockingPlanMessage>(this, true, ShowNewForeignLockingPlan);
            MessengerInstance.Register<CheckSpecialDaysMessage>(this, true, CheckIsMultipleDays);

            isEditEnabled = currentUserManager.CanExecute(8007);

            // Both lookup lists are loaded only here, and their setters are private, so later
            // changes in the manager do not reach these collections.
            GetMechanicalSystems();
            GetPlanningTypes();

            CallCheckIsMultipleDays();
        }

        private void StartEditingCommandExecute()
        {
            StartEditingLockingPlan(false);
        }

        private bool StartEditingCommandCanExecute()
        {
            // Enabled only with edit permission, a loaded entity and no edit in progress.
            // ShowNewForeignLockingPlan calls StartEditingLockingPlan directly, which checks only
            // the entity and the edit mode.
            return isEditEnabled && EntityViewModel != null && !EntityViewModel.IsInEditMode;
        }

        /// <summary>
        /// Asks the backstage to stay open while the edit runs; save and cancel each send the
        /// matching IsBlock = false.
        /// </summary>
        private void OnStartEditingCommandExecute()
        {
            MessengerInstance.Send(new BlockBackStageViewClosing { IsBlock = true });
        }

        protected override void SendCloseMessageOnSave()
        {
            // The id and change flags are copied before the scope is released and EntityViewModel
            // is replaced, because after the swap EntityViewModel is the read-only instance.
            int lockingplanId = EntityViewModel.Id;
            var isNewLockingplan = EntityViewModel.IsNewLockingplan;

            var synchroIntervalUiuChanged = EntityViewModel.SynchroIntervalUiuChanged;
            var synchroIntervalVntChanged = EntityViewModel.SynchroIntervalVntChanged;
            var displayJobsConservationTimeChanged = EntityViewModel.DisplayJobsConservationTimeChanged;
            var displayEventsConservationTimeChanged = EntityViewModel.DisplayEventsConservationTimeChanged;

            editingScopeProvider.ReleaseWorkingScope();
            // Loads the saved id into the read-only view model, so after a new plan is saved it
            // shows that new plan.
            readonlyViewModel.ResetEntity(lockingplanId);
            EntityViewModel = readonlyViewModel;

            if (LockingplanChanger != null)
            {
                LockingplanChanger.LockingPlanHeading = BackstageStrings.LockingPlanCurrentHeading;
                LockingplanChanger.IsLockingPlanChangeEnabled = true;
                LockingplanChanger.IsNewForeignLockingPlanEnabled = true;
            }

            // Example: if only the jobs time changed and both intervals changed, the warning holds
            // the jobs line, then the UIU-and-VNT line, then the cleaning-process line. If nothing
            // changed, no warning is set.
            var warning = string.Empty;

            if (displayJobsConservationTimeChanged && displayEventsConservationTimeChanged)
            {
                warning = LockingPlanStrings.JobsAndEventsConservationTimeChanged + Environment.NewLine;
            }
            else if (displayJobsConservationTimeChanged)
            {
                warning = LockingPlanStrings.JobsConservationTimeChanged + Environment.NewLine;
            }
            else if (displayEventsConservationTimeChanged)
            {
                warning = LockingPlanStrings.EventsConservationTimeChanged + Environment.NewLine;
            }

            if (synchroIntervalUiuChanged && synchroIntervalVntChanged)
            {
                warning += LockingPlanStrings.SynchroIntervalUiuAndVntChanged + Environment.NewLine;
            }
            else if (synchroIntervalUiuChanged)
            {
                warning += LockingPlanStrings.SynchroIntervalUiuChanged + Environment.NewLine;
            }
            else if (synchroIntervalVntChanged)
            {
                warning += LockingPlanStrings.SynchroIntervalVntChanged + Environment.NewLine;
            }

            // The cleaning-process notice is added only when at least one line above was written.
            if (!string.IsNullOrWhiteSpace(warning))
            {
                warning += LockingPlanStrings.CleaningProcessStartsOnNextOpeningLockingPlan;
                SetWarning(warning.Trim());
            }

            if (synchroIntervalUiuChanged)
            {
                // EntityViewModel is the reloaded read-only view model at this point, so the
                // interval sent comes from the saved entity.
                MessengerInstance.Send(new SynchroIntervalUiuChangedMessage(EntityViewModel.SynchroIntervalUiu));
            }

            if (synchroIntervalVntChanged)
            {
                MessengerInstance.Send(new SynchroIntervalVntChangedMessage(EntityViewModel.SynchroIntervalVnt));
            }
            
            MessengerInstance.Send(new BlockBackStageViewClosing { IsBlock = false });

            // Id, number, name and foreign flag come from the reloaded read-only view model; only
            // IsNewLockingplan uses the value captured before the swap.
            MessengerInstance.Send(new LockingPlanDetailsSavedMessage
            {
                LockingPlanId = EntityViewModel.Id,
                LockingPlanNumber = EntityViewModel.LockingplanNumber,
                LockingPlanName = EntityViewModel.LockingplanName,
                IsForeignLockingPlan = EntityViewModel.IsForeignLockingPlan,
                IsNewLockingplan = isNewLockingplan
            });
        }

        /// <summary>
        /// Drops the editing view model by releasing its scope and restoring the previous one, with
        /// no reload, warning or saved message as on save.
        /// </summary>
        protected override void SendCloseMessageOnCancel()
        {
            editingScopeProvider.ReleaseWorkingScope();
            EntityViewModel = readonlyViewModel;

            if (LockingplanChanger != null)
            {
                LockingplanChanger.LockingPlanHeading = BackstageStrings.LockingPlanCurrentHeading;
                LockingplanChanger.IsLockingPlanChangeEnabled = true;
                LockingplanChanger.IsNewForeignLockingPlanEnabled = true;
            }

            MessengerInstance.Send(new BlockBackStageViewClosing { IsBlock = false });
        }

        /// <summary>
        /// The empty body means assigning EntityViewModel does not begin an edit;
        /// StartEditingLockingPlan calls BeginEdit itself.
        /// </summary>
        protected override void BeginEditOnSetEntityViewModel()
        {
        }

        private void StartEditingLockingPlan(bool isNewLockingPlan)
        {
            // Returning here when an edit is already open stops a second scope from opening and
            // stops the editing model from overwriting readonlyViewModel.
            if (EntityViewModel == null || EntityViewModel.IsInEditMode)
                return;

            // The scope has to be open before PrepareEditingViewModel resolves the editing view
            // model from it.
            editingScopeProvider.BeginWorkingScope();
            PrepareEditingViewModel(isNewLockingPlan);
            EntityViewModel.BeginEdit();

            if (LockingplanChanger != null)
            {
                // A new entity gets the new-foreign-plan heading, and an existing one keeps the
                // current-plan heading.
                LockingplanChanger.LockingPlanHeading = EntityViewModel.IsNew
                    ? BackstageStrings.NewForeignLockingPlanHeading
                    : BackstageStrings.LockingPlanCurrentHeading;
                LockingplanChanger.IsLockingPlanChangeEnabled = false;
                LockingplanChanger.IsNewForeignLockingPlanEnabled = false;
            }

            // Runs after BeginEdit so the setter raises IsMultipleDaysEnabledAndEditMode again now
            // that IsInEditMode is true; nothing else here raises it for the edit-mode change.
            CallCheckIsMultipleDays();

            OnStartEditingCommandExecute();
        }

        private void PrepareEditingViewModel(bool isNewLockingPlan)
        {
            // Stored before EntityViewModel is replaced so that save and cancel can put it back.
            readonlyViewModel = EntityViewModel;
            var editingViewModel = editingScopeProvider.Resolve<LockingPlanViewModel>();

            if (isNewLockingPlan)
            {
                editingViewModel.CreateEntity();
                // A new external plan always starts with the foreign philosophy id (7).
                editingViewModel.Entity.PhilosophyId = MediaPhilosophy.Foreign;
                // Read back in SendCloseMessageOnSave and passed on in
                // LockingPlanDetailsSavedMessage.
                editingViewModel.IsNewLockingplan = true;
            }
            else
            {
                // Loads the same plan id into the editing copy, while the read-only copy keeps its
                // old values until a save reloads it.
                editingViewModel.ResetEntity(readonlyViewModel.Id);
            }

            EntityViewModel = editingViewModel;
        }

        private void GetMechanicalSystems()
        {
            MechanicalSystems = new ObservableCollection<MechanicalSystemViewModel>(lockingPlanManager.GetAllMechanicalSystems(false).Select(o => new MechanicalSystemViewModel(o.Id, o.LocKeyCode)));
        }

        private void GetPlanningTypes()
        {
            PlanningTypes = new ObservableCollection<PlanningTypeViewModel>(lockingPlanManager.GetAllPlanningTypes(false).Select(o => new PlanningTypeViewModel(o.Id, o.LocKeyCode)));
        }

        private void CallCheckIsMultipleDays()
        {
            // Uses the philosophy of the current user's plan, not of the entity shown, so a new
            // foreign plan being edited still follows the current plan's value.
            IsMultipleDaysCaptionEnabled = (currentUserManager.GetCurrentLockingPlanPhilosophy() == Philosophy.FocusPro);
        }

        private void CheckIsMultipleDays(CheckSpecialDaysMessage message)
        {
            CallCheckIsMultipleDays();
        }

        private void ShowCannotLeave(BackstageCloseMessage message)
        {
            // While an edit is open, closing the backstage only shows a warning; otherwise any
            // earlier info-bar text is cleared.
            if (EntityViewModel.IsInEditMode)
            {
                SetWarning(CommonStrings.EditingModeCannotLeaveMessage);
                return;
            }

            InfoBar.ClearInfoBar();
        }

        private void ShowNewForeignLockingPlan(NewForeignLockingPlanMessage message)
        {
            StartEditingLockingPlan(true);
        }

        /// <summary>
        /// Delegates to the inherited Cleanup.
        /// </summary>
        public void Dispose()
        {
            Cleanup();
        }
    }
}
