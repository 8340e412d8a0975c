/*
 * FocusPro edition of the full-jobs preparation screen, which fills the shared base view model's
 * medium list from a query limited to FocusPlusElectronicMedium in the current user's locking
 * plan.
 */
using System.ComponentModel;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.ReadStore.Media;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.FocusPro
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class MediaFullJobsPrepareViewModel : ViewModels.Common.MediaFullJobsPrepareViewModel
    {
        /// <summary>
        /// Query supplied through the constructor and used each time the job list is initialized.
        /// </summary>
        private readonly IMediaFullJobsPrepareQuery electronicMediaQuery;
        public MediaFullJobsPrepareViewModel(IInfoBarService infoBarService,
             IUiServicesFacade uiServicesFacade,
             ILogger logger,
             ICurrentUserManager currentUserManager,
             IMediaFullJobsPrepareQuery mediaQuery,
             ICommandBus commandBus)
            : base(infoBarService, uiServicesFacade, logger, currentUserManager, commandBus)
        {
            electronicMediaQuery = mediaQuery;
        }

        protected override void InitializeJobList()
        {
            // Only media of type FocusPlusElectronicMedium in the current user's locking plan are
            // fetched.
            var allFocusProElectronicMedia = electronicMediaQuery.GetAllElectronicMedia<FocusPlusElectronicMedium>(CurrentUserManager.GetCurrentLockingplanId());
            // A new BindingList replaces AllMedium on each call instead of updating the existing
            // list.
            AllMedium = new BindingList<MediaFullJobsPrepareItem>(allFocusProElectronicMedia.ToList());
        }
    }
}
