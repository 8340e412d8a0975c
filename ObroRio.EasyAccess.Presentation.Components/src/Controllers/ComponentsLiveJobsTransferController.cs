/*
 * Prepares the live job transfer dialog and is marked for the Standard philosophy. It expects a
 * modal-dialog message that wraps a ComponentLiveJobsTransferOpenMessage. The payload goes to the
 * view model's SetData, and then data loading starts through the JobTransferViewModelBase type. A
 * wrong view model or parameter type skips setup.
 */
namespace ObroRio.EasyAccess.Presentation.Components.Controllers
{
    using System.ComponentModel;
    using ObroRio.EasyAccess.Common.Core.Exceptions;
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Communication.ProgrammingDevice.ViewModels;
    using ObroRio.EasyAccess.Presentation.Common.Controllers;
    using ObroRio.EasyAccess.Presentation.Common.Messages;
    using ObroRio.EasyAccess.Presentation.Common.Modularity;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;
    using ObroRio.EasyAccess.Presentation.Components.Messages;
    using ObroRio.EasyAccess.Presentation.Components.Validators;
    using ObroRio.EasyAccess.Presentation.Components.ViewModels;
    using ObroRio.EasyAccess.Presentation.Components.Views;

    using DevExpress.Xpf.Core;

    using Autofac;

    [PhilosophySpecific(Philosophy.Standard)]
    public class ComponentsLiveJobsTransferController : TransferControllerBase
    {
        public ComponentsLiveJobsTransferController(IChildScopeManager scope)
            : base(scope)
        {
        }

        public override string ServiceName => "ComponentsLiveJobsTransfer";

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            var viewModelBase = viewModel as ComponentsLiveJobsTransferViewModelBase;
            var messageParameterInstance = initializeParameter as OpenModalDialogMessage<ComponentLiveJobsTransferOpenMessage>;

            // If either 'as' cast fails it yields null, and the method returns without touching
            // the view model.
            if (viewModelBase == null || messageParameterInstance == null)
            {
                return;
            }

            // The load call goes through a direct cast to JobTransferViewModelBase, so the view
            // model must derive from it. The call is not awaited, so loading may still be running
            // when this method returns.
            viewModelBase.SetData(messageParameterInstance.Parameters);
            ((JobTransferViewModelBase)viewModelBase).LoadDataAsync();
        }
    }
}
