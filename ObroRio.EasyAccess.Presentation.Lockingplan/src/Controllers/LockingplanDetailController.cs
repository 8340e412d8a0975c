/*
 * Prepares the locking-plan detail view for a controller that uses a child-scope manager and has
 * NoTracking set to true. It checks the view model's type, passes the initialize parameter in as a
 * changer, loads the current plan into a resolved LockingPlanViewModel and then attaches that view
 * model.
 */
using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Lockingplan.ViewModels;
using System;
using System.ComponentModel;

namespace ObroRio.EasyAccess.Presentation.Lockingplan.Controllers
{
    public class LockingplanDetailController : ControllerBase
    {
        public LockingplanDetailController(IChildScopeManager scopeManager) : base(scopeManager)
        {
        }

        public override string ServiceName => "LockingplanDetail";

        protected override bool NoTracking => true;

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            if (!(viewModel is LockingplanDetailViewModel detailViewModel))
            {
                // Any other view model type is rejected, and the exception message is only the
                // parameter name.
                throw new ArgumentException(nameof(viewModel));
            }

            // If the parameter is missing or is not an ILockingplanChanger, `as` yields null, so
            // the changer may be null.
            detailViewModel.LockingplanChanger = initializeParameter as ILockingplanChanger;

            var lockingPlanViewModel = lifetimeScope.Resolve<LockingPlanViewModel>();

            // The load runs before the assignment, so EntityViewModel already holds the current
            // plan when it is set.
            lockingPlanViewModel.LoadCurrentLockingPlan();

            detailViewModel.EntityViewModel = lockingPlanViewModel;
        }
    }
}
