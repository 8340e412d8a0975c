/*
 * Lists the component time profiles of the current locking plan as a wizard page, lets the user
 * pick one, and passes the chosen id to later steps through the wizard context store. The host
 * calls NavigatingTo when the page is shown. It loads the list on the first visit, and it reloads
 * and preselects when the "Create" step, opened by the launch command through the messenger, has
 * left a created id in the store. The selection setter and NavigatingTo both set the host's Next
 * button, and NavigatingFrom writes or clears the selected id. Grid row events arrive as commands
 * and are passed to the row view models or turned into an info bar error.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Wizard;
using ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.FreepassWizard.ViewModels
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class SelectComponentTimeProfileViewModel : ComponentTimeProfileDetailViewModel, INavigationPage
    {
        private readonly IComponentsManager componentsManager;
        private readonly IJobManager jobManager;
        private readonly IUnitOfWorkService unitOfWork;
        private readonly ICurrentUserManager currentUserManager;
        private readonly IHierarchyLogic hierarchyLogic;

        private readonly ICommand collapseComponentTimeProfileRowCommand;
        private readonly ICommand expandComponentTimeProfileRowCommand;
        private readonly ICommand invalidComponentTimeProfileRowExceptionCommand;

        private readonly SafeRelayCommand launchCreateComponentTimeProfileView;

        /// <summary>
        /// Set on the first NavigatingTo so the initial load happens once per instance; later
        /// visits keep the existing list and selection unless a created id is waiting in the store.
        /// </summary>
        private bool isInitialize;

        private ComponentTimeProfileViewModel selectedComponentTimeProfile;

        /// <summary>
        /// Assigned in NavigatingTo. The SelectedComponentTimeProfile setter dereferences it, so
        /// the page must be navigated to before a selection is set.
        /// </summary>
        private IWizardHost wizardHost;

        #region Properties

        public ICommand LaunchCreateComponentTimeProfileView
        {
            get { return launchCreateComponentTimeProfileView; }
        }

        public BindingList<ComponentTimeProfileViewModel> AvailableComponentTimeProfiles { get; private set; }

        public ICommand CollapseComponentTimeProfileRowCommand
        {
            get { return collapseComponentTimeProfileRowCommand; }
        }

        public ICommand ExpandComponentTimeProfileRowCommand
        {
            get { return expandComponentTimeProfileRowCommand; }
        }

        public ICommand InvalidComponentTimeProfileRowExceptionCommand
        {
            get { return invalidComponentTimeProfileRowExceptionCommand; }
        }


        public ComponentTimeProfileViewModel SelectedComponentTimeProfile
        {
            get { return selectedComponentTimeProfile; }
            set
            {
                selectedComponentTimeProfile = value;
                // Next is enabled only while a profile is selected; setting null disables it
                // again.
                wizardHost.NextEnabled = value != null;
                RaisePropertyChanged(() => SelectedComponentTimeProfile);
            }
        }

        #endregion

        #region Constructors

        public SelectComponentTimeProfileViewModel(IComponentsManager componentsManager,
            ILogger logger, IInfoBarService infobarService, ICurrentUserManager currentUserManager,
            IUiServicesFacade uiServices, IHierarchyLogic hierarchyLogic, IJobManager jobManager, IUnitOfWorkService unitOfWork)
            : base(componentsManager, logger, infobarService, currentUserManager, uiServices)
        {
            this.componentsManager = componentsManager;
            this.jobManager = jobManager;
            this.unitOfWork = unitOfWork;
            this.hierarchyLogic = hierarchyLogic;
            this.currentUserManager = currentUserManager;

            expandComponentTimeProfileRowCommand =
                new SafeRelayCommand<RowAllowEventArgs>(OnExpandComponentTimeProfileRow, Logger);
            collapseComponentTimeProfileRowCommand =
                new SafeRelayCommand<RowAllowEventArgs>(OnCollapseComponentTimeProfileRow, Logger);
            invalidComponentTimeProfileRowExceptionCommand =
                new SafeRelayCommand<InvalidRowExceptionEventArgs>(OnInvalidComponentTimeProfileRowException, Logger);

            // Only asks the wizard to move to the "Create" step. When the page is shown again,
            // NavigatingTo picks up a created profile by looking for
            // "CreatedComponentTimeProfileId" in the store.
            launchCreateComponentTimeProfileView = new SafeRelayCommand(() => MessengerInstance.Send(
                new NavigateWizardCommandMessage("Create")), Logger);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Always allows leaving. The key is removed when nothing is selected so that later steps
        /// cannot read a selection made on an earlier visit.
        /// </summary>
        public bool NavigatingFrom(WizardContext context)
        {
            if (SelectedComponentTimeProfile != null)
            {
                context.Store["SelectedComponentTimeProfileId"] = SelectedComponentTimeProfile.Id;
            }
            else
            {
                context.Store.Remove("SelectedComponentTimeProfileId");
            }
            return true;
        }

        public void NavigatingTo(WizardContext context, IWizardHost host)
        {
            wizardHost = host;
            if (!isInitialize)
            {
                isInitialize = true;
                LoadTimeProfiles();
            }
            // Runs only when this step is current and a created id is present. The list is
            // reloaded so the new profile is among the items. On a first visit this means a second
            // load right after the initial one.
            if (string.Equals(context.CurrentStep.ServiceName, "SelectComponentTimeProfile")
                && context.Store.Keys.Contains("CreatedComponentTimeProfileId"))
            {
                LoadTimeProfiles();
                // Unboxing cast: the stored value must be a boxed int, otherwise an
                // InvalidCastException is thrown.
                var ctpId = (int)context.Store["CreatedComponentTimeProfileId"];
                // If the id is not found, for example because the profile is not in the current
                // locking plan, the previous selection stays as it was.
                var newCtp = AvailableComponentTimeProfiles.FirstOrDefault(ctp => ctp.Id == ctpId);

                if (newCtp != null)
                {
                    SelectedComponentTimeProfile = newCtp;
                }
                // Removed even when no match was found, so a later visit neither reloads nor
                // reselects because of the same id.
                context.Store.Remove("CreatedComponentTimeProfileId");
            }
            // Applied again on every visit because the host may be a new instance and the setter
            // does not run when the selection is unchanged.
            wizardHost.NextEnabled = selectedComponentTimeProfile != null;

            MessengerInstance.Send(new UpdateBusyIndicatorState(false));
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Builds the complete list first, then replaces the whole BindingList and raises the
        /// change so the grid binds to the new collection. The current selection is not matched
        /// against the new items.
        /// </summary>
        private void LoadTimeProfiles()
        {
            IEnumerable<ComponentTimeProfile> availableComponentTimeProfiles = componentsManager.GetComponentTimeProfilesForCurrentLockingPlan(false);
            List<ComponentTimeProfileViewModel> tempAvailableComponentTimeProfiles =
                new List<ComponentTimeProfileViewModel>();
            foreach (ComponentTimeProfile timeProfile in availableComponentTimeProfiles)
            {
                // Each entity gets its own view model built with the same services, which
                // SetEntity then fills.
                ComponentTimeProfileViewModel ctp = CreateEmptyViewModel();
                ctp.SetEntity(timeProfile);
                tempAvailableComponentTimeProfiles.Add(ctp);
            }

            AvailableComponentTimeProfiles =
                new BindingList<ComponentTimeProfileViewModel>(tempAvailableComponentTimeProfiles);
            RaisePropertyChanged(() => AvailableComponentTimeProfiles);
        }

        private ComponentTimeProfileViewModel CreateEmptyViewModel()
        {
            return new ComponentTimeProfileViewModel(componentsManager, jobManager, unitOfWork, UiServices,
                currentUserManager, hierarchyLogic);
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// IsBusy is set before expanding and cleared only in the callback handed to ExpandDetails,
        /// so the indicator stays on until the row reports it is finished. Rows of any other type
        /// are ignored.
        /// </summary>
        void OnExpandComponentTimeProfileRow(RowAllowEventArgs args)
        {
            var row = args.Row as ComponentTimeProfileViewModel;
            if (row != null)
            {
                IsBusy = true;
                row.ExpandDetails(args, () =>
                {
                    IsBusy = false;
                });
            }
        }


        /// <summary>
        /// Unlike expanding, collapsing passes the event args straight to the row and does not
        /// touch IsBusy.
        /// </summary>
        void OnCollapseComponentTimeProfileRow(RowAllowEventArgs args)
        {
            var row = args.Row as ComponentTimeProfileViewModel;
            if (row != null)
            {
                row.CollapseDetails(args);
            }
        }

        /// <summary>
        /// Handles only DbUpdateConcurrencyException. NoAction together with Handled stops the
        /// grid's own reaction to the invalid row, and an error info bar with a retry/refresh
        /// button is sent, built from the selected profile's id. Any other exception is left to the
        /// grid's default handling.
        /// </summary>
        void OnInvalidComponentTimeProfileRowException(InvalidRowExceptionEventArgs args)
        {
            if (args != null && args.Exception != null
                && args.Exception is DbUpdateConcurrencyException)
            {
                args.ExceptionMode = ExceptionMode.NoAction;
                args.Handled = true;

                MessengerInstance.Send(OpenInfoBarMessage.CreateError(
                    "InfoBarMessageWithButton",
                    new RetryRefreshViewModel(null, SelectedComponentTimeProfile.Id, Logger)
                    {
                        Caption = CommonStrings.ErrorConcurencySaveEntityCaption,
                        Message = CommonStrings.ErrorConcurencySaveEntity,
                        ActionText = CommonStrings.ErrorConcurencySaveEntityButtonText
                    }));
            }
        }
        #endregion
    }
}
