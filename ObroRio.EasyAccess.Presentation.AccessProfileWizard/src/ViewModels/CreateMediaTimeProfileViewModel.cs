/*
 * Wizard page for creating a media time profile, built on the media time profile detail view
 * model. On entry it stores the wizard host, creates a new entity, initializes objects and sets
 * Save from whether the name is empty. MediaTimeProfileName passes edits through to the entity's
 * Name and updates Save at the same time. Leaving with "Save" validates, ends the edit, records
 * the new profile's id in the wizard store and stays on the page if the entity is invalid. Any
 * other command removes that id.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Wizard;
using ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.AccessProfileWizard.ViewModels
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class CreateMediaTimeProfileViewModel : MediumTimeProfileDetailViewModel, INavigationPage
    {
        private readonly IMediaManager mediaManager;
        private readonly ILogger logger;
        private readonly IInfoBarService infobarService;
        private readonly ICurrentUserManager currentUserManager;
        private readonly IUiServicesFacade uiServices;
        private IWizardHost wizardHost;

        public CreateMediaTimeProfileViewModel(IMediaManager mediaManager, ILogger logger, IInfoBarService infobarService, ICurrentUserManager currentUserManager, IUiServicesFacade uiServices)
            : base(mediaManager, logger, infobarService, currentUserManager, uiServices)
        {
            this.mediaManager = mediaManager;
            this.logger = logger;
            this.infobarService = infobarService;
            this.currentUserManager = currentUserManager;
            this.uiServices = uiServices;
        }

        public string MediaTimeProfileName
        {
            get
            {
                return this.EntityViewModel.Name;
            }

            set
            {
                this.EntityViewModel.Name = value;
                // The setter uses wizardHost, so it may run only after NavigatingTo has stored the
                // host. An empty or null name disables Save.
                this.wizardHost.SaveEnabled = !string.IsNullOrEmpty(value);
                RaisePropertyChanged(() => MediaTimeProfileName);
            }
        }

        public bool NavigatingFrom(WizardContext context)
        {
            // Only "Save" validates. Returning EntityViewModel.IsValid blocks navigation while the
            // profile is invalid.
            if (string.Equals(context.ExecutingCommand, "Save"))
            {
                // The busy indicator covers validation and EndEdit, and it is cleared regardless
                // of the outcome.
                this.MessengerInstance.Send(new UpdateBusyIndicatorState(true));
                if (this.Validate())
                {
                    EntityViewModel.EndEdit();
                    context.Store[AccessProfileWizardStoreKeys.CreatedMediaTimeProfileId] = this.EntityViewModel.Entity.Id;
                }

                this.MessengerInstance.Send(new UpdateBusyIndicatorState(false));
                return EntityViewModel.IsValid;
            }

            // Leaving by another command drops any id stored by an earlier save, so later steps do
            // not pick up a stale profile.
            context.Store.Remove(AccessProfileWizardStoreKeys.CreatedMediaTimeProfileId);
            return true;
        }

        public void NavigatingTo(WizardContext context, IWizardHost host)
        {
            this.wizardHost = host;
            EntityViewModel.CreateEntity();
            InitializeObjects();
            // Save starts out matching the freshly created entity's name, because the property
            // setter only runs on later edits.
            this.wizardHost.SaveEnabled = !string.IsNullOrEmpty(this.MediaTimeProfileName);
            this.MessengerInstance.Send(new UpdateBusyIndicatorState(false));
        }
    }
}
