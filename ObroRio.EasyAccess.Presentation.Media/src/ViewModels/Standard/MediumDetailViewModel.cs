/*
 * Standard-specific detail view model for a medium that adds only stricter edit switches for the
 * battery-status and event collection settings to the shared base; the constructor passes every
 * dependency straight through.
 */
namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Standard
{
    using ObroRio.EasyAccess.Communication.ProgrammingDevice;
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
    using ObroRio.EasyAccess.Common.Services.SeaNet;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Data.Model.Media;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;
    using Utility.Logging;

    [PhilosophySpecific(Philosophy.Standard)]
    public class MediumDetailViewModel :
        ObroRio.EasyAccess.Presentation.Media.ViewModels.StandardAndFocus.MediumDetailViewModel
    {
        /// <summary>
        /// Editing is enabled only when both general editing and the entity view model's
        /// battery-status grid flag are true; the cast runs only when IsEditEnabled is true,
        /// because &amp;&amp; short-circuits, and it then requires EntityViewModel to be the shared
        /// medium view model type.
        /// </summary>
        public override bool IsCollectBatteryStatusEditEnabled => 
            IsEditEnabled && ((StandardAndFocus.MediumViewModel)EntityViewModel).IsCollectBatteryStatusGridEnabled;

        /// <summary>
        /// Same pattern for event collection: both IsEditEnabled and the grid flag must be true.
        /// </summary>
        public override bool IsCollectEventsEditEnabled => 
            IsEditEnabled && ((StandardAndFocus.MediumViewModel)EntityViewModel).IsCollectEventsGridEnabled;

        public MediumDetailViewModel(
            ILogger logger, 
            IMediaManager mediaManager, 
            IVntManager vntManager, 
            ICurrentUserManager currentUserManager, 
            IInfoBarService infobarService, 
            IMediaBusinessLogic mediaBusinessLogic, 
            IPelriRel deviceManager, 
            ObroRio.EasyAccess.Common.Core.Services.IUiServicesFacade uiServices) : 
            base(logger, mediaManager, vntManager, currentUserManager, infobarService, mediaBusinessLogic, deviceManager, uiServices)
        {
        }
    }
}
