/*
 * Controller behind the CreateAccessProfile step and the three assignment views that belong to it.
 * Its service name is CreateAccessProfile, and after the base preparation it turns NoTracking off
 * on the UnitOfWorkTracking resolved from the lifetime scope.
 */
using Autofac;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Wizard;
using System.Collections.Generic;
using System.ComponentModel;

namespace ObroRio.EasyAccess.Presentation.AccessProfileWizard.Controllers
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class CreateAccessProfileController : WizardControllerBase
    {
        /// <inheritdoc />
        public override IEnumerable<string> ViewServiceNames
        {
            get
            {
                // Four view names map to this one controller: the media time profile, single
                // permission and door group assignment views, plus the create view itself.
                return new List<string>
                {
                    AccessProfileWizardViewNames.AssignMediaTimeProfileView,
                    AccessProfileWizardViewNames.EditSinglePermissionsView,
                    AccessProfileWizardViewNames.AssignDoorGroupView,
                    AccessProfileWizardViewNames.CreateAccessProfileView
                };
            }
        }

        public override string ServiceName
        {
            get
            {
                return AccessProfileWizardViewNames.CreateAccessProfileView;
            }
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel)
        {
            base.PrepareViewModel(lifetimeScope, viewModel);
            // Tracking is switched on here, after the base preparation, so it applies to the scope
            // shared by all four views.
            var tracking = lifetimeScope.Resolve<UnitOfWorkTracking>();
            tracking.NoTracking = false;
        }
    }
}
