/*
 * Supplies the FocusPro variant of the live jobs transfer view model. The class adds no logic of
 * its own: the constructor hands all eleven dependencies straight to
 * ComponentsLiveJobsTransferViewModelBase, and the only behaviour it changes is the HideJobNumber
 * flag.
 */
using ObroRio.EasyAccess.Common.Core;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Communication.Job.JobErrors;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Helpers;
using ObroRio.EasyAccess.Data.Formatters;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels.FocusPro
{
    /// <summary>
    /// The attribute ties this class to the FocusPro philosophy only.
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class ComponentsLiveJobsTransferViewModel : ComponentsLiveJobsTransferViewModelBase
    {
        /// <summary>
        /// Overrides the base's HideJobNumber flag; the base class decides what the flag controls.
        /// </summary>
        protected override bool HideJobNumber
        {
            // The value is a constant false and is not read from any state.
            get { return false; }
        }

        /// <summary>
        /// The dependencies are passed to the base constructor in the same order they are received.
        /// </summary>
        public ComponentsLiveJobsTransferViewModel(
            IDeviceManager deviceManager, 
            ILogger logger, 
            IJobManager jobManager,
            IPelriRel pelriRel, 
            IComponentsManager componentsManager, 
            IFormattersManager formattersManager,
            ICurrentUserManager userManager, 
            IUiServicesFacade uiServicesFacade, 
            IJobTransactionScope scope,
            IJobErrorReport jobErrorReport, 
            IChangeHandlerManager changeHandlerManager)
            : base(deviceManager, logger, jobManager, pelriRel, componentsManager, formattersManager, userManager, uiServicesFacade, scope, jobErrorReport, changeHandlerManager)
        {
        }
    }
}
