/*
 * Controller for the CreateDoorGroup wizard step. After the base preparation it turns NoTracking
 * off on the scope's UnitOfWorkTracking. It then resolves a fresh DoorGroupViewModel from the
 * registration named "DoorGroupDetail.EntityViewModel", giving it parameters with OwnsUnitOfWork
 * set, and places it as the EntityViewModel of the navigation page.
 */
using Autofac;
using Autofac.Core;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Presentation.AccessProfileWizard.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Wizard;
using ObroRio.EasyAccess.Presentation.Components.ViewModels.FocusPro;
using System.Collections.Generic;
using System.ComponentModel;

namespace ObroRio.EasyAccess.Presentation.AccessProfileWizard.Controllers
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class CreateDoorGroupController : WizardControllerBase
    {
        /// <inheritdoc />
        public override IEnumerable<string> ViewServiceNames
        {
            get
            {
                return new List<string> { AccessProfileWizardViewNames.CreateDoorGroupView };
            }
        }

        public override string ServiceName
        {
            get
            {
                return AccessProfileWizardViewNames.CreateDoorGroupView;
            }
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel)
        {
            base.PrepareViewModel(lifetimeScope, viewModel);
            // The typed parameter fills the ViewModelParameters dependency of the entity view
            // model being resolved and marks it as owning its unit of work.
            var viewModelParameter = new TypedParameter(typeof(ViewModelParameters), new ViewModelParameters { OwnsUnitOfWork = true });
            var tracking = lifetimeScope.Resolve<UnitOfWorkTracking>();
            tracking.NoTracking = false;
            // The navigation page must implement IDetailViewModel<DoorGroupViewModel>. Otherwise
            // the cast on the next line yields null and the assignment throws.
            DoorGroupViewModel doorGroupViewModel = this.ComponentResolver.ResolveNamed<DoorGroupViewModel>(lifetimeScope, "DoorGroupDetail.EntityViewModel", new Parameter[] { viewModelParameter });
            (NavigationPage as IDetailViewModel<DoorGroupViewModel>).EntityViewModel = doorGroupViewModel;
        }
    }
}
