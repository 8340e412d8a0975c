/*
 * Fills the full-jobs preparation list for the Standard and Focus philosophies. The constructor
 * keeps the injected query, and InitializeJobList uses it to fetch the StandardUseElectronicMedium
 * items of the current user's locking plan, then sets AllMedium to a binding list over them.
 */
using System.Linq;
using Autofac;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.ReadStore.Media;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Media.ViewModels.Common;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.StandardAndFocus
{
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public class MediaFullJobsPrepareViewModel : Common.MediaFullJobsPrepareViewModel
    {
        private readonly IMediaFullJobsPrepareQuery electronicMediaQuery;

        public MediaFullJobsPrepareViewModel(IInfoBarService infoBarService, IUiServicesFacade uiServicesFacade,
            ILogger logger, ICurrentUserManager currentUserManager, IMediaFullJobsPrepareQuery mediaQuery, ICommandBus commandBus)
            : base(infoBarService, uiServicesFacade, logger, currentUserManager, commandBus)
        {
            this.electronicMediaQuery = mediaQuery;
        }

        protected override void InitializeJobList()
        {
            // The query is scoped by the current locking plan id, so each call returns only that
            // plan's media.
            var electronicMedium = electronicMediaQuery.GetAllElectronicMedia<StandardUseElectronicMedium>(CurrentUserManager.GetCurrentLockingplanId());
            // ToList materialises the query result once, and each call assigns AllMedium a new
            // BindingList instead of refilling the existing one.
            AllMedium = new System.ComponentModel.BindingList<MediaFullJobsPrepareItem>(electronicMedium.ToList());
        }
    }
}
