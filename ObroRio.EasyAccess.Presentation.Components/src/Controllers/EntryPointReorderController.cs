/*
 * Prepares the entry point reorder dialog by asking the view model, used as an IRefreshableGrid,
 * to refresh with a null argument. No base preparation is run.
 */
namespace ObroRio.EasyAccess.Presentation.Components.Controllers
{
    using System.ComponentModel;
    using ObroRio.EasyAccess.Common.Core.Exceptions;
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Presentation.Common.Capabilities;
    using ObroRio.EasyAccess.Presentation.Common.Controllers;
    using ObroRio.EasyAccess.Presentation.Common.Modularity;

    using Autofac;

    public class EntryPointReorderController : ControllerBaseWithChildScope
    {
        public EntryPointReorderController(ILifetimeScope scope) : base(scope)
        {
        }

        /// <summary>
        /// The view model must implement IRefreshableGrid. The refresh call is not awaited, so it
        /// may still be running when preparation returns.
        /// </summary>
        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            (viewModel as IRefreshableGrid).RefreshAsync(null);
        }

        public override string ServiceName => "EntryPointReorder";

        protected override bool NoTracking => false;
    }
}
