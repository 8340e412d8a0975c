/*
 * Defines the controller for the service name "LockingPlanSettings". It uses a same-scope manager,
 * leaves tracking enabled and does nothing to prepare its view model.
 */
using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using System.ComponentModel;

namespace ObroRio.EasyAccess.Presentation.Lockingplan.Controllers
{
    public class LockingPlanSettingsController : ControllerBase
    {
        public LockingPlanSettingsController(ISameScopeManager scopeManager) : base(scopeManager)
        {
        }

        public override string ServiceName => "LockingPlanSettings";

        protected override bool NoTracking => false;

        /// <summary>
        /// The view model is left as resolved, and the initialize parameter is ignored.
        /// </summary>
        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
        }
    }
}
