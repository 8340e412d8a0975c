/*
 * Top-level controller of the access profile wizard dialog. It registers under the service name
 * "AccessProfileWizard", and while preparing the view model it resolves the IWizardNavigator
 * registered under that same name and hands it to the wizard view model.
 */
using Autofac;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Wizard;
using System.ComponentModel;

namespace ObroRio.EasyAccess.Presentation.AccessProfileWizard.Controllers
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class AccessProfileWizardController : ControllerBase
    {
        public AccessProfileWizardController(IChildScopeManager scopeManager)
            : base(scopeManager)
        {
        }

        public override string ServiceName
        {
            get
            {
                return "AccessProfileWizard";
            }
        }

        /// <inheritdoc />
        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializationParameter)
        {
            // The navigator is looked up by ServiceName, so renaming the service also means
            // renaming the navigator registration. The view model must derive from
            // WizardViewModelBase, because otherwise the "as" cast yields null and the next call
            // throws.
            var wizardNavigator = this.ComponentResolver.ResolveNamed<IWizardNavigator>(lifetimeScope, this.ServiceName);
            (viewModel as WizardViewModelBase).InitializeWizardNavigator(wizardNavigator);
        }

        /// <summary>
        /// The step controllers in this wizard instead set the scope's
        /// UnitOfWorkTracking.NoTracking to false.
        /// </summary>
        protected override bool NoTracking
        {
            get { return true; }
        }
    }
}
