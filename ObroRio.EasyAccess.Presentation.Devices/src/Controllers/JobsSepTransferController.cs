/*
 * Opens the transfer jobs dialog for a device that comes wrapped in a device view model. The
 * entity is taken from the message's AbstractDeviceViewModel, set on the view model, and then
 * loaded. When any piece is missing, preparation does nothing and throws nothing.
 */
using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Devices.ViewModels;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using System.ComponentModel;
using ObroRio.EasyAccess.Presentation.Common.Modularity;

namespace ObroRio.EasyAccess.Presentation.Devices.Controllers
{
    [PhilosophySpecific()]
    public class JobsSepTransferController : TransferControllerBase
    {
        public sealed override string ServiceName => "JobsSepTransfer";
        public JobsSepTransferController(IChildScopeManager scope) : base(scope)
        {

        }
        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {

            var vm = viewModel as JobsSepTransferViewModel;
            // Unlike the medium transfer, the message parameter here is a device view model; its
            // DeviceEntity supplies the device.
            var message = initializeParameter as OpenModalDialogMessage<AbstractDeviceViewModel>;
            if (vm != null)
            {
                // When the message is null, the condition yields null and loading is skipped.
                if (message?.Parameters.DeviceEntity != null)
                {

                    vm.SetDevice(message.Parameters.DeviceEntity);
                    // The load is started but not awaited.
                    vm.LoadDataAsync();
                }
                
            }
            
        }
    }
}
