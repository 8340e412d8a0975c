/*
 * Transfer controller for live media jobs: it unwraps a MediaLiveJobsTransferOpenMessage from the
 * dialog-opening message, hands it to the view model and then starts loading data.
 */
using Autofac;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Media.Messages;
using ObroRio.EasyAccess.Presentation.Media.ViewModels.Common;
using System.ComponentModel;

namespace ObroRio.EasyAccess.Presentation.Media.Controllers
{
    [PhilosophySpecific()]
    public class MediaLiveJobsTransferController : TransferControllerBase
    {
        public sealed override string ServiceName => "MediaLiveJobsTransfer";

        public MediaLiveJobsTransferController(IChildScopeManager scope) : base(scope)
        {
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            var vm = viewModel as MediaLiveJobsTransferViewModel;
            var parameters = initializeParameter as OpenModalDialogMessage<MediaLiveJobsTransferOpenMessage>;

            // Nothing happens unless the view model is a MediaLiveJobsTransferViewModel and the
            // parameter is the matching dialog message.
            if (parameters != null && vm != null)
            {
                // SetData runs before LoadDataAsync, so the load begins with the transferred
                // parameters already set.
                vm.SetData(parameters.Parameters);
                vm.LoadDataAsync();
            }
        }
    }
}
