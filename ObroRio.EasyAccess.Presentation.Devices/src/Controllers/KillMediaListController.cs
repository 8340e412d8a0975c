/*
 * Opens the kill-media list. Preparation only asks an assignment view model to initialize its
 * data; tracking stays enabled.
 */
using Autofac;
using System.ComponentModel;
using ObroRio.EasyAccess.Presentation.Common.Modularity;

namespace ObroRio.EasyAccess.Presentation.Devices.Controllers
{
    public class KillMediaListController : Common.Controllers.ControllerBase
    {
        public KillMediaListController(IChildScopeManager scope)
            : base(scope)
        {
        }

        /// <summary>
        /// A view model that does not implement IAssignmentViewModel is left as it is, with no
        /// error raised.
        /// </summary>
        protected override void PrepareViewModel(ILifetimeScope lifetimeScope,
            INotifyPropertyChanged viewModel,
            object initializeParameter)
        {
            (viewModel as Common.ViewModels.IAssignmentViewModel)?.InitializeData();
        }

        protected override bool NoTracking => false;

        public override string ServiceName => "KillMediaList";
    }
}
