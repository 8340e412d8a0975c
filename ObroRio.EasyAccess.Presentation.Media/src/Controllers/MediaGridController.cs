/*
 * Media grid controller that applies a MediumFilter passed as the initialize parameter to the grid
 * view model and then runs the shared grid preparation.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Filters;
using System.ComponentModel;
using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Media.ViewModels.Common;

namespace ObroRio.EasyAccess.Presentation.Media.Controllers
{
    [PhilosophySpecific()]
    public class MediaGridController : GridControllerBase
    {
        public sealed override string ServiceName => "MediaGrid";

        public MediaGridController(IChildScopeManager scopeManager) : base(scopeManager)
        {
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope,
            INotifyPropertyChanged viewModel, object initializeParameter)
        {
            var mediumFilter = initializeParameter as MediumFilter;
            var vm = viewModel as IMediaGridViewModel;
            // Any other parameter, or a view model without IMediaGridViewModel, leaves the filter
            // unchanged.
            if (mediumFilter != null && vm != null)
            {
                vm.Filter = mediumFilter;
            }

            // Called after the filter is assigned, so the base preparation already sees the new
            // filter.
            base.PrepareViewModel(lifetimeScope, viewModel, initializeParameter);
        }
    }
}
