/*
 * Lists the component time profiles of the current locking plan in a grid and runs create, modify,
 * delete, electronic-component assignment and print preview through shared shell commands. The
 * constructor hooks its handlers and permission checks into those commands, and Cleanup unhooks
 * all five. Loading wraps each profile entity in its own row view model. Create, modify and assign
 * open modal dialogs by messenger, and a row is refreshed when the assignment dialog reports that
 * it has closed. Delete confirms, validates every selected profile, then deletes and saves them
 * all together before removing the rows from the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autofac;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Time.TimeProfiles;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels
{
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus, Philosophy.FocusPro, Philosophy.Foreign)]
    public class ComponentTimeProfilesGridViewModel : GridViewModelWithChildScope<ComponentTimeProfileViewModel, ComponentTimeProfile>
    {
        private readonly IComponentsManager componentsManager;
        private readonly IUnitOfWorkService unitOfWork;
        private readonly IShellCommands shellCommands;
        private readonly IJobManager jobManager;
        private readonly ICurrentUserManager currentUserManager;
        private readonly IHierarchyLogic hierarchyLogic;

        // Left double click opens ComponentTimeProfile for editing
        public override System.Windows.Input.ICommand LeftMouseDoubleClickCommand => shellCommands.ModifyComponentTimeProfileCommand;

        public ComponentTimeProfilesGridViewModel(IComponentsManager componentsManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices, IShellCommands shellCommands, IJobManager jobManager, ICurrentUserManager currentUserManager, IHierarchyLogic hierarchyLogic, Utility.Logging.ILogger logger)
            : base(uiServices, shellCommands, logger)
        {
            if (componentsManager == null)
                throw new ArgumentNullException("componentsManager");
            if (unitOfWork == null)
                throw new ArgumentNullException("unitOfWork");
            if (shellCommands == null)
                throw new ArgumentNullException("shellCommands");

            this.componentsManager = componentsManager;
            this.unitOfWork = unitOfWork;
            this.shellCommands = shellCommands;
            this.jobManager = jobManager;
            this.currentUserManager = currentUserManager;
            this.hierarchyLogic = hierarchyLogic;

            // The shell commands are shared by the application, so registering binds their execute
            // and can-execute delegates to this grid until Cleanup unregisters them.
            this.shellCommands.NewComponentTimeProfileCommand.RegisterCommand(new SafeRelayCommand(CreateTimeProfile, _createTimeProfileCommandCanExecute));
            this.shellCommands.ModifyComponentTimeProfileCommand.RegisterCommand(new SafeRelayCommand(ModifyTimeProfile, _modifyTimeProfileCommandCanExecute));
            // Delete works on any selection that passes CanExecuteForAllSelectedItems, not only a
            // single row, and also needs the delete permission.
            this.shellCommands.DeleteComponentTimeProfileCommand.RegisterCommand(new SafeRelayCommand(DeleteTimeProfiles, () => CanExecuteForAllSelectedItems() && this.currentUserManager.CanExecute(TimeProfileActions.ComponentTimeProfileManagementDelete)));
            this.shellCommands.ComponentTimeProfileAssignElectronicComponentsCommand.RegisterCommand(new SafeRelayCommand(AssignElectronicComponentsToTimeProfile, _focusComponentAssignmentCommandCanExecute));
            this.shellCommands.GridPrintPreviewCommand.RegisterCommand(new SafeRelayCommand(ShowPrintPreview, _printPreviewCommandCanExecute));

            // When the electronic-component assignment dialog closes, the affected row is reloaded
            // so the grid shows the new assignments.
            MessengerInstance.Register<ModalDialogClosedMessage<ComponentTimeProfileAssignElectronicComponentsViewModel>>(this, ComponentsAssignDetailClosed);
        }

        private IList<ComponentTimeProfileViewModel> LoadTimeProfiles()
        {
            // Each returned entity becomes one row view model, and rows keep the order in which
            // the manager yields the profiles.
            IEnumerable<ComponentTimeProfile> timeProfiles = componentsManager.GetComponentTimeProfilesForCurrentLockingPlan(false);
            List<ComponentTimeProfileViewModel> viewModels = new List<ComponentTimeProfileViewModel>();
            foreach (ComponentTimeProfile timeProfile in timeProfiles)
            {
                // Builds an empty view model first and then attaches the entity, so loaded rows
                // and new profiles are constructed the same way.
                ComponentTimeProfileViewModel timeProfileViewModel = CreateEmptyViewModel();
                timeProfileViewModel.SetEntity(timeProfile);
                viewModels.Add(timeProfileViewModel);
            }
            return viewModels;
        }
        protected override ComponentTimeProfileViewModel CreateEmptyViewModel()
        {
            return new ComponentTimeProfileViewModel(this.componentsManager, this.jobManager, this.unitOfWork, this.UiServices, this.currentUserManager, this.hierarchyLogic, null);
        }


        private bool CreateTimeProfileCanExecute()
        {
            return true;
        }

        protected override IList<ComponentTimeProfileViewModel> LoadData()
        {
            return LoadTimeProfiles();
        }


        protected override void OnDataLoadFailed(Exception e, int? idToFocus)
        {
            // Shows an error info bar whose retry button is backed by a view model that receives
            // this grid's key and the id to focus.
            MessengerInstance.Send(OpenInfoBarMessage.CreateError(
                "InfoBarMessageWithButton",
                new RetryRefreshViewModel("ComponentTimeProfilesGrid", idToFocus, Logger)
                {
                    Caption = TimeProfilesStrings.TimeProfilesLoadFailedInfoBarCaption,
                    Message = TimeProfilesStrings.TimeProfilesLoadFailedInfoBarMessage,
                    ActionText = TimeProfilesStrings.TimeProfilesLoadFailedInfoBarButtonText
                }));
        }

        public override void Cleanup()
        {
            // The base cleanup runs first, and then each command registered in the constructor is
            // unregistered so the shared shell commands stop calling into this disposed grid.
            base.Cleanup();
            shellCommands.NewComponentTimeProfileCommand.UnregisterCommand();
            shellCommands.ModifyComponentTimeProfileCommand.UnregisterCommand();
            shellCommands.DeleteComponentTimeProfileCommand.UnregisterCommand();
            shellCommands.ComponentTimeProfileAssignElectronicComponentsCommand.UnregisterCommand();
            shellCommands.GridPrintPreviewCommand.UnregisterCommand();
        }

        private void CreateTimeProfile()
        {
            OpenModalDialogMessage<ComponentTimeProfileViewModel> detailHostMessage =
                new OpenModalDialogMessage<ComponentTimeProfileViewModel>("ComponentTimeProfileDetail", CreateEmptyViewModel());
            MessengerInstance.Send(detailHostMessage);
        }

        private void ModifyTimeProfile()
        {
            OpenModalDialogMessage<ComponentTimeProfileViewModel> detailHostMessage =
                new OpenModalDialogMessage<ComponentTimeProfileViewModel>("ComponentTimeProfileDetail", SelectedItems.Single());
            MessengerInstance.Send(detailHostMessage);
        }

        private void DeleteTimeProfiles()
        {
            var confirmationResult = UiServices.MessageBoxService.ShowMessage(
                TimeProfilesStrings.TimeProfileDeleteConfirmation,
                TimeProfilesStrings.TimeProfileDeleteConfirmationHeader,
                MessageBoxButton.YesNo);
            if (confirmationResult != MessageBoxResult.Yes)
            {
                return;
            }

            // The selection is copied here because SelectedItems is cleared further down while
            // this list is still used to remove the rows.
            var timeProfilesToDelete = SelectedItems.ToList();

            // Every profile is validated before any is deleted. If the second of three selected
            // profiles fails, its errors are shown one per line and none of the three is deleted.
            foreach (ComponentTimeProfileViewModel timeProfileViewModel in timeProfilesToDelete)
            {
                ValidationResult<ComponentTimeProfile> result =
                    componentsManager.CanDeleteComponentTimeProfile(timeProfileViewModel.Entity);
                if (!result.IsValid)
                {
                    string message = string.Join(Environment.NewLine, result.EntityValidationErrors);
                    UiServices.MessageBoxService.ShowMessage(message);
                    return;
                }
            }

            try
            {
                // All deletions go through a single SaveChanges. On any exception every selected
                // entity is reverted and the rows stay in the grid.
                timeProfilesToDelete.ForEach(tp => componentsManager.DeleteComponentTimeProfile(tp.Entity));
                unitOfWork.SaveChanges();
            }
            catch
            {
                timeProfilesToDelete.ForEach(tp => componentsManager.RevertChanges(tp.Entity));
                UiServices.MessageBoxService.ShowMessage(TimeProfilesStrings.TimeProfileDeleteFailed);
                return;
            }

            // The selection is cleared before its rows are removed from Data, and PostponeEvents
            // groups the removals while they are made.
            SelectedItems.Clear();
            using (Data.PostponeEvents())
            {
                foreach (ComponentTimeProfileViewModel timeProfileViewModel in timeProfilesToDelete)
                {
                    Data.Remove(timeProfileViewModel);
                }
            }
            UiServices.MessageBoxService.ShowMessage(TimeProfilesStrings.TimeProfileDeleteSuccess);
        }

        private void AssignElectronicComponentsToTimeProfile()
        {
            OpenModalDialogMessage<ComponentTimeProfileViewModel> detailHostMessage =
                new OpenModalDialogMessage<ComponentTimeProfileViewModel>("ComponentTimeProfileAssignElectronicComponentsDetail", SelectedItems.Single());
            MessengerInstance.Send(detailHostMessage);
        }

        private void ComponentsAssignDetailClosed(ModalDialogClosedMessage<ComponentTimeProfileAssignElectronicComponentsViewModel> closedMessage)
        {
            // Passes the closed-dialog message to RefreshRow, which updates the row of the profile
            // that was edited in the dialog.
            RefreshRow(closedMessage);
        }

        protected override void ReloadEntity(ComponentTimeProfile entity)
        {
            // Asks the manager to reload this entity.
            this.componentsManager.ReloadComponentTimeProfile(entity);
        }

        protected override ComponentTimeProfile GetEntity(int id)
        {
            // Loads the profile by id through the manager, including its details.
            return componentsManager.GetComponentTimeProfileIncludingDetails(id);
        }

        /// <summary>
        /// Creating a profile needs the create permission and does not depend on the selection.
        /// </summary>
        private bool _createTimeProfileCommandCanExecute() => CreateTimeProfileCanExecute() && currentUserManager.CanExecute(TimeProfileActions.ComponentTimeProfileManagementCreate);

        /// <summary>
        /// Modifying needs a single selected row, which matches the Single() call in
        /// ModifyTimeProfile, and also the TimeProfileModify permission.
        /// </summary>
        private bool _modifyTimeProfileCommandCanExecute() => CanExecuteForSingleSelectedItem() && currentUserManager.CanExecute(TimeProfileActions.ComponentTimeProfileManagementUpdate);
        /// <summary>
        /// Assigning electronic components needs exactly one selected row and the assignment
        /// permission.
        /// </summary>
        private bool _focusComponentAssignmentCommandCanExecute() => CanExecuteForSingleSelectedItem() && currentUserManager.CanExecute(TimeProfileActions.ComponentTimeProfileAssignElectronicComponents);

        private void ShowPrintPreview() => MessengerInstance.Send(new GridPrintPreviewMessage());

        /// <summary>
        /// Print preview needs the base CanExecute check and the grid print permission, and it only
        /// sends a GridPrintPreviewMessage.
        /// </summary>
        private bool _printPreviewCommandCanExecute() => CanExecute() && currentUserManager.CanExecute(TimeProfileActions.GridPrintPreview);
    }
}
