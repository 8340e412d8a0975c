namespace ObroRio.EasyAccess.Presentation.Security.ViewModels
{
    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Data.Model.Security;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    using Utility.Logging;

    /// <summary>
    /// This view model handles the detail of a specific user on the backstage user form.
    /// </summary>
    public class UserBackstageDetailViewModel : DetailViewModel<UserViewModel, User>
    {
        /// <summary>
        /// Adds no behaviour of its own; everything comes from the base detail view model.
        /// </summary>
        public UserBackstageDetailViewModel(ILogger logger, IInfoBarService infobarService, IUiServicesFacade uiServices)
            : base(logger, infobarService, uiServices)
        {
        }
    }
}
