/*
 * Shell view model of the media block wizard. CurrentTitle localizes the current step's service
 * name through the MediaBlockSteps step-name resources, and it is re-raised whenever the current
 * view changes so that a bound title follows navigation. Closing runs the base close logic and
 * then sends a message that opens the "InitialWizardScreen" modal dialog.
 */
using ObroRio.EasyAccess.Presentation.Common.Wizard;
using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using MediaBlockSteps = ObroRio.EasyAccess.Common.Localization.Presentation.Wizard.MediaBlockSteps;
using ObroRio.EasyAccess.Common.Core.Philosophy;

namespace ObroRio.EasyAccess.Presentation.MediaBlockWizard.ViewModels
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class MediaBlockWizardViewModel : WizardViewModelBase
    {
        public MediaBlockWizardViewModel(Utility.Logging.ILogger logger) : base (logger)
		{
		}

        public string CurrentTitle => LocalizeKeyCode(Navigator.WizardContext.CurrentStep.ServiceName, MediaBlockSteps.StepNames.ResourceManager);

        public override void OnCloseCommand()
        {
            base.OnCloseCommand();
            MessengerInstance.Send(new OpenModalDialogMessage<object>("InitialWizardScreen", null));
        }

        protected override void OnCurrentViewChanged()
        {
            base.OnCurrentViewChanged();
            RaisePropertyChanged(() => CurrentTitle);
        }
    }
}
