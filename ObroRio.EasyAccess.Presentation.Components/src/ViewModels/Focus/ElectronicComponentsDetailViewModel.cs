/*
 * Provides the Focus variant of the electronic component detail screen. It passes every service
 * straight to the shared detail base class and adds only a typed view of the entity the base
 * holds.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels.Focus
{
    [PhilosophySpecific(Philosophy.Focus)]
    public class ElectronicComponentsDetailViewModel : ElectronicComponentDetailViewModelBase
    {
        public ElectronicComponentsDetailViewModel(ILogger logger, IEntryPointsManager entrypointManager, ICurrentUserManager currentUserManager,
            Communication.ProgrammingDevice.IPelriRel deviceManager, Data.DataLayer.Repositories.IUnitOfWork unitOfWork,
            IUiServicesFacade uiServices, IInfoBarService infobarService)
            : base(logger, entrypointManager, currentUserManager, deviceManager, unitOfWork, uiServices, infobarService)
        {

        }

        /// <summary>
        /// The cast runs on every read of the base class's EntityViewModel. It returns null
        /// whenever that entity is not an ElectronicComponentViewModelForDetail, so bindings and
        /// callers must tolerate null.
        /// </summary>
        public ElectronicComponentViewModelForDetail FocusViewModel
        {
            get
            {
                return EntityViewModel as ElectronicComponentViewModelForDetail;
            }
        }
    }
}
