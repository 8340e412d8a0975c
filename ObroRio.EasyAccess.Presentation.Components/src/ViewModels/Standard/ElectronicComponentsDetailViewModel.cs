/*
 * Provides the Standard-philosophy variant of the electronic component detail view model. All
 * seven constructor arguments go straight to ElectronicComponentDetailViewModelBase. The only
 * addition is a typed view of the base class's EntityViewModel.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels.Standard
{
    [PhilosophySpecific(Philosophy.Standard)]
    public class ElectronicComponentsDetailViewModel : ElectronicComponentDetailViewModelBase
    {
        public ElectronicComponentsDetailViewModel(ILogger logger, IEntryPointsManager entrypointManager,
            ICurrentUserManager currentUserManager, IPelriRel deviceManager, IUnitOfWork unitOfWork, IUiServicesFacade uiServices, IInfoBarService infobarService)
            : base(logger, entrypointManager, currentUserManager, deviceManager, unitOfWork, uiServices, infobarService)
        {
        }

        /// <summary>
        /// Uses the as operator, so this returns null instead of throwing when EntityViewModel is
        /// null or is not an ElectronicComponentViewModelForDetail.
        /// </summary>
        public ElectronicComponentViewModelForDetail StandardViewModel
        {
            get { return EntityViewModel as ElectronicComponentViewModelForDetail; }
        }
    }
}
