/*
 * Prepares the live job transfers grid's view model the same way as the archived grid. A five-item
 * nullable-int tuple is split: the last four items become focus properties and the first goes to
 * the base preparation. Any other parameter, or a view model of another type, is passed through as
 * is.
 */
using System;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Jobs.ViewModels;
using Autofac;
using System.ComponentModel;

namespace ObroRio.EasyAccess.Presentation.Jobs.Controllers
{
    public class JobTransfersGridController
        : GridControllerBase
    {
        #region Construction

        public JobTransfersGridController(IChildScopeManager scopeManager)
            : base(scopeManager)
        {

        }

        #endregion

        #region Overrides of GridControllerBase

        /// <summary>
        /// Unlike the archived grid's name, this override is not sealed, so a subclass may replace
        /// it.
        /// </summary>
        public override string ServiceName => "JobTransfersGrid";

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            var gridViewModel = viewModel as JobTransfersGridViewModel;
            var focusableProperties = initializeParameter as Tuple<Nullable<int>, Nullable<int>, Nullable<int>, Nullable<int>, Nullable<int>>;
            // Both checks must pass. A matching tuple with a different view model type is still
            // forwarded whole to the base.
            if ((null != gridViewModel) && (null != focusableProperties))
            {
                gridViewModel.SetFocusProperties(focusableProperties.Item2, focusableProperties.Item3, focusableProperties.Item4, focusableProperties.Item5);
                base.PrepareViewModel(lifetimeScope, viewModel, focusableProperties.Item1);
            }
            else
                base.PrepareViewModel(lifetimeScope, viewModel, initializeParameter);
        }

        #endregion
    }
}
