/*
 * Controller for the AssignMedia wizard step. It serves that one view under the same service name,
 * and after the base preparation it turns NoTracking off on the UnitOfWorkTracking resolved from
 * the step's lifetime scope.
 */
using Autofac;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Wizard;
using System.Collections.Generic;
using System.ComponentModel;

namespace ObroRio.EasyAccess.Presentation.AccessProfileWizard.Controllers
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class AssignMediaController : WizardControllerBase
    {
        public override IEnumerable<string> ViewServiceNames
        {
            get
            {
                return new List<string> { AccessProfileWizardViewNames.AssignMediaView };
            }
        }

        public override string ServiceName
        {
            get
            {
                return AccessProfileWizardViewNames.AssignMediaView;
            }
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel)
        {
            // The base preparation runs first, and the tracking flag is changed only after it.
            base.PrepareViewModel(lifetimeScope, viewModel);
            // This step switches tracking on in its own scope, while the wizard's top-level
            // controller reports NoTracking as true.
            var tracking = lifetimeScope.Resolve<UnitOfWorkTracking>();
            tracking.NoTracking = false;
        }
    }
}
