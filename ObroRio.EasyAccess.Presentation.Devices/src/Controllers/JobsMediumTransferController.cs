/*
 * Opens the medium transfer jobs dialog for a single device. The device arrives as the parameter
 * of a modal-dialog message. It is handed to the view model before loading starts, and preparation
 * throws unless both the view model and the device are present.
 */
using Autofac;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Devices.ViewModels;
using System;
using System.ComponentModel;

namespace ObroRio.EasyAccess.Presentation.Devices.Controllers
{
    public class JobsMediumTransferController : ControllerBaseWithChildScope
    {

        /// <summary>
        /// Returning false here turns tracking on for this controller.
        /// </summary>
        protected override bool NoTracking => false;

        public sealed override string ServiceName => "JobsMediumTransfer";
        public JobsMediumTransferController(ILifetimeScope scope) : base(scope)
        {
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            var recastedViewModel = viewModel as JobsMediumTransferViewModel;
            var message = initializeParameter as OpenModalDialogMessage<Device>;

            Device device = message?.Parameters;


            // Both the view model cast and the device must succeed, because SetDevice has to run
            // before LoadDataAsync so the load knows its device.
            if (recastedViewModel != null && device != null)
            {
                recastedViewModel.SetDevice(device);
                recastedViewModel.LoadDataAsync();
                return;
            }
            // Reached when the view model has the wrong type, the parameter is not the expected
            // message, or the message carries no device.
            throw new ArgumentException();
        }

    }
}
