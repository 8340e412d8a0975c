/*
 * Drives a wizard page where the user picks an access profile from a grid. Next is enabled only
 * while a row is selected. On leaving the page, the selected id is written to the shared wizard
 * store. On arrival, the page reads the store to decide whether to close the wizard or which row
 * to focus after reloading. Commands let the user expand or collapse door group rows and jump to
 * the "Create" page. NavigatingTo must run before selection changes or data loads, because those
 * paths use the host and context it saves.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Presentation.AccessProfiles.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Wizard;
using Utility.Logging;
using ObroRio.EasyAccess.Common.Core.Helpers;

namespace ObroRio.EasyAccess.Presentation.AccessProfileWizard.ViewModels
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class ChooseAccessProfileViewModel
        : AccessProfilesGridViewModelBase, INavigationPage
    {
        private readonly SafeRelayCommand launchCreateAccessProfileView;
        private readonly SafeRelayCommand<RowAllowEventArgs> expandDoorGroupCommand;
        private readonly SafeRelayCommand<RowAllowEventArgs> collapseDoorGroupCommand;
        /// <summary>
        /// Assigned only in NavigatingTo, and used by the CurrentItem setter and OnDataLoaded, so
        /// neither may run before the page has been navigated to.
        /// </summary>
        private IWizardHost wizardHost;
        private WizardContext wizardContext;

        private AccessProfileGridRowViewModel currentItem;

        public AccessProfileGridRowViewModel CurrentItem
        {
            get
            {
                return currentItem;
            }
            set
            {
                // Updating the host on every assignment, including to null, keeps Next in step
                // with the grid selection.
                wizardHost.NextEnabled = value == null ? false : true;
                currentItem = value;
                this.RaisePropertyChanged(nameof(CurrentItem));
            }
        }

        public ICommand ExpandDoorGroupCommand
        {
            get
            {
                return expandDoorGroupCommand;
            }
        }
        public ICommand CollapseDoorGroupCommand
        {
            get
            {
                return collapseDoorGroupCommand;
            }
        }

        public ICommand LaunchCreateAccessProfileView
        {
            get
            {
                return launchCreateAccessProfileView;
            }
        }

        public ChooseAccessProfileViewModel(IAccessProfileManager accessProfileManager,
                                            IEntryPointsManager entryPointManager,
                                            IComponentsManager componentsManager,
                                            IMediaManager mediaManager,
                                            ICurrentUserManager currentUserManager,
                                            IUnitOfWorkService unitOfWork,
                                            IUiServicesFacade uiServices,
                                            IHierarchyLogic hierarchyLogic,
                                            ILogger logger,
                                            Common.ViewModels.IDatesValidator datesValidator,
                                            ICommandBus commandBus,
                                            IShellCommands shellCommands)
            : base(accessProfileManager, entryPointManager, componentsManager, mediaManager, currentUserManager, unitOfWork, uiServices, hierarchyLogic, logger, datesValidator, commandBus, shellCommands)
        {
            expandDoorGroupCommand = new SafeRelayCommand<RowAllowEventArgs>(OnExpandDoorGroupRow, Logger);
            collapseDoorGroupCommand = new SafeRelayCommand<RowAllowEventArgs>(OnCollapseDoorGroupRow, Logger);

            // Sends a "Create" navigation request; if the store holds CreatedAccessProfileId when
            // this page is entered again, NavigatingTo focuses that profile.
            launchCreateAccessProfileView = new SafeRelayCommand(
                () =>
                {
                    MessengerInstance.Send(new NavigateWizardCommandMessage(
                                               "Create"));
                },
                Logger);

            SetFirstRow = false;
        }

        public bool NavigatingFrom(WizardContext context)
        {
            // The key is removed when nothing is selected, so later pages never read an id left
            // over from an earlier visit.
            if (CurrentItem != null)
            {
                wizardContext.Store["SelectedAccessProfileId"] = CurrentItem.Id;
            }
            else
            {
                wizardContext.Store.Remove("SelectedAccessProfileId");
            }

            // Works on the context saved by NavigatingTo, not the argument, then drops it; each
            // NavigatingFrom therefore needs a preceding NavigatingTo.
            wizardContext = null;

            return true;
        }

        public void NavigatingTo(WizardContext context, IWizardHost host)
        {
            wizardHost = host;
            wizardContext = context;

            int? idToFocus = null;
            // When MediaAssigned is present, SelectedAccessProfileId is expected to hold an int,
            // because the cast is unconditional.
            if (wizardContext.Store.Keys.Contains("MediaAssigned"))
            {
                idToFocus = (int)wizardContext.Store["SelectedAccessProfileId"];
            }

            // A true MediaAssigned ends the wizard at once, returning before any grid refresh.
            if (wizardContext.Store.Keys.Contains("MediaAssigned")
                && (bool)wizardContext.Store["MediaAssigned"])
            {
                MessengerInstance.Send(new NavigateWizardCommandMessage("Close"));
                return;
            }

            // This overrides the earlier choice: with MediaAssigned false, SelectedAccessProfileId
            // 7 and CreatedAccessProfileId 12, row 12 is focused.
            if (wizardContext.Store.Keys.Contains("CreatedAccessProfileId"))
            {
                idToFocus = (int)wizardContext.Store["CreatedAccessProfileId"];
            }
            // The refresh is started but not awaited, so the busy indicator below is cleared
            // straight away, and LoadData clears it again once loading ends.
            RefreshAsync(idToFocus);

            MessengerInstance.Send(new UpdateBusyIndicatorState(false));
        }

        protected override void OnDataLoaded(IList<AccessProfileGridRowViewModel> loadedData, int? idToFocus)
        {
            base.OnDataLoaded(loadedData, idToFocus);
            // Recomputed after the base class has applied the focus id, because the current row
            // may have changed during the reload.
            wizardHost.NextEnabled = CurrentItem == null ? false : true;
        }

        protected override IList<AccessProfileGridRowViewModel> LoadData()
        {
            IList<AccessProfileGridRowViewModel> data = base.LoadData();

            // Sent after the base load returns, so the indicator is cleared even when the page was
            // not the caller of the refresh.
            MessengerInstance.Send(new UpdateBusyIndicatorState(false));

            return data;
        }

        private void OnExpandDoorGroupRow(RowAllowEventArgs args)
        {
            var groupRow = args.Row as DoorGroupItemWithDetails;

            // Stays busy until the row calls back after its details are expanded.
            IsBusy = true;

            groupRow.ExpandDetails(args, () =>
            {
                IsBusy = false;
            });
        }

        private void OnCollapseDoorGroupRow(RowAllowEventArgs args)
        {
            // Collapsing passes no callback and leaves IsBusy unchanged.
            var groupRow = args.Row as DoorGroupItemWithDetails;
            groupRow.CollapseDetails(args);
        }
    }
}
