/*
 * Extends the general electronic component view model with an Icon property for FocusPro. The
 * constructor passes every service through to the base unchanged. Icon reads the base's Entity on
 * each get, takes its article number and software version, and asks ArticleHelper for the matching
 * image.
 */
using System.Windows.Media;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.WriteStore;
using Utility.Logging;
using ObroRio.EasyAccess.Presentation.Components.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels.FocusPro
{
    /// <summary>
    /// The base type is written in full because, inside this namespace, the bare name
    /// ElectronicComponentViewModel resolves to this class itself, which would make the class
    /// inherit from itself.
    /// </summary>
    public class ElectronicComponentViewModel : ObroRio.EasyAccess.Presentation.Components.ViewModels.ElectronicComponentViewModel, IFocusProElectronicComponentViewModel
    {
        #region Constructors

        /// <summary>
        /// viewModelParameters is optional and defaults to null; like every other argument, it is
        /// forwarded to the base unchanged.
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

        #region Properties

        public ImageSource Icon
        {
            // Nothing is cached, so each read builds the image again. The direct cast throws if
            // Entity is not a Component, and a null Entity fails on the member access.
            get { return ArticleHelper.GetImage(((Component)Entity).ArticleNumber, Entity.SwVersion); }
        }

        #endregion
    }
}
