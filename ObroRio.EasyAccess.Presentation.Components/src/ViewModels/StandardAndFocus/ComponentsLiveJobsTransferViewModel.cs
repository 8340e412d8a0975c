/*
 * Live job-transfer view model shared by the Focus and Standard philosophies. It forwards its
 * services to ComponentsLiveJobsTransferViewModelBase, hides the job number, and clears a
 * non-error info bar message before handing DoMutation to the base.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Communication.Job.JobErrors;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Helpers;
using ObroRio.EasyAccess.Data.Formatters;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels.StandardAndFocus
{
    [PhilosophySpecific(Philosophy.Focus, Philosophy.Standard)]
    public class ComponentsLiveJobsTransferViewModel : ComponentsLiveJobsTransferViewModelBase
    {
        /// <summary>
        /// The base call reorders the arguments: componentsManager, which is last here, is passed
        /// fifth to the base, between pelriRel and formattersManager, so any change to either
        /// signature must keep this mapping.
        /// </summary>
        public ComponentsLiveJobsTransferViewModel(IDeviceManager deviceManager, ILogger logger, IJobManager jobManager,
            IPelriRel pelriRel, IFormattersManager formattersManager,
            ICurrentUserManager userManager, IUiServicesFacade uiServicesFacade, IJobTransactionScope scope,
            IJobErrorReport jobErrorReport, IComponentsManager componentsManager, IChangeHandlerManager changeHandlerManager) 
            : base(deviceManager, logger, jobManager, pelriRel, componentsManager, formattersManager,
                  userManager, uiServicesFacade, scope, jobErrorReport, changeHandlerManager)
        {
        }

        protected override bool HideJobNumber => true;

        protected override DeviceResult DoMutation()
        {
            // Only a visible informational message is cleared, so an error message stays on
            // screen. base.DoMutation then runs either way and supplies the result.
            if (InfoBar.IsInfoBarVisible && !InfoBar.IsInfoBarIndicatingError)
            {
                InfoBar.ClearInfoBar();
            }

            return base.DoMutation();
        }
    }
}
