/*
 * Controller for the designation reorder service that, when its view model is prepared, starts a
 * refresh of the grid through IRefreshableGrid, with child-scope handling inherited from
 * ControllerBaseWithChildScope.
 */
using Autofac;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using System.ComponentModel;

namespace ObroRio.EasyAccess.Presentation.Media.Controllers
{
    [PhilosophySpecific()]
    public class DesignationReorderController : ControllerBaseWithChildScope
    {
        public DesignationReorderController(ILifetimeScope scope) : base(scope)
        {
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel,
            object initializeParameter)
        {
            (viewModel as IRefreshableGrid).RefreshAsync();
        }

        public override string ServiceName => "DesignationReorder";

        protected override bool NoTracking => false;
    }
}
