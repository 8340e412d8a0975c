/*
 * Focus-edition media grid that adds VNT device awareness to the shared Standard/Focus grid. The
 * constructor stores the VNT manager and subscribes to the close message of the Focus-variant
 * lost-medium wizard, so the grid refreshes the affected medium row once that dialog closes. Each
 * row is built through CreateEmptyViewModel as a Focus expandable medium view model that receives
 * the same VNT manager. The live-jobs command stays disabled whenever any VNT device exists, on
 * top of the base rules.
 */
using System.Windows;
using GalaSoft.MvvmLight.Ioc;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Licensing;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
using ObroRio.EasyAccess.Common.Services.SeaNet;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Media.LostMediumWizard.ViewModels.Common;
using ObroRio.EasyAccess.Presentation.Media.LostMediumWizard.ViewModels.Focus;
using ObroRio.EasyAccess.Presentation.Media.ViewModels.StandardAndFocus;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Common.Services.AccessRights;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Reporting.Services;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Focus
{
    /// <summary>
    /// Marks this class as the Focus-edition variant of the grid.
    /// </summary>
    [PhilosophySpecific(Philosophy.Focus)]
    public class MediaGridViewModel : StandardAndFocus.MediaGridViewModel
    {
        /// <summary>
        /// Kept so rows created later can be given the same VNT manager and the live-jobs check can
        /// query devices.
        /// </summary>
        private readonly IVntManager vntManager;

        public MediaGridViewModel(
            IMediaManagerStandardAndFocus mediaManagerStandardAndFocus,
            IComponentsManagerStandardAndFocus componentsManagerStandardAndFocus,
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
            IVntManager vntManager,
            IInfoBarService infoBarService)
            : base(mediaManagerStandardAndFocus, componentsManagerStandardAndFocus, accessRightsManager, peopleManager, jobManager, changeHandlerManager, personReportManager, currentUserManager, unitOfWork, uiServices, shellCommands, logger, datesValidator, pelriRel, mediaBusinessLogic, infoBarService)
        {
            this.vntManager = vntManager;

            // Only closes of the wizard typed to FocusComponentItemViewModel reach this handler,
            // because the messenger matches on the exact generic message type.
            this.MessengerInstance.Register<ModalDialogClosedMessage<LostMediumWizardViewModel<FocusComponentItemViewModel>>>(this, this.OnLostMediumWizardClose);
        }

        private async void OnLostMediumWizardClose(ModalDialogClosedMessage<LostMediumWizardViewModel<FocusComponentItemViewModel>> message)
        {
            // A null message is ignored; otherwise only the row of the medium the wizard targeted
            // is reloaded, not the whole grid.
            if (message != null)
            {
                await this.RefreshViewModels(new[] { message.Parameters.MediumIdToDeny });
            }
        }

        protected override StandardAndFocus.MediumExpandableViewModel CreateEmptyViewModel()
        {
            // Mechanical details show only when the current licence covers mechanics, and the row
            // receives the VNT manager the grid holds.
            return new MediumExpandableViewModel(MediaManagerStandardAndFocus, ComponentsManagerStandardAndFocus, AccessRightsManager, PeopleManager, JobManager, ChangeHandlerManager, UnitOfWork, UiServices, DatesValidator, Logger, MediaBusinessLogic, vntManager)
            {
                ShouldShowMechanicalDetails = IsLicensedForMechanic
            };
        }

        protected override bool CanExecuteMediumLiveJobsCommand()
        {
            // Both conditions must hold, so a single VNT device anywhere blocks live jobs even
            // when the base check allows them.
            return base.CanExecuteMediumLiveJobsCommand() && !vntManager.ExistsAnyVntDevice();
        }
    }
}
