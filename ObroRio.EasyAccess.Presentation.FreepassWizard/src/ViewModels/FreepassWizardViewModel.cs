/*
 * Top-level view model of the freepass wizard. Its title is localized from the current step's
 * service name, it refreshes that title whenever the current view changes, and on close it reopens
 * the initial wizard screen as a modal dialog.
 */
using Autofac;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Localization.Presentation.Wizard.FreepassSteps;
using Utility.Logging;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Wizard;

namespace ObroRio.EasyAccess.Presentation.FreepassWizard.ViewModels
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class FreepassWizardViewModel : WizardViewModelBase
    {
        public string CurrentTitle => this.LocalizeKeyCode(this.Navigator.WizardContext.CurrentStep.ServiceName, StepNames.ResourceManager);

        public FreepassWizardViewModel(ILogger logger) : base(logger)
        {
        }

        public override void OnCloseCommand()
        {
            base.OnCloseCommand();

            // Sent after the base close handling has run.
            this.MessengerInstance.Send(new OpenModalDialogMessage<object>("InitialWizardScreen", null));
        }

        /// <summary>
        /// Wizard title is invalidated when the <see cref="WizardViewModelBase.CurrentView">current view</see> changes. 
        /// </summary>
        protected override void OnCurrentViewChanged()
        {
            base.OnCurrentViewChanged();

            // CurrentTitle is computed and has no notification of its own, so without this raise
            // the bound title would keep the previous step's name.
            this.RaisePropertyChanged(() => this.CurrentTitle);
        }
    }
}
