/*
 * Controller for the ChooseAccessProfile wizard step. It serves that single view under the same
 * name, and after the base preparation it turns NoTracking off on the UnitOfWorkTracking resolved
 * from the step's lifetime scope.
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
    public class ChooseAccessProfileController : WizardControllerBase
    {
        /// <inheritdoc />
        public override IEnumerable<string> ViewServiceNames
        {
            get
            {
                return new List<string> { AccessProfileWizardViewNames.ChooseAccessProfileView };
            }
        }

        public override string ServiceName
        {
            get { return AccessProfileWizardViewNames.ChooseAccessProfileView; }
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel)
        {
            // The base preparation runs first, and the tracking flag is changed only after it.
            base.PrepareViewModel(lifetimeScope, viewModel);
            // Tracking is switched on per step, unlike the top-level wizard and start screen
            // controllers, which report NoTracking as true.
            var tracking = lifetimeScope.Resolve<UnitOfWorkTracking>();
            tracking.NoTracking = false;
        }
    }
}
