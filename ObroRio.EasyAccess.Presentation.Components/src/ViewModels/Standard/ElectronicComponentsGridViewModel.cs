/*
 * Standard-philosophy grid view model for electronic components. It declares nothing beyond its
 * constructor, which forwards fourteen services in their declared order to
 * ElectronicComponentsGridViewModelBase, so loading, querying and commands all come from that
 * base. Its one Standard-specific dependency is dataQuery, typed
 * IElectronicComponentsGridQueryStandard, and no argument is checked at this level.
 */
using Autofac;
using GalaSoft.MvvmLight.Command;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Data.Formatters;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.ReadStore.Components.Standard;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels.Standard
{
    /// <summary>
    /// Marked for the Standard philosophy only, like ElectronicComponentViewModelForDetail, whereas
    /// ComponentsLiveJobsTransferViewModel is marked for both Focus and Standard. A new variant for
    /// another philosophy would need its own class and attribute rather than a change to this one.
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard)]
    public class ElectronicComponentsGridViewModel : ElectronicComponentsGridViewModelBase
    {
        #region Construction
        /// <summary>
        /// Argument order must match the base constructor exactly, since several parameters share
        /// interface-free positions only by convention; note jobsManager is passed third and
        /// pelriRel after logger.
        /// </summary>
        public ElectronicComponentsGridViewModel(
            IEntryPointsManager entryPointsManager,
            IComponentsManager componentsManager,
            IJobManager jobsManager,
            IMediaManager mediaManager,
            IChangeHandlerManager changeHandlerManager,
            ICurrentUserManager currentUserManager,
            IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServices,
            IShellCommands shellCommands,
            IDatesValidator datesValidator,
            ILogger logger,
            IPelriRel pelriRel,
            IElectronicComponentsGridQueryStandard dataQuery,
            ICommandBus commandBus)
            : base(entryPointsManager, componentsManager, jobsManager, mediaManager, changeHandlerManager, currentUserManager,
                  unitOfWork, uiServices, shellCommands, datesValidator, logger, pelriRel, dataQuery, commandBus)
        {
        }
        #endregion
    }
}
