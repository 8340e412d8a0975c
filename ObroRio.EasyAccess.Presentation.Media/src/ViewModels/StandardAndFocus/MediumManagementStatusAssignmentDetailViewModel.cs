/*
 * Provides the management status assignment detail view model for the Standard and Focus
 * philosophies, as marked by its attribute, with all behavior inherited from the common detail
 * view model.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.StandardAndFocus
{
    /// <summary>
    /// Standard and Focus variant; it adds nothing to the common base.
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public class MediumManagementStatusAssignmentDetailViewModel : Common.MediumManagementStatusAssignmentDetailViewModel
    {
        /// <summary>
        /// Checks nothing and stores nothing itself; the logger, info bar service and UI services
        /// go to the base constructor unchanged.
        /// </summary>
        public MediumManagementStatusAssignmentDetailViewModel(ILogger logger, IInfoBarService infobarService, IUiServicesFacade uiServices)
            : base(logger, infobarService, uiServices)
        {
        }
    }
}
