/*
 * Abstract media grid for Standard and Focus. It passes the Standard and Focus managers to the
 * base class and also keeps them for derived grids. The constructor wires a print-matrix command
 * into the shell, and Cleanup removes it again. Assigning an access profile to a medium is
 * switched off for every grid built on this class.
 */
using GalaSoft.MvvmLight.Command;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.AccessRights;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Media.ViewModels.Common;
using ObroRio.EasyAccess.Reporting.Services;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.StandardAndFocus
{
    public abstract class MediaGridViewModel : MediaGridViewModelBase<MediumExpandableViewModel>
    {
        /// <summary>
        /// The same instance given to the base constructor, kept here under its Standard and Focus
        /// interface for derived classes.
        /// </summary>
        protected IMediaManagerStandardAndFocus MediaManagerStandardAndFocus { get; private set; }
        protected IComponentsManagerStandardAndFocus ComponentsManagerStandardAndFocus { get; private set; }

        protected MediaGridViewModel(IMediaManagerStandardAndFocus mediaManagerStandardAndFocus, IComponentsManagerStandardAndFocus componentsManagerStandardAndFocus, IAccessRightsManager accessRightsManager, IPeopleManager peopleManager, IJobManager jobManager, IChangeHandlerManager changeHandlerManager, IPersonReportManager personReportManager, ICurrentUserManager currentUserManager, 
            IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices, IShellCommands shellCommands, ILogger logger, IDatesValidator datesValidator, IPelriRel pelriRel, IMediaBusinessLogic mediaBusinessLogic, IInfoBarService infoBarService)
            : base(mediaManagerStandardAndFocus, componentsManagerStandardAndFocus, accessRightsManager, peopleManager, jobManager, changeHandlerManager, personReportManager, currentUserManager, 
                unitOfWork, uiServices, shellCommands, logger, datesValidator, pelriRel, mediaBusinessLogic, infoBarService)
        {
            this.MediaManagerStandardAndFocus = mediaManagerStandardAndFocus;
            this.ComponentsManagerStandardAndFocus = componentsManagerStandardAndFocus;

            // The command does not print anything itself; it broadcasts a
            // PrintLockingplanMatrixMessage, and CanPrintLockingPlanMatrix decides whether it can
            // run.
            var printLockingPlanMatrix = new SafeRelayCommand(() => MessengerInstance.Send(new PrintLockingplanMatrixMessage()), CanPrintLockingPlanMatrix);

            // This registration is paired with UnregisterCommand in Cleanup; if Cleanup is
            // skipped, the shell command stays bound to this view model's command.
            ShellCommands.PrintLockingplanMatrixCommand.RegisterCommand(printLockingPlanMatrix);
        }

        private bool CanPrintLockingPlanMatrix()
        {
            // All three must hold: the base CanExecute, a mechanic licence, and the current user's
            // right to PrintLockingPlanMatrix.
            return CanExecute() && IsLicensedForMechanic && CurrentUserManager.CanExecute(LockingPlanActions.PrintLockingPlanMatrix);
        }

        protected override bool CanExecuteAssignAccessProfileToMediumCommand()
        {
            // Always false, so this grid never allows assigning an access profile to a medium.
            return false;
        }

        public override void Cleanup()
        {
            base.Cleanup();

            // Runs after the base cleanup and undoes the registration made in the constructor.
            ShellCommands.PrintLockingplanMatrixCommand.UnregisterCommand();
        }
    }
}
