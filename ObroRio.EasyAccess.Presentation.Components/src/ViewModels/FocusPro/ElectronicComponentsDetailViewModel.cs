/*
 * Provides the FocusPro detail view model for electronic components. The base class does the work,
 * and every service is forwarded to it. The class adds only a typed view of the base's
 * EntityViewModel.
 */
using ObroRio.EasyAccess.Common.Core;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;
using ObroRio.EasyAccess.Presentation.Components.ViewModels.FocusPro;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels.FocusPro
{
    /// <summary>
    /// The attribute limits this class to the FocusPro philosophy.
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class ElectronicComponentsDetailViewModel : ElectronicComponentDetailViewModelBase
    {
        #region Constructors

        /// <summary>
        /// The IPelriRel argument is named deviceManager here and is passed on in the base's fourth
        /// position.
        /// </summary>
        public ElectronicComponentsDetailViewModel(
            ILogger logger,
            IEntryPointsManager entrypointManager,
            ICurrentUserManager currentUserManager,
            IPelriRel deviceManager, 
            IUnitOfWork unitOfWork, 
            IUiServicesFacade uiServices, 
            IInfoBarService infobarService)
            : base(logger, entrypointManager, currentUserManager, deviceManager, unitOfWork, uiServices, infobarService)
        {
        }

        #endregion

        #region Properties

        public ElectronicComponentViewModelForDetail FocusProViewModel
        {
            // The "as" cast returns null when EntityViewModel is null or is not an
            // ElectronicComponentViewModelForDetail, so callers must check for null before using
            // the result.
            get { return EntityViewModel as ElectronicComponentViewModelForDetail; }
        }

        #endregion

    }
}
