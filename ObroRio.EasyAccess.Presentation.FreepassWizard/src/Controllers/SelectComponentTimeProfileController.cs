/*
 * Wizard step controller for the SelectComponentTimeProfile view: it gives that one name as
 * service and view, lets the base class prepare the view model, and then turns unit-of-work
 * tracking on in the step's lifetime scope.
 */
using Autofac;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Presentation.Common.Wizard;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Presentation.FreepassWizard.Controllers
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class SelectComponentTimeProfileController : WizardControllerBase
    {
        public override IEnumerable<string> ViewServiceNames
        {
            get
            {
                return new List<string>(new string[] { "SelectComponentTimeProfile" });
            }
        }

        public override string ServiceName
        {
            get
            {
                return "SelectComponentTimeProfile";
            }
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, System.ComponentModel.INotifyPropertyChanged viewModel)
        {
            base.PrepareViewModel(lifetimeScope, viewModel);

            // Placing this after the base call means the false value wins over anything the base
            // preparation set.
            lifetimeScope.Resolve<UnitOfWorkTracking>().NoTracking = false;
        }
    }
}
