/*
 * Prepares the archived job transfers grid's view model. If the view model is the archived grid
 * type and the initialize parameter is a five-item tuple of nullable ints, items two to five
 * become the view model's focus properties and only item one reaches the base preparation. Any
 * other combination goes to the base unchanged.
 */
using System;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Jobs.ViewModels;
using Autofac;
using System.ComponentModel;

namespace ObroRio.EasyAccess.Presentation.Jobs.Controllers
{
    public class JobTransfersArchivedGridController
        : GridControllerBase
    {
        #region Construction

        public JobTransfersArchivedGridController(IChildScopeManager scopeManager)
            : base(scopeManager)
        {

        }

        #endregion

        #region Overrides of GridControllerBase

        public sealed override string ServiceName => "JobTransfersArchivedGrid";

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            var gridViewModel = viewModel as JobTransfersArchivedGridViewModel;
            // The as-cast gives null for any other shape, such as a tuple of different arity or
            // item types, which sends the call down the pass-through branch.
            var focusableProperties = initializeParameter as Tuple<Nullable<int>, Nullable<int>, Nullable<int>, Nullable<int>, Nullable<int>>;
            if ((null != gridViewModel) && (null != focusableProperties))
            {
                // Focus values are set before the base call, which receives item one alone in
                // place of the whole tuple.
                gridViewModel.SetFocusProperties(focusableProperties.Item2, focusableProperties.Item3, focusableProperties.Item4, focusableProperties.Item5);
                base.PrepareViewModel(lifetimeScope, viewModel, focusableProperties.Item1);
            }
            else
                base.PrepareViewModel(lifetimeScope, viewModel, initializeParameter);
        }

        #endregion
    }
}
