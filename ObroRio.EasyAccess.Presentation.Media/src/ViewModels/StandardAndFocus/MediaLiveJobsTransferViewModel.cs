using System.Linq;
using Autofac;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Communication.Job.CommandResponses;
using ObroRio.EasyAccess.Communication.Job.CommandResponses.Sep;
using ObroRio.EasyAccess.Communication.Job.JobErrors;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Helpers;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.ViewModels;
using ObroRio.EasyAccess.Data.Formatters;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.StandardAndFocus
{
    [PhilosophySpecific(Philosophy.Focus, Philosophy.Standard)]
    public class MediaLiveJobsTransferViewModel : Common.MediaLiveJobsTransferViewModel
    {
        private readonly IPelriRel pelriRel;
        private readonly ICurrentUserManager userManager;

        public MediaLiveJobsTransferViewModel(IDeviceManager deviceManager, ILogger logger, IJobManager jobManager,
             IPelriRel pelriRel, IMediaManager mediaManager, IFormattersManager formattersManager, ICurrentUserManager userManager,
            IUiServicesFacade uiServicesFacade, IJobTransactionScope scope, IJobErrorReport jobErrorReport, IChangeHandlerManager changeHandlerManager)
            : base(deviceManager, logger, jobManager, pelriRel, mediaManager, formattersManager, userManager, uiServicesFacade, scope, jobErrorReport, changeHandlerManager)
        {
            this.pelriRel = pelriRel;
            this.userManager = userManager;
        }

        /// <summary>
        /// Any failed transfer reports an execution failure unless the device's search
        /// response shows a different medium.
        /// </summary>
        protected override void FailedTransfer(JobResult jobResult)
        {
            // Only the first SearchMediumResponse is used; later ones are ignored.
            var cr = jobResult.CommandResults.FirstOrDefault(result => result is SearchMediumResponse) as SearchMediumResponse;
            JobExecutionResult = JobExecutionResult.ExecutionFailure;

            // With no search response, the result stays ExecutionFailure and nothing is
            // flagged.
            if (cr != null)
            {
                SearchResult = cr;

                // A found medium that does not match the expected one is reported as an incorrect
                // medium and marked corrupt by its medium and company codes.
                if (!CompareMedium(cr))
                {
                    JobExecutionResult = JobExecutionResult.IncorrectMedium;
                    SaveCorruptFlag(cr.MediumCode, cr.CompanyCode);
                }
            }
        }
    }
}
