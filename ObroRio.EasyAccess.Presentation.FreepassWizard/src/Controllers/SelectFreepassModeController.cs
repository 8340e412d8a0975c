/*
 * Wizard step controller for the SelectFreepassMode view: it uses that single name for service and
 * view, runs the base view model preparation, and then sets the scope's unit-of-work NoTracking
 * flag to false.
 */
using Autofac;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Presentation.Common.Wizard;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Presentation.FreepassWizard.Controllers
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class SelectFreepassModeController : WizardControllerBase
    {
        public override IEnumerable<string> ViewServiceNames
        {
            get
            {
                // The list holds exactly one entry, the same string that ServiceName returns.
                return new List<string>(new string[] { "SelectFreepassMode" });
            }
        }

        public override string ServiceName
        {
            get
            {
                return "SelectFreepassMode";
            }
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, System.ComponentModel.INotifyPropertyChanged viewModel)
        {
            base.PrepareViewModel(lifetimeScope, viewModel);

            lifetimeScope.Resolve<UnitOfWorkTracking>().NoTracking = false;
        }
    }
}
