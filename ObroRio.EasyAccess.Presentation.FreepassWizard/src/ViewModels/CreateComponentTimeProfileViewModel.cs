using System.Threading.Tasks;
using Autofac;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using Utility.Logging;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Wizard;
using ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels;

namespace ObroRio.EasyAccess.Presentation.FreepassWizard.ViewModels
{
    /// <summary>
    /// Wizard page that creates a component time profile. On Save it stores the new id under
    /// "CreatedComponentTimeProfileId".
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class CreateComponentTimeProfileViewModel : ComponentTimeProfileDetailViewModel, INavigationPage
    {
        #region private fields

        private readonly IComponentsManager componentsManager;
        private readonly ILogger logger;
        private readonly IInfoBarService infobarService;
        private readonly ICurrentUserManager currentUserManager;
        private readonly IUiServicesFacade uiServices;

        private IWizardHost wizardHost;
        #endregion

        #region public properties

        public string ComponentTimeProfileName
        {
            get => this.EntityViewModel.Name;

            set
            {
                this.EntityViewModel.Name = value;
                // Save state follows the name as it is typed. This needs wizardHost, so the setter
                // must not run before NavigatingTo.
                this.wizardHost.SaveEnabled = !string.IsNullOrEmpty(value);

                this.RaisePropertyChanged(() => this.ComponentTimeProfileName);
            }
        }
        #endregion

        #region constructors

        public CreateComponentTimeProfileViewModel(IComponentsManager componentsManager,
            ILogger logger, IInfoBarService infobarService,
            ICurrentUserManager currentUserManager,
            IUiServicesFacade uiServices) : base(componentsManager, logger, infobarService, currentUserManager, uiServices)
        {
            this.componentsManager = componentsManager;
            this.logger = logger;
            this.infobarService = infobarService;
            this.currentUserManager = currentUserManager;
            this.uiServices = uiServices;
        }
        #endregion

        #region public methods

        /// <summary>
        /// Called by the WizardNavigator when the user attempts to navigate away from this page.   This becomes the last event raised as the user leaves this page.
        /// </summary>
        /// <param name="context">An instance of the WizardContext object.</param>
        /// <returns>boolean flag indicating success.</returns>
        public bool NavigatingFrom(WizardContext context)
        {
            // Only "Save" validates and saves. Unlike the calendar page, a failed validation sends
            // no info-bar error here, but returning false still keeps the user on the page.
            if (string.Equals(context.ExecutingCommand, "Save"))
            {
                // Set busy indicator only on save button click event.
                this.MessengerInstance.Send(new UpdateBusyIndicatorState(state: true));

                if (this.Validate())
                {
                    this.EntityViewModel.EndEdit();

                    context.Store["CreatedComponentTimeProfileId"] = this.EntityViewModel.Entity.Id;
                }

                this.MessengerInstance.Send(new UpdateBusyIndicatorState(state: false));

                return this.EntityViewModel.IsValid;
            }

            return true;
        }

        /// <summary>
        /// Called by the WizardNavigator after navigating to this page during the forward journey. This becomes the last event raised as the user arrives at this page.
        /// </summary>
        /// <param name="context">An instance of the WizardContext object.</param> 
        /// <param name="wizardHost"> An instance of IWizardHost object.</param>
        public void NavigatingTo(WizardContext context, IWizardHost wizardHost)
        {
            this.wizardHost = wizardHost;
            // Creates a fresh entity on each visit, discarding any unsaved profile.
            this.EntityViewModel.CreateEntity();

            // The busy indicator is cleared in the continuation whether initialization succeeds or
            // fails.
            Task.Run(() => { this.InitializeViewModel(); })
                .ContinueWith(task => this.MessengerInstance.Send(new UpdateBusyIndicatorState(state: false)));
        }
        #endregion

        #region private methods

        private void InitializeViewModel()
        {
            this.InitializeObjects();
            // Sets the starting Save state from the default name, which is normally empty, so Save
            // starts disabled.
            this.wizardHost.SaveEnabled = !string.IsNullOrEmpty(this.ComponentTimeProfileName);
        }
        #endregion
    }
}
