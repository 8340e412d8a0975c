/*
 * Supplies the grid of electronic components for the Focus philosophy. The PhilosophySpecific
 * attribute tags it for Focus, and the base class provides all of its behaviour. Its only
 * Focus-specific input is dataQuery, typed as IElectronicComponentsGridQueryFocus. Whatever builds
 * this view model must therefore be able to supply that query along with the shared services.
 */
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Components;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.ReadStore.Components.Focus;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels.Focus
{
    /// <summary>
    /// Grid of electronic components for the PhiF philosophy. It adds nothing of its own and passes
    /// every dependency to the base class, which gets the PhiF-specific grid query as dataQuery.
    /// </summary>
    [PhilosophySpecific(Philosophy.Focus)]
    public class ElectronicComponentsGridViewModel : ElectronicComponentsGridViewModelBase
    {
        /// <summary>
        /// All fourteen arguments are forwarded unchanged and in declaration order, so this
        /// signature and the base call must change together. Unlike the component view models
        /// beside it, this constructor has no optional ViewModelParameters, so every dependency
        /// must be given.
        /// </summary>
        public ElectronicComponentsGridViewModel(IEntryPointsManager entryPointsManager, IComponentsManager componentsManager,
            IJobManager jobsManager, IMediaManager mediaManager, IChangeHandlerManager changeHandlerManager, ICurrentUserManager currentUserManager,
            IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices, IShellCommands shellCommands, IDatesValidator datesValidator,
            ILogger logger, Communication.ProgrammingDevice.IPelriRel pelriRel,
            IElectronicComponentsGridQueryFocus dataQuery, ICommandBus commandBus) : base(entryPointsManager, componentsManager, jobsManager, mediaManager, changeHandlerManager,
            currentUserManager, unitOfWork, uiServices, shellCommands, datesValidator, logger, pelriRel, dataQuery, commandBus)
        {

        }
    }
}
