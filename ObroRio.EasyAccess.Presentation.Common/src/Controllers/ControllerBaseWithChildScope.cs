/*
 * Controller base that works in a child scope of the given Autofac scope and, on Initialize, asks
 * a refreshable grid view model to refresh.
 */
namespace ObroRio.EasyAccess.Presentation.Common.Controllers
{
    using System.ComponentModel;
    using Autofac;
    using Capabilities;
    using Modularity;

    public abstract class ControllerBaseWithChildScope : ControllerBase
    {
        protected ControllerBaseWithChildScope(ILifetimeScope scope)
            : base(new ChildScopeManager(scope))
        {
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            // The id is null whenever the initialize parameter is not a boxed int, and
            // RefreshAsync then receives null.
            int? id = initializeParameter as int?;
            (viewModel as IRefreshableGrid)?.RefreshAsync(id);
        }
    }
}
