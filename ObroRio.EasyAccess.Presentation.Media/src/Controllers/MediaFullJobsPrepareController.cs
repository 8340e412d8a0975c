/*
 * Modal dialog controller that prepares the full jobs view model from the preselected media
 * carried in the dialog-opening message, then has the view model initialize its data.
 */
using Autofac;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Media.ViewModels.Common;
using System.ComponentModel;

namespace ObroRio.EasyAccess.Presentation.Media.Controllers
{
    [PhilosophySpecific()]
    public class MediaFullJobsPrepareController : ControllerBase
    {
        public MediaFullJobsPrepareController(IChildScopeManager scope) : base(scope)
        {
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            var vm = viewModel as MediaFullJobsPrepareViewModel;
            var mediaJobs = initializeParameter as OpenModalDialogMessage<IStandardUseElectronicMedium[]>;

            // Both casts must succeed; if the view model has another type, or the parameter is not
            // an OpenModalDialogMessage of IStandardUseElectronicMedium[], preparation does
            // nothing.
            if (vm != null && mediaJobs != null)
            {
                // The preselection is set before InitializeData is called, so it is already in
                // place when initialization runs.
                vm.SetPreselectedMedia(mediaJobs.Parameters);
                vm.InitializeData();
            }
        }

        protected override bool NoTracking => false;

        public override string ServiceName => "MediaFullJobsPrepare";
    }
}
