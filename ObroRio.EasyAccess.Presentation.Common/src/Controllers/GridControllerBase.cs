/*
 * Controller base for grid screens that switches unit-of-work change tracking off and, on
 * Initialize, refreshes an IRefreshableGrid view model.
 */
namespace ObroRio.EasyAccess.Presentation.Common.Controllers
{
    using System.ComponentModel;
    using Autofac;
    using Capabilities;
    using Modularity;

    public abstract class GridControllerBase : ControllerBase
    {
        protected override bool NoTracking => true;

        protected GridControllerBase(IScopeManager scopeManager)
            : base(scopeManager)
        {
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            // A non-int initialize parameter gives a null id for RefreshAsync.
            int? id = initializeParameter as int?;
            (viewModel as IRefreshableGrid)?.RefreshAsync(id);
        }
    }
}
