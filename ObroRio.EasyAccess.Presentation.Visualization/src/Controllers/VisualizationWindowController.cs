/*
 * Controller for the visualization window that names its service "VisualizationWindow", fixes
 * NoTracking to true and overrides PrepareViewModel with an empty body.
 */
using System.ComponentModel;
using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;

namespace ObroRio.EasyAccess.Presentation.Visualization.Controllers
{
    public class VisualizationWindowController : ControllerBase
    {
        public VisualizationWindowController(IChildScopeManager scopeManager)
            : base(scopeManager)
        { }

        public override string ServiceName
        {
            get { return "VisualizationWindow"; }
        }

        /// <summary>
        /// The body is empty and base.PrepareViewModel is not called, so the base preparation is
        /// skipped for this controller's view model.
        /// </summary>
        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializationParameter)
        {
        }

        protected override bool NoTracking
        {
            get
            {
                return true;
            }
        }
    }
}
