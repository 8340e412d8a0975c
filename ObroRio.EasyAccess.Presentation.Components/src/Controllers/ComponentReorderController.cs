/*
 * Controller for the component reorder service that, while preparing its view model, starts a
 * refresh of the grid and reports NoTracking as false to its child-scope base class.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using Autofac;
using ObroRio.EasyAccess.Data.ReadStore;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Common.Controllers;

namespace ObroRio.EasyAccess.Presentation.Components.Controllers
{
    public class ComponentReorderController : ControllerBaseWithChildScope
    {
        public ComponentReorderController(ILifetimeScope scope)
            : base(scope)
        {
        }

        public override string ServiceName
        {
            get { return "ComponentReorder"; }
        }

        /// <summary>
        /// The view model must implement IRefreshableGrid, or the cast yields null. RefreshAsync is
        /// called with a null argument and its task is not awaited, so preparation returns before
        /// the refresh finishes.
        /// </summary>
        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            (viewModel as IRefreshableGrid).RefreshAsync(null);
        }

        protected override bool NoTracking
        {
            get { return false; }
        }
    }
}
