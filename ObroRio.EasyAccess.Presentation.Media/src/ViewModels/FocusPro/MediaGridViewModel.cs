/*
 * FocusPro media grid built directly on the common grid base with FocusPro expandable rows. The
 * constructor registers a print-locking-plan-matrix command with the shell and subscribes to a
 * can-execute message and to the close of the FocusPro lost-medium wizard; Cleanup unregisters
 * that shell command. LoadData adds a grid-wide flag that says whether rows may show validation
 * expiry, and GetEntity attaches the medium's capacity when the medium has one.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Licensing;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using System.Linq;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Media.LostMediumWizard.ViewModels.Common;
using ObroRio.EasyAccess.Presentation.Media.LostMediumWizard.ViewModels.FocusPro;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services.AccessRights;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Reporting.Services;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.FocusPro
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class MediaGridViewModel : Common.MediaGridViewModelBase<MediumExpandableViewModel>
    {
        public MediaGridViewModel(
            IMediaManager mediaManager,
            IComponentsManager componentsManager,
            IAccessRightsManager accessRightsManager,
            IPeopleManager peopleManager, 
            IJobManager jobManager,
            IChangeHandlerManager changeHandlerManager,
            IPersonReportManager personReportManager,
            ICurrentUserManager currentUserManager, 
            IUnitOfWorkService unitOfWork, 
            IUiServicesFacade uiServices,
            IShellCommands shellCommands, 
            ILogger logger,
            IDatesValidator datesValidator,
            IPelriRel pelriRel,
            IMediaBusinessLogic mediaBusinessLogic,
            IInfoBarService infoBarService)
            : base(mediaManager, componentsManager, accessRightsManager, peopleManager, jobManager, changeHandlerManager, personReportManager, currentUserManager, unitOfWork, uiServices, shellCommands, logger, datesValidator, pelriRel, mediaBusinessLogic, infoBarService)
        {
            // Clicking sends a PrintLockingplanMatrixMessage for another part of the app to
            // handle, and CanPrintLockingPlanMatrix decides whether the command is enabled.
            var printLockingplanMatrixCommand = new SafeRelayCommand(() => this.MessengerInstance.Send(new PrintLockingplanMatrixMessage()), this.CanPrintLockingPlanMatrix);
            this.ShellCommands.PrintLockingplanMatrixCommand.RegisterCommand(printLockingplanMatrixCommand);

            MessengerInstance.Register<MediaPrintLockingPlanCanExecuteMessage>(this, PrintLockingPlanCanExecute);

            MessengerInstance.Register<ModalDialogClosedMessage<LostMediumWizardViewModel<FocusProComponentItemViewModel>>>(this, this.OnLostMediumWizardClose);
        }

        /// <summary>
        /// Reloads licence info so later CanPrintLockingPlanMatrix checks read the current licence.
        /// </summary>
        private void PrintLockingPlanCanExecute(MediaPrintLockingPlanCanExecuteMessage msg)
        {
            // get current license
            this.CurrentUserManager.ReloadLicenseInfo();
        }

        private bool CanPrintLockingPlanMatrix()
        {
            // All three conditions must be true: a non-null licence key, this view model's
            // CanExecute, and a licence that covers mechanics.
            var canSendPrintLockingPan = CurrentUserManager.CurrentLicense.LicenseKey != null &&
                                            this.CanExecute() &&
                                            IsLicensedForMechanic;

            // The right check with 15004 is evaluated only when the earlier conditions already
            // passed, since && stops at the first false.
            return canSendPrintLockingPan && CurrentUserManager.CanExecute(15004);
        }

        private async void OnLostMediumWizardClose(ModalDialogClosedMessage<LostMediumWizardViewModel<FocusProComponentItemViewModel>> message)
        {
            // Null messages are ignored; otherwise only the medium named in the wizard's
            // parameters is refreshed.
            if (message != null)
            {
                await this.RefreshViewModels(new[] { message.Parameters.MediumIdToDeny });
            }
        }

        protected override MediumExpandableViewModel CreateEmptyViewModel()
        {
            // Rows use the plain media and component managers, and mechanical details follow the
            // mechanic licence.
            return new MediumExpandableViewModel(MediaManager, ComponentsManager, AccessRightsManager, PeopleManager, JobManager, ChangeHandlerManager, UnitOfWork, UiServices, DatesValidator, Logger, MediaBusinessLogic)
            {
                ShouldShowMechanicalDetails = IsLicensedForMechanic
            };
        }

        protected override System.Collections.Generic.IList<MediumExpandableViewModel> LoadData()
        {
            var allMediums = base.LoadData();
            var allComponents = ComponentsManager.GetAllElectronicComponentsInCurrentLockingPlan();

            // True only if no component in the locking plan has ValidationModeId 2; with no
            // components at all, All returns true.
            bool canShowValidationExpiry = allComponents.All(c => c.ValidationModeId != 2);
            
            // The same flag is copied to every row, so a single matching component hides expiry
            // for all media.
            foreach (var medium in allMediums)
            {
                medium.CanShowValidationExpiry = canShowValidationExpiry;
            }
            return allMediums;
        }

        public override void Cleanup()
        {
            // The base cleanup runs first; the shell command registered in the constructor is then
            // unregistered so the shell stops routing print requests to this instance.
            base.Cleanup();

            ShellCommands.PrintLockingplanMatrixCommand.UnregisterCommand();
        }

        protected override Data.Model.Media.Medium GetEntity(int id)
        {
            Data.Model.Media.Medium medium = base.GetEntity(id);

            if (medium is StandardUseElectronicMedium standardUseElectronicMedium)
            {
                // A capacity id of 0 means no capacity is loaded, and MediumCapacity is left as
                // the base returned it.
                if (standardUseElectronicMedium.MediumCapacityId != 0)
                {
                    standardUseElectronicMedium.MediumCapacity = MediaManager.GetMediumCapacity(standardUseElectronicMedium.MediumCapacityId);
                }
            }
        
            return medium;
        }
    }
}
