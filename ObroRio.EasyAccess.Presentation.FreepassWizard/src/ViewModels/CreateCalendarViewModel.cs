using System.ComponentModel;
using System.Threading.Tasks;
using Autofac;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Time.Calendar;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using Utility.Logging;
using ObroRio.EasyAccess.Presentation.Calendar.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Wizard;

namespace ObroRio.EasyAccess.Presentation.FreepassWizard.ViewModels
{
    /// <summary>
    /// Wizard page that creates a new calendar. On Save it stores the new id under
    /// "CreatedCalendarId" for the assign page to select.
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class CreateCalendarViewModel : CalendarDetailViewModel, INavigationPage
    {
        private IWizardHost wizardHost;

        /// <summary>
        /// Reference for old ViewModel - must be saved to unsubscribe event PropertyChange.
        /// </summary>
        private CalendarViewModel oldEntityViewModel;

        #region constructors

        public CreateCalendarViewModel(
            ICalendarManager calendarManager,
            ILogger logger,
            IInfoBarService infobarService,
            ICurrentUserManager currentUserManager,
            IUiServicesFacade uiServices)
            : base(calendarManager, logger, infobarService, currentUserManager, uiServices)
        {
            // Subscribes to its own property changes, so that whenever EntityViewModel is
            // replaced, the Name watcher moves to the new instance.
            this.PropertyChanged += this.OnPropertyChanged;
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
            // Validation and saving happen only for the "Save" command; any other navigation away
            // is always allowed and nothing is saved.
            if (string.Equals(context.ExecutingCommand, "Save"))
            {
                // Set busy indicator only on save button click event, particularly on last Create step.
                this.MessengerInstance.Send(new UpdateBusyIndicatorState(state: true));

                if (this.Validate())
                {
                    this.EntityViewModel.EndEdit();

                    // The id is read after EndEdit, which is expected to have committed the entity
                    // so that Entity.Id is set.
                    context.Store["CreatedCalendarId"] = this.EntityViewModel.Entity.Id;
                }
                else
                {
                    this.SetError(message: this.EntityViewModel.ErrorInfo.Error);
                }

                this.MessengerInstance.Send(new UpdateBusyIndicatorState(state: false));

                // Returning false keeps the wizard on this page.
                return this.EntityViewModel.IsValid;
            }

            return true;
        }

        /// <summary>
        /// Called by the WizardNavigator after navigating to this page during the forward journey. This becomes the last event raised as the user arrives at this page.
        /// </summary>
        /// <param name="context">An instance of the WizardContext object.</param>
        /// <param name="host"> An instance of IWizardHost object.</param>
        public void NavigatingTo(WizardContext context, IWizardHost host)
        {
            this.wizardHost = host;
            // Creates a fresh entity on each visit, so a calendar that was left unsaved is
            // discarded.
            this.EntityViewModel.CreateEntity();

            // Initialization runs off the UI thread. The continuation clears the busy indicator
            // even if InitializeViewModel throws, because it runs whatever the task's outcome.
            Task.Run(() => { this.InitializeViewModel(); })
                .ContinueWith(task => this.MessengerInstance.Send(new UpdateBusyIndicatorState(state: false)));
        }

        public override bool Validate()
        {
            bool isValid = base.Validate();

            var errorInfoBarMessage = this.GetErrorInfoBarMessage();
            if (errorInfoBarMessage != null)
            {
                // The info-bar message is attached under an empty property name, so it reads as an
                // entity-level error rather than one tied to a single field.
                this.EntityViewModel.AppendValidationMessage(string.Empty, errorInfoBarMessage);
                isValid = false;
            }

            return isValid;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Initialize all required properties to default values.
        /// </summary>
        private void InitializeViewModel()
        {
            this.InitializeDefaultValues();
            this.InitializeObjects();

            this.IsBusy = false;

            this.SetupButtons();
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.EntityViewModel))
            {
                // Unsubscribe EntityViewModel change of properties.
                if (this.oldEntityViewModel != null)
                {
                    // Unhooks the old instance so it stops updating the Save button state.
                    this.oldEntityViewModel.PropertyChanged -= this.EntityViewModelOnPropertyChanged;
                }

                // Save reference of ViewModel for future unsubscribing.
                this.oldEntityViewModel = this.EntityViewModel;

                // Subscribe EntityViewModel change of properties.
                if (this.EntityViewModel != null)
                {
                    this.EntityViewModel.PropertyChanged += this.EntityViewModelOnPropertyChanged;
                }
            }
        }

        private void EntityViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // An empty property name means all properties changed, so the Save state is recomputed
            // in that case too.
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == nameof(this.EntityViewModel.Name))
            {
                this.SetupButtons();
            }
        }

        /// <summary>
        /// Save is enabled only while Name is non-empty; a name of only spaces still counts as
        /// entered.
        /// </summary>
        private void SetupButtons()
        {
            this.wizardHost.SaveEnabled = !string.IsNullOrEmpty(this.EntityViewModel.Name);
        }
        #endregion
    }
}
