/*
 * Hosts the media block wizard for the FocusPro philosophy. When the view model is prepared, a
 * wizard navigator registered under the name "MediaBlockWizard" is resolved from the view model's
 * lifetime scope and handed to the view model. NoTracking reports true for this controller.
 */
using System.ComponentModel;
using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Common.Wizard;
using ObroRio.EasyAccess.Presentation.MediaBlockWizard.ViewModels;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using GalaSoft.MvvmLight.Command;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;

namespace ObroRio.EasyAccess.Presentation.MediaBlockWizard.Controllers
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class MediaBlockWizardController : ControllerBase
    {
        public MediaBlockWizardController(IChildScopeManager scopeManager)
            : base(scopeManager)
        {            
        }

        public override string ServiceName
        {
            get
            {
                return "MediaBlockWizard";
            }
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            IWizardNavigator navigator = ComponentResolver.ResolveNamed<IWizardNavigator>(lifetimeScope, ServiceName);
            (viewModel as WizardViewModelBase).InitializeWizardNavigator(navigator);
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
