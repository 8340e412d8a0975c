/*
 * Concrete Standard view model for one electronic component: it implements
 * IStandardElectronicComponentViewModel but adds no members of its own, so all of its behaviour
 * comes from FocusAndStandardElectronicComponentViewModel.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels.Standard
{
    public class ElectronicComponentViewModel : FocusAndStandardElectronicComponentViewModel, IStandardElectronicComponentViewModel
    {
        #region Construction
        /// <summary>
        /// Every service is passed to the base constructor unchanged and in the same order,
        /// viewModelParameters defaults to null, and no argument is checked at this level.
        /// </summary>
        public ElectronicComponentViewModel(
            IComponentsManager componentsManager,
            IJobManager jobManager,
            IMediaManager mediaManager,
            ICurrentUserManager currentUserManager,
            IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServices,
            IDatesValidator datesValidator,
            ILogger logger,
            ICommandBus commandBus,
            ViewModelParameters viewModelParameters = null)
            : base(componentsManager, jobManager, mediaManager, currentUserManager, unitOfWork, uiServices, datesValidator, logger, commandBus, viewModelParameters)
        {
        }
        #endregion
    }
}
