/*
 * Wizard page for creating a door group, built on the door group detail view model. On entry it
 * creates a new entity, sets up editing collections and objects, and enables Save only while the
 * entity's name is non-empty. When leaving with the "Save" command it validates, ends the edit and
 * stores the new door group's id in the wizard store, and it stays on the page if the entity is
 * invalid. Leaving with any other command removes that id. When EntityViewModel is replaced, the
 * page moves its name-change subscription to the new entity.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Wizard;
using ObroRio.EasyAccess.Presentation.Components.ViewModels.FocusPro;
using System.ComponentModel;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.AccessProfileWizard.ViewModels
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class CreateDoorGroupViewModel : DoorGroupDetailViewModel, INavigationPage
    {
        private readonly ICurrentUserManager currentUserManager;
        private readonly IUiServicesFacade uiServices;
        private readonly ILogger logger;
        private IWizardHost wizardHost;
        private DoorGroupViewModel oldEntityViewModel;

        public CreateDoorGroupViewModel(ICurrentUserManager currentUserManager, ILogger logger, IInfoBarService infobarService, IUiServicesFacade uiServices)
            : base(currentUserManager, logger, infobarService, uiServices)
        {
            this.currentUserManager = currentUserManager;
            this.uiServices = uiServices;
            this.logger = logger;
            // Listening to its own property changes lets the page rewire its subscription whenever
            // EntityViewModel is replaced.
            PropertyChanged += OnPropertyChanged;
        }

        public bool NavigatingFrom(WizardContext context)
        {
            // Only "Save" triggers validation. Returning EntityViewModel.IsValid keeps the wizard
            // on this page when validation fails.
            if (string.Equals(context.ExecutingCommand, "Save"))
            {
                // The busy indicator is raised around validation and EndEdit, and it is cleared
                // again whether validation passed or not.
                this.MessengerInstance.Send(new UpdateBusyIndicatorState(true));
                if (Validate())
                {
                    EntityViewModel.EndEdit();
                    context.Store[AccessProfileWizardStoreKeys.CreatedDoorGroupId] = EntityViewModel.Entity.Id;
                }

                this.MessengerInstance.Send(new UpdateBusyIndicatorState(false));
                return EntityViewModel.IsValid;
            }

            // Leaving by any other command drops an id stored by an earlier save, so later steps
            // do not use a door group from a previous pass.
            context.Store.Remove(AccessProfileWizardStoreKeys.CreatedDoorGroupId);
            return true;
        }

        public void NavigatingTo(WizardContext context, IWizardHost wizardHost)
        {
            this.wizardHost = wizardHost;
            // A new entity is created on every entry, so returning to this page starts a fresh
            // door group.
            EntityViewModel.CreateEntity();
            InitializeEditingCollections();
            InitializeObjects();
            this.MessengerInstance.Send(new UpdateBusyIndicatorState(false));
            // SetupButtons uses wizardHost, which is why the host is stored at the start of this
            // method.
            SetupButtons();
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "EntityViewModel")
            {
                // The page unsubscribes from the replaced entity, so an old entity's name changes
                // no longer toggle Save or keep the page attached to it.
                if (oldEntityViewModel != null)
                {
                    oldEntityViewModel.PropertyChanged -= this.EntityViewModelOnPropertyChanged;
                }

                oldEntityViewModel = this.EntityViewModel;
                if (this.EntityViewModel != null)
                {
                    this.EntityViewModel.PropertyChanged += this.EntityViewModelOnPropertyChanged;
                }
            }
        }

        private void EntityViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null or empty property name means all properties changed, so it is treated like a
            // Name change.
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == "Name")
            {
                this.SetupButtons();
            }
        }

        private void SetupButtons()
        {
            // Save is enabled only for a non-empty name; for example, clearing the name to ""
            // disables Save.
            this.wizardHost.SaveEnabled = !string.IsNullOrEmpty(this.EntityViewModel.Name);
        }
    }
}
