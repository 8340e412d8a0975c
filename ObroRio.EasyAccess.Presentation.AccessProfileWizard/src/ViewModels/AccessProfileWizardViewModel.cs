/*
 * Wizard view model for the FocusPro philosophy. It keeps a localized title in step with the
 * navigator's current step. On close, it hands control back to the initial wizard screen through
 * the messenger.
 */
using GalaSoft.MvvmLight.CommandWpf;

using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Localization.Presentation.Wizard.AccessProfileSteps;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Wizard;

using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.AccessProfileWizard.ViewModels
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class AccessProfileWizardViewModel : WizardViewModelBase
    {
        /// <summary>
        /// Uses the current step's ServiceName as the key into the StepNames resources. It has no
        /// backing field, so each read reflects whatever step the wizard context holds.
        /// </summary>
        public string CurrentTitle { get { return LocalizeKeyCode(Navigator.WizardContext.CurrentStep.ServiceName, ObroRio.EasyAccess.Common.Localization.Presentation.Wizard.AccessProfileSteps.StepNames.ResourceManager); } }

        public AccessProfileWizardViewModel(ILogger logger): base(logger) { }

        public override void OnCloseCommand()
        {

            // Base close handling runs first; only then is the initial wizard screen requested as
            // a modal dialog, with no payload.
            base.OnCloseCommand();

            // Show InitialWizard Screen
            this.MessengerInstance.Send(new OpenModalDialogMessage<object>("InitialWizardScreen", null));
        }

        protected override void OnCurrentViewChanged()
        {
            base.OnCurrentViewChanged();
            // CurrentTitle is computed, so without this notification bindings would keep showing
            // the previous step's title.
            RaisePropertyChanged(() => CurrentTitle);
        }
    }
}
