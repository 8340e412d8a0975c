/*
 * Exposes a bindable flag telling whether the connected peripheral's medium carries the
 * application's identity stamp. The constructor subscribes to PeripheralStateEvent, each published
 * state recomputes the flag, and OnViewDispose removes the subscription when the view goes away.
 */
using System;
using ObroRio.OssAccess.Core.Events;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Domain.Devices.Models;
using ObroRio.OssAccess.Domain.Models;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using Prism.Events;

namespace ObroRio.OssAccess.Presentation.StatusBar.ViewModels
{
    public class LogoBarViewModel : ViewModel, IViewDispose
    {
        private readonly IPeripheralController peripheralController;

        private readonly IEventAggregator eventAggregator;

        public LogoBarViewModel(IPeripheralController peripheralController, IEventAggregator eventAggregator)
        {
            this.peripheralController = peripheralController;
            this.eventAggregator = eventAggregator;
            this.eventAggregator.GetEvent<PeripheralStateEvent>().Subscribe(this.HandlePeripheralState);
        }

        public bool HasSeaSegment
        {
            get => this.GetValue<bool>();
            // The private setter leaves HandlePeripheralState as the only place that changes the
            // flag.
            private set => this.SetValue(value);
        }

        public void OnViewDispose()
        {
            // Unsubscribes the same method group passed to Subscribe, so the handler can be
            // matched and removed.
            this.eventAggregator.GetEvent<PeripheralStateEvent>().Unsubscribe(this.HandlePeripheralState);
        }

        /// <summary>
        /// Because &amp;&amp; short-circuits, the controller's medium is only queried when the
        /// state is Ready.
        /// </summary>
        private void HandlePeripheralState(PeripheralStateEventArgs args)
        {
            // Any state without a registered medium resets the flag, so a disconnect always turns
            // the logo back to normal.
            if (args.IsInState(PeripheralState.Ready) && this.peripheralController.MediumHasIdentety(new Identifier(ApplicationInformation.SeaOssAccessStamp)))
            {
                this.HasSeaSegment = true;
            }
            else
            {
                this.HasSeaSegment = false;
            }
        }
    }
}
