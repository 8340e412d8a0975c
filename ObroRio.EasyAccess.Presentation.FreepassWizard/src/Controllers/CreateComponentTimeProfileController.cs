/*
 * Wizard step controller for CreateComponentTimeProfile. After base preparation it enables
 * unit-of-work tracking, then resolves a component time profile view model by name, flagged as
 * owner of its unit of work. It hands that view model to the navigation page as the entity it
 * details.
 */
using Autofac;
using Autofac.Core;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Wizard;
using ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Presentation.FreepassWizard.Controllers
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class CreateComponentTimeProfileController : WizardControllerBase
    {
        public override IEnumerable<string> ViewServiceNames
        {
            get
            {
                return new List<string>(new string[] { "CreateComponentTimeProfile" });
            }
        }

        public override string ServiceName
        {
            get
            {
                return "CreateComponentTimeProfile";
            }
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, System.ComponentModel.INotifyPropertyChanged viewModel)
        {
            base.PrepareViewModel(lifetimeScope, viewModel);

            // Autofac passes this to the resolved view model wherever a ViewModelParameters
            // argument is expected, matching by type rather than by name.
            TypedParameter viewModelParameters = new TypedParameter(typeof(ViewModelParameters), new ViewModelParameters { OwnsUnitOfWork = true });

            lifetimeScope.Resolve<UnitOfWorkTracking>().NoTracking = false;
            // This resolve happens after the flag is set to false. NavigationPage must implement
            // IDetailViewModel of this type, because the as cast on the next line yields null
            // otherwise.
            ComponentTimeProfileViewModel componentTimeProfileViewModel = ComponentResolver.ResolveNamed<ComponentTimeProfileViewModel>(lifetimeScope, "ComponentTimeProfileDetail.EntityViewModel", viewModelParameters);

            (NavigationPage as Presentation.Common.Capabilities.IDetailViewModel<ComponentTimeProfileViewModel>).EntityViewModel = componentTimeProfileViewModel;
        }
    }
}
