/*
 * Controller for the CreateMediaTimeProfile wizard step. After the base preparation it turns
 * NoTracking off on the scope's UnitOfWorkTracking. It then resolves a fresh
 * MediumTimeProfileViewModel from the registration named
 * "MediumTimeProfileDetail.EntityViewModel", passing parameters with OwnsUnitOfWork set, and
 * places it as the EntityViewModel of the navigation page.
 */
using Autofac;
using Autofac.Core;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Wizard;
using ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels;
using System.Collections.Generic;
using System.ComponentModel;

namespace ObroRio.EasyAccess.Presentation.AccessProfileWizard.Controllers
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class CreateMediaTimeProfileController : WizardControllerBase
    {
        /// <inheritdoc />
        public override IEnumerable<string> ViewServiceNames
        {
            get
            {
                return new List<string> { AccessProfileWizardViewNames.CreateMediaTimeProfileView };
            }
        }

        public override string ServiceName
        {
            get
            {
                return AccessProfileWizardViewNames.CreateMediaTimeProfileView;
            }
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel)
        {
            base.PrepareViewModel(lifetimeScope, viewModel);
            // The typed parameter fills the ViewModelParameters dependency of the resolved entity
            // view model and marks it as owning its unit of work.
            var viewModelParameter = new TypedParameter(typeof(ViewModelParameters), new ViewModelParameters { OwnsUnitOfWork = true });
            var tracking = lifetimeScope.Resolve<UnitOfWorkTracking>();
            tracking.NoTracking = false;
            // The navigation page must implement IDetailViewModel<MediumTimeProfileViewModel>.
            // Otherwise the cast on the next line yields null and the assignment throws.
            MediumTimeProfileViewModel mediumTimeProfileViewModel = this.ComponentResolver.ResolveNamed<MediumTimeProfileViewModel>(lifetimeScope, "MediumTimeProfileDetail.EntityViewModel", new Parameter[] { viewModelParameter });
            (NavigationPage as IDetailViewModel<MediumTimeProfileViewModel>).EntityViewModel = mediumTimeProfileViewModel;
        }
    }
}
