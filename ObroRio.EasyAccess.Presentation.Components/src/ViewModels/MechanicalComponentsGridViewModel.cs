namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    using ObroRio.EasyAccess.Common.Core.Helpers;
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Presentation.Common;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    using Utility.Logging;

    using ObroRio.EasyAccess.Presentation.Common.Commands;
    using ObroRio.EasyAccess.Common.Core.LifeTimeScope;
    using ObroRio.EasyAccess.Data.ReadStore.Components;
    using ObroRio.EasyAccess.Data.WriteStore;

    /// <summary>
    /// Represents the grid for the mechanical components.
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus, Philosophy.FocusPro)]
    public class MechanicalComponentsGridViewModel : MechanicalComponentsGridViewModelBase
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MechanicalComponentsGridViewModel" /> class.
        /// </summary>
        /// <param name="entryPointsManager">The entry points manager.</param>
        /// <param name="componentsManager">The components manager.</param>
        /// <param name="jobsManager">The jobs manager.</param>
        /// <param name="mediaManager">The media manager.</param>
        /// <param name="currentUserManager">The current user manager.</param>
        /// <param name="unitOfWork">The unit of work.</param>
        /// <param name="uiServices">The UI services.</param>
        /// <param name="hierarchyLogic">The hierarchy logic.</param>
        /// <param name="entryPointPositionManager">The entry point position manager.</param>
        /// <param name="shellCommands">The instance of <see cref="IShellCommands"/>.</param>
        /// <param name="datesValidator">The date validator.</param>
        /// <param name="logger">The logger.</param>
        /// <param name="scopeProvider">The instance of the <see cref="IEditingScopeProvider"/>.</param>
        /// <param name="dataQuery">The instance of the <see cref="IMechanicalComponentsGridQuery"/>.</param>
        /// <param name="commandBus">The instance of the <see cref="ICommandBus"/>.</param>
        public MechanicalComponentsGridViewModel(
            IEntryPointsManager entryPointsManager,
            IComponentsManager componentsManager, 
            IJobManager jobsManager,
            IMediaManager mediaManager,
            ICurrentUserManager currentUserManager,
            IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServices,
            IHierarchyLogic hierarchyLogic,
            IEntryPointMapPositionManager entryPointPositionManager,
            IShellCommands shellCommands,
            IDatesValidator datesValidator,
            ILogger logger,
            IEditingScopeProvider scopeProvider,
            IMechanicalComponentsGridQuery dataQuery,
            ICommandBus commandBus)
            : base(
                entryPointsManager,
                componentsManager,
                jobsManager,
                mediaManager,
                currentUserManager,
                unitOfWork,
                uiServices,
                hierarchyLogic,
                entryPointPositionManager,
                shellCommands,
                datesValidator,
                logger,
                scopeProvider,
                dataQuery,
                commandBus)
        {
        }

        #endregion Constructor
    }
}
