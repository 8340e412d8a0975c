/*
 * Start screen that offers three wizards plus a close action. Each open command is enabled only
 * when the current user manager's CanExecute returns true for that command's own numeric code.
 * Running an open command first sends ModalDialogClosedMessage to close this dialog and then an
 * OpenModalDialogMessage for the access profile, freepass or media block wizard view model under
 * its service name. The close command only sends the closing message.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.FreepassWizard.ViewModels;
using ObroRio.EasyAccess.Presentation.MediaBlockWizard.ViewModels;
using System.Windows.Input;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.AccessProfileWizard.ViewModels
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class InitialWizardScreenViewModel : ViewModelBase
    {
        /// <summary>
        /// The commands are created once in the constructor and exposed read-only through the
        /// ICommand properties below.
        /// </summary>
        private readonly SafeRelayCommand openAccessProfileManagementCommand;
        private readonly SafeRelayCommand openFreepassCreationCommand;
        private readonly SafeRelayCommand openMediumBlockCommand;
        private readonly SafeRelayCommand closeCommand;
        private readonly ICurrentUserManager currentUserManager;
        private readonly ILogger logger;

        public ICommand OpenAccessProfileManagementCommand
        {
            get { return this.openAccessProfileManagementCommand; }
        }

        public ICommand OpenFreepassCreationCommand
        {
            get { return this.openFreepassCreationCommand; }
        }

        public ICommand OpenMediumBlockCommand
        {
            get { return this.openMediumBlockCommand; }
        }

        public ICommand CloseCommand
        {
            get { return this.closeCommand; }
        }

        public InitialWizardScreenViewModel(ICurrentUserManager currentUserManager, ILogger logger)
        {
            this.currentUserManager = currentUserManager;
            this.logger = logger;
            // Each open command pairs its action with a can-execute check based on CanExecute and
            // a fixed code.
            this.openAccessProfileManagementCommand = new SafeRelayCommand(OpenAccessProfileManagement, CanOpenAccessProfileManagement);
            this.openFreepassCreationCommand = new SafeRelayCommand(OpenFreepassCreation, CanOpenFreepassCreation);
            this.openMediumBlockCommand = new SafeRelayCommand(OpenMediumBlockManagement, CanOpenMediumBlock);
            // The close command gets the logger instead of a can-execute method, so it is not
            // gated by the user manager.
            this.closeCommand = new SafeRelayCommand(this.OnCloseCommand, this.logger);
        }

        private bool CanOpenAccessProfileManagement()
        {
            // The result depends on the current user, so the same button can be enabled for one
            // user and disabled for another.
            return this.currentUserManager.CanExecute(12001);
        }

        private bool CanOpenFreepassCreation()
        {
            return this.currentUserManager.CanExecute(12002);
        }

        private bool CanOpenMediumBlock()
        {
            return this.currentUserManager.CanExecute(12003);
        }

        private void OnCloseCommand()
        {
            this.MessengerInstance.Send(new ModalDialogClosedMessage());
        }

        private void OpenAccessProfileManagement()
        {
            // This dialog is closed before the next one opens, so only one modal dialog is
            // requested at a time.
            MessengerInstance.Send(new ModalDialogClosedMessage());
            // "AccessProfileWizard" matches AccessProfileWizardController.ServiceName, which
            // resolves the wizard navigator under that same name.
            MessengerInstance.Send(new OpenModalDialogMessage<AccessProfileWizardViewModel>("AccessProfileWizard", null));
        }

        private void OpenFreepassCreation()
        {
            MessengerInstance.Send(new ModalDialogClosedMessage());
            MessengerInstance.Send(new OpenModalDialogMessage<FreepassWizardViewModel>("FreepassWizard", null));
        }

        private void OpenMediumBlockManagement()
        {
            MessengerInstance.Send(new ModalDialogClosedMessage());
            MessengerInstance.Send(new OpenModalDialogMessage<MediaBlockWizardViewModel>("MediaBlockWizard", null));
        }
    }
}
