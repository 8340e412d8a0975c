/*
 * Provides the grid view model for electronic components under both the FocusPro and Foreign
 * philosophies. The class has no members of its own. The constructor collects fourteen
 * dependencies and passes them to ElectronicComponentsGridViewModelBase, whose parameter order
 * they follow exactly. Among them is IElectronicComponentsGridQueryFocusPro, the one dependency
 * here tied by its type to FocusPro, which the base receives as its data query.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Data.ReadStore.Components.FocusPro;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Components.ViewModels.FocusPro;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels.FocusPro
{
    /// <summary>
    /// This attribute lists two philosophies, unlike the single-philosophy attributes on the other
    /// classes. The class is sealed, so this grid cannot be specialised further.
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro, Philosophy.Foreign)]
    public sealed class ElectronicComponentsGridViewModel : ElectronicComponentsGridViewModelBase
    {
        #region Constructor

        /// <summary>
        /// The argument order must match the base constructor. The FocusPro-specific dataQuery goes
        /// in the thirteenth position, between pelriRel and commandBus. Reordering the arguments
        /// would only compile if the types still lined up, so a mismatch may not be caught at all.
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
                IElectronicComponentsGridQueryFocusPro dataQuery,
            ICommandBus commandBus
            )
            : base(
                entryPointsManager,
                componentsManager,
                jobsManager,
                mediaManager,
                changeHandlerManager,
                currentUserManager,
                unitOfWork,
                uiServices,
                shellCommands,
                datesValidator,
                logger,
                pelriRel,
                dataQuery,
                commandBus)
        {
        }

        #endregion
    }
}
