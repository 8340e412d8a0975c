namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    using System;

    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Presentation.Common;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    using Utility.Logging;

    /// <summary>
    /// Represents the detail for the <see cref="MechanicalComponent"/> entity.
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus, Philosophy.FocusPro, Philosophy.Foreign)]
    public class MechanicalComponentsDetailViewModel : MechanicalComponentsDetailViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// The instance of <see cref="ICurrentUserManager"/>.
        /// </summary>
        private readonly ICurrentUserManager currentUserManager;

        /// <summary>
        /// If true, edit is enabled; false otherwise.
        /// </summary>
        private bool isEditEnabled;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MechanicalComponentsDetailViewModel"/> class.
        /// </summary>
        /// <param name="logger">The instance of <see cref="ILogger"/>.</param>
        /// <param name="componentsManager">The instance of <see cref="IComponentsManager"/>.</param>
        /// <param name="currentUserManager">The instance of <see cref="ICurrentUserManager"/>.</param>
        /// <param name="infobarService">The instance of <see cref="IInfoBarService"/>.</param>
        /// <param name="uiServices">The instance of <see cref="IUiServicesFacade"/>.</param>
        /// <exception cref="System.ArgumentNullException">componentsManager</exception>
        public MechanicalComponentsDetailViewModel(
            ILogger logger,
            IComponentsManager componentsManager,
            ICurrentUserManager currentUserManager,
            IInfoBarService infobarService,
            IUiServicesFacade uiServices)
            : base(logger, componentsManager, currentUserManager, infobarService, uiServices)
        {
            // The base constructor has already used componentsManager before this check runs.
            if (componentsManager == null)
            {
                throw new ArgumentNullException(nameof(componentsManager));
            }

            this.currentUserManager = currentUserManager;

            // Edit permission is read once at construction, so a later change to the user's rights
            // has no effect on this instance.
            this.isEditEnabled = this.currentUserManager.CanExecute(5005);
        }

        #endregion Constructor
    }
}
