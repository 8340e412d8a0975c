/*
 * Focus variant of the medium detail view model: it adds no state and passes every dependency
 * unchanged to the shared Standard/Focus base. It only narrows when the battery-status and
 * event-collection settings may be edited. Each flag combines the base edit mode with a grid flag
 * read from the medium view model the detail is bound to.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.SeaNet;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Focus
{
    [PhilosophySpecific(Philosophy.Focus)]
    public class MediumDetailViewModel : StandardAndFocus.MediumDetailViewModel
    {
        /// <summary>
        /// True only when editing is on and the bound medium view model enables the battery-status
        /// grid. The cast throws InvalidCastException if EntityViewModel is another type.
        /// </summary>
        public override bool IsCollectBatteryStatusEditEnabled
        {
            get { return IsEditEnabled && ((MediumViewModel)EntityViewModel).IsCollectBatteryStatusGridEnabled; }
        }

        public override bool IsCollectEventsEditEnabled
        {
            // Same rule for event collection, but the cast is to the Standard/Focus medium view
            // model.
            get { return IsEditEnabled && ((StandardAndFocus.MediumViewModel) EntityViewModel).IsCollectEventsGridEnabled; }
        }

        /// <summary>
        /// Every argument goes to the base constructor in the same order. No null checks are made
        /// here.
        /// </summary>
        public MediumDetailViewModel(
            ILogger logger,
            IMediaManager mediaManager,
            IVntManager vntManager,
            ICurrentUserManager currentUserManager,
            IInfoBarService infobarService,
            IMediaBusinessLogic mediaBusinessLogic,
            IPelriRel deviceManager, 
            IUiServicesFacade uiServices
            )
            : base(logger, mediaManager, vntManager, currentUserManager, infobarService, mediaBusinessLogic,
                deviceManager, uiServices
                )
        {
        }
    }
}
