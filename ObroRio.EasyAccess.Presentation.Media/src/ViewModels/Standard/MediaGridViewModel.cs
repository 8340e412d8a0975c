/*
 * Standard-edition media grid view model that hands all shared services to the StandardAndFocus
 * base and adds two Standard-only rules. It listens for the lost-medium wizard closing and then
 * refreshes only the medium that wizard handled. It builds Standard row view models with
 * mechanical details tied to the mechanic licence. It also blocks the medium live-jobs command
 * while any VNT device is active.
 */
using System;

using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.AccessRights;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.SeaNet;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Media.LostMediumWizard.ViewModels;
using ObroRio.EasyAccess.Presentation.Media.LostMediumWizard.ViewModels.Common;
using ObroRio.EasyAccess.Presentation.Media.LostMediumWizard.ViewModels.Standard;
using ObroRio.EasyAccess.Presentation.Media.ViewModels.StandardAndFocus;
using ObroRio.EasyAccess.Reporting.Services;

using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Standard
{
    [PhilosophySpecific(Philosophy.Standard)]
    public class MediaGridViewModel : Presentation.Media.ViewModels.StandardAndFocus.MediaGridViewModel
    {
        #region Private fields

        /// <summary>
        /// Only used by CanExecuteMediumLiveJobsCommand to check for active VNT devices.
        /// </summary>
        private readonly IVntManager vntManager;

        #endregion

        #region Construction

        public MediaGridViewModel(IMediaManagerStandardAndFocus mediaManagerStandardAndFocus, IComponentsManagerStandardAndFocus componentsManagerStandardAndFocus, IAccessRightsManager accessRightsManager, IPeopleManager peopleManager, IJobManager jobManager, IChangeHandlerManager changeHandlerManager, IPersonReportManager personReportManager, ICurrentUserManager currentUserManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices, IShellCommands shellCommands, ILogger logger, IDatesValidator datesValidator, IPelriRel pelriRel, IMediaBusinessLogic mediaBusinessLogic, IVntManager vntManager, IInfoBarService infoBarService)
            : base(mediaManagerStandardAndFocus, componentsManagerStandardAndFocus, accessRightsManager, peopleManager, jobManager, changeHandlerManager, personReportManager, currentUserManager, unitOfWork, uiServices, shellCommands, logger, datesValidator, pelriRel, mediaBusinessLogic, infoBarService)
        {
            this.vntManager = vntManager;
            // Registered with this instance as recipient, so the handler runs for every
            // wizard-closed message sent through MessengerInstance while this view model is
            // registered.
            MessengerInstance.Register<ModalDialogClosedMessage<LostMediumWizardViewModel<StandardComponentItemViewModel>>>(this, this.OnLostMediumWizardClose);
        }

        /// <summary>
        /// async void because the messenger calls a void handler; the messenger does not wait for
        /// the refresh to finish, and an exception from it is not returned to the sender.
        /// </summary>
        private async void OnLostMediumWizardClose(ModalDialogClosedMessage<LostMediumWizardViewModel<StandardComponentItemViewModel>> message)
        {
            if (message != null)
            {
                // Wraps the single id in an array so only the row of the medium the wizard handled
                // is reloaded, not the whole grid.
                await this.RefreshViewModels(new[] { message.Parameters.MediumIdToDeny });
            }
        }

        #endregion

        #region Overrides of StandardViewModelBase

        protected override Presentation.Media.ViewModels.StandardAndFocus.MediumExpandableViewModel CreateEmptyViewModel()
        {
            // The last constructor argument is passed as null, and mechanical details are shown
            // only when IsLicensedForMechanic is true at the time the row is created.
            return new MediumExpandableViewModel(MediaManagerStandardAndFocus, ComponentsManagerStandardAndFocus, AccessRightsManager, PeopleManager, JobManager, ChangeHandlerManager, UnitOfWork, UiServices, DatesValidator, Logger, MediaBusinessLogic, null) { ShouldShowMechanicalDetails = IsLicensedForMechanic };
        }

        #endregion

        protected override bool CanExecuteMediumLiveJobsCommand()
        {
            // Both conditions must hold: if the base allows the command but any VNT device is
            // active, the command stays disabled.
            return base.CanExecuteMediumLiveJobsCommand() && !this.vntManager.HasActiveVntDevices();
        }
    }
}
