/*
 * Wires the access profile grid's toolbar actions into shared shell commands and turns each one
 * into a messenger request. The constructor wraps five handlers in SafeRelayCommand objects and
 * registers them on composite commands owned by shellCommands, and Cleanup unregisters those same
 * five. Each CanExecute pairs a state check from the base class with a right of the current user.
 * Each Execute sends a message, either to open a modal dialog or to request a print preview, and
 * does no data work itself.
 */
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Localization.Presentation.Access;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using System;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.WriteStore;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.AccessProfiles.ViewModels
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class AccessProfilesGridViewModel : AccessProfilesGridViewModelBase
    {
        private readonly IShellCommands shellCommands;

        /// <summary>
        /// Registers the grid's handlers on the shell commands that Cleanup unregisters.
        /// </summary>
        public AccessProfilesGridViewModel(IAccessProfileManager accessProfileManager, IEntryPointsManager entryPointManager, IComponentsManager componentsManager, IMediaManager mediaManager, ICurrentUserManager currentUserManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices, IHierarchyLogic hierarchyLogic, ILogger logger, IDatesValidator datesValidator, ICommandBus commandBus, IShellCommands shellCommands)
            : base(accessProfileManager, entryPointManager, componentsManager, mediaManager, currentUserManager, unitOfWork, uiServices, hierarchyLogic, logger, datesValidator, commandBus, shellCommands)
        {
            // The base class also receives shellCommands, but this class keeps its own reference
            // because Cleanup and LeftMouseDoubleClickCommand need the same instance that the
            // constructor registered on.
            this.shellCommands = shellCommands;
            shellCommands.NewAccessProfileCommand.RegisterCommand(new SafeRelayCommand(OnNewAccessProfileExecute, OnNewAccessProfileCanExecute));
            shellCommands.ModifyAccessProfileCommand.RegisterCommand(new SafeRelayCommand(OnModifyAccessProfileExecute, OnModifyAccessProfileCanExecute));
            // Delete uses the all-selected-items state check, so it can apply to a multi-row
            // selection. Modify and assign use the single-item check instead. Its right is a named
            // constant, while the other commands pass plain numbers.
            shellCommands.DeleteAccessProfileCommand.RegisterCommand(new SafeRelayCommand(DeleteProfiles, () => CanExecuteForAllSelectedItems() && CurrentUserManager.CanExecute(AccessProfilesActions.AccessProfilesManagementDelete)));
            shellCommands.AssignMediumToAccessProfileCommand.RegisterCommand(new SafeRelayCommand(OnAssignMediumToAccessProfilesExecute, OnAssignMediumToAccessProfileCanExecute));
            shellCommands.GridPrintPreviewCommand.RegisterCommand(new SafeRelayCommand(OnPrintPreviewExecute, OnPrintPreviewCanExecute));
        }

        /// <summary>
        /// Double-clicking a row runs the same command as the modify action, with the same rights
        /// check.
        /// </summary>
        public override ICommand LeftMouseDoubleClickCommand
        {
            get { return shellCommands.ModifyAccessProfileCommand; }
        }

        /// <summary>
        /// Every command registered for this grid is unregistered here, so a disposed grid no
        /// longer answers the shell commands.
        /// </summary>
        public override void Cleanup()
        {
            // There must be one unregister line here for each RegisterCommand in the constructor.
            // A command added there without a matching line would stay registered after Cleanup.
            base.Cleanup();
            shellCommands.NewAccessProfileCommand.UnregisterCommand();
            shellCommands.ModifyAccessProfileCommand.UnregisterCommand();
            shellCommands.DeleteAccessProfileCommand.UnregisterCommand();
            shellCommands.AssignMediumToAccessProfileCommand.UnregisterCommand();
            shellCommands.GridPrintPreviewCommand.UnregisterCommand();
        }

        #region NewAccessProfileCommand

        private void OnNewAccessProfileExecute()
        {
            // A new profile gets an empty detail view model built by the base class. Modify sends
            // only an id, under the same dialog key.
            MessengerInstance.Send(new OpenModalDialogMessage<AccessProfileViewModelForDetail>("AccessProfileDetail", CreateEmptyDetailViewModel()));
        }

        /// <summary>
        /// Each command needs both a state check from the base class and the matching right of the
        /// current user.
        /// </summary>
        private bool OnNewAccessProfileCanExecute()
        {
            return CanExecute() && CurrentUserManager.CanExecute(3001);
        }

        #endregion

        #region ModifyAccessProfileCommand

        /// <summary>
        /// Single() here requires exactly one selected item, so OnModifyAccessProfileCanExecute
        /// must not enable the command for any other selection.
        /// </summary>
        private void OnModifyAccessProfileExecute()
        {
            // Single throws unless exactly one item is selected.
            MessengerInstance.Send(new OpenModalDialogMessage<AccessProfileViewModelForDetail>("AccessProfileDetail", SelectedItems.Single().Id));
        }

        private bool OnModifyAccessProfileCanExecute()
        {
            // This is the single-item state check that the Single() call in the handler depends
            // on.
            return CanExecuteForSingleSelectedItem() && CurrentUserManager.CanExecute(3004);
        }

        #endregion

        #region AssignMediumToAccessProfileCommand

        /// <summary>
        /// Like modify, this calls Single() on the selection and relies on its can-execute check
        /// allowing exactly one selected item.
        /// </summary>
        private void OnAssignMediumToAccessProfilesExecute()
        {
            // Passes the row view model itself rather than its id, so the dialog works on the
            // grid's instance.
            MessengerInstance.Send(new OpenModalDialogMessage<AccessProfileGridRowViewModel>("AccessProfileAssignMediaDetail", SelectedItems.Single()));
        }

        private bool OnAssignMediumToAccessProfileCanExecute()
        {
            return CanExecuteForSingleSelectedItem() && CurrentUserManager.CanExecute(3005);
        }

        #endregion

        #region GridPrintPreviewCommand

        /// <summary>
        /// The message carries no payload. Only the state and rights checks below decide whether
        /// the preview can be requested.
        /// </summary>
        private void OnPrintPreviewExecute()
        {
            MessengerInstance.Send(new GridPrintPreviewMessage());
        }

        private bool OnPrintPreviewCanExecute()
        {
            // Like the new command, this uses the plain CanExecute() check rather than a
            // selection-based one, so preview availability does not depend on how many rows are
            // selected.
            return CanExecute() && CurrentUserManager.CanExecute(3006);
        }

        #endregion
    }
}
