/*
 * Top-level controller for the FreepassWizard service. It resolves the wizard navigator registered
 * under that same name from the lifetime scope and hands it to the wizard view model. It reports
 * NoTracking as true, while the step controllers set the scope's flag to false.
 */
using Autofac;
using Autofac.Core;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Wizard;
using System.ComponentModel;

namespace ObroRio.EasyAccess.Presentation.FreepassWizard.Controllers
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class FreepassWizardController : ControllerBase
    {
        public FreepassWizardController(Presentation.Common.Modularity.IChildScopeManager scopeManager)
            : base(scopeManager)
        {
        }

        public override string ServiceName
        {
            get
            {
                return "FreepassWizard";
            }
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            // The view model must derive from WizardViewModelBase, because the as cast on the next
            // line yields null for any other type and the call then throws.
            IWizardNavigator wizardNavigator = ComponentResolver.ResolveNamed<IWizardNavigator>(lifetimeScope, ServiceName);
            (viewModel as Presentation.Common.Wizard.WizardViewModelBase).InitializeWizardNavigator(wizardNavigator);
        }

        protected override bool NoTracking
        {
            get
            {
                return true;
            }
        }
    }
}
