using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.ReadStore.Jobs;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Jobs.ViewModels
{
    /// <summary>
    /// View model for the jobs transfer archived view.
    /// </summary>
    public class JobTransfersArchivedGridViewModel : JobTransfersGridViewModel
    {
        /// <summary>
        /// Gets collection of supported job transfer status ids.
        /// </summary>
        protected override int[] JobStatusesFilter
        {
            // Limits this grid to finished transfers, Done and Cancelled. A new array is returned
            // on each access.
            get
            {
                return new[]
                {
                    JobTransferStatus.Finished,
                    JobTransferStatus.Cancelled
                };
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="query">Query</param>
        /// <param name="jobManager">Job manager.</param>
        /// <param name="changeHandlerManager">Change handler manager</param>
        /// <param name="unitOfWork">Unit of work service.</param>
        /// <param name="uiServices">UI services.</param>
        /// <param name="shellCommands">Shell commands</param>
        /// <param name="userManager">UserManager</param>
        /// <param name="logger">Logger</param>
        /// <param name="currentUserManager">The current user manager.</param>
        public JobTransfersArchivedGridViewModel(
            IJobTransfersGridQuery query,
            IJobManager jobManager,
            IChangeHandlerManager changeHandlerManager,
            IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServices,
            IShellCommands shellCommands,
            ICurrentUserManager userManager,
            ILogger logger,
            ICurrentUserManager currentUserManager
            ) : base(
                        query,
                        jobManager,
                        changeHandlerManager,
                        unitOfWork,
                        uiServices,
                        shellCommands,
                        userManager,
                        logger,
                        currentUserManager)
        {
            // jobs revert not available for ended jobs
            shellCommands.RevertJobCommand.UnregisterCommand();
            // Set after the base constructor has run, so any use of ViewName during base
            // construction sees the base value instead.
            ViewName = "JobTransfersArchivedGrid";
        }
    }
}
