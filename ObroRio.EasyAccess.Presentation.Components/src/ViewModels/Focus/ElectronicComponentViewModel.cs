/*
 * Defines the view model for one electronic component under the Focus philosophy. It joins the
 * shared FocusAndStandard component behaviour from its base class with
 * IFocusElectronicComponentViewModel, which adds no members of its own. This class adds no state,
 * commands or overrides, so every behaviour a caller sees comes from the base.
 */
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Components;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels.Focus
{
    /// <summary>
    /// Electronic component view model for this philosophy. It only forwards its dependencies to
    /// the shared base, and viewModelParameters may be left null.
    /// </summary>
    public class ElectronicComponentViewModel : FocusAndStandardElectronicComponentViewModel, IFocusElectronicComponentViewModel
    {
        /// <summary>
        /// Each argument goes to the base in the order it is declared here. Adding a service
        /// therefore means adding it at the same position in the base call.
        /// </summary>
        public ElectronicComponentViewModel(IComponentsManager componentsManager, IJobManager jobManager,
            IMediaManager mediaManager, ICurrentUserManager currentUserManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices,
            IDatesValidator datesValidator, ILogger logger, ICommandBus commandBus, ViewModelParameters viewModelParameters = null)
            : base(componentsManager, jobManager, mediaManager, currentUserManager, unitOfWork, uiServices, datesValidator, logger, commandBus, viewModelParameters)
        {
           
        }
    }
}
