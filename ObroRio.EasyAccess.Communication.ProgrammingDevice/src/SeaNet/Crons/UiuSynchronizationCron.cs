/*
 * Adapts the base synchronization cron to the Uiu pool and manager interfaces and adds only the
 * end-of-run step, which sends grid refresh messages through the messenger. The base class still
 * owns scheduling, the two passes and cancellation.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Crons
{
    using System.Collections.Generic;

    using Autofac;

    using Common.Services.SeaNet;

    using Messaging;

    using Pooling;

    using Presentation.Common.Messages;

    using Utility.Logging;

    /// <summary>
    /// Synchronizes door units and refreshes the component, job and transaction grids afterward.
    /// </summary>
    public class UiuSynchronizationCron : SynchronizationCron, IUiuSynchronizationCron
    {
        /// <summary>
        /// Set once in the constructor and read only by OnSynchronizationEnd, which the base class
        /// calls after both passes finish without an exception.
        /// </summary>
        private readonly ISeaNetMessenger messenger;
        
        public UiuSynchronizationCron(IUiuDeviceManagerPool deviceManagerPool,
                                      IUiuSynchronizationManager synchronizationManager,
                                      Common.Core.Services.IPreventExitService preventExitService,
                                      ISeaNetMessenger messenger,
                                      ILogger logger) 
            : base(deviceManagerPool, synchronizationManager, preventExitService, logger)
        {
            this.messenger = messenger;
        }
        
        protected override void OnSynchronizationEnd(bool manual, IEnumerable<int> affectedObjects)
        {
            // Only the component grid receives the affected ids. The other grids refresh in full.
            this.messenger.Send(new RefreshViewMessage("ElectronicComponentsGrid", affectedObjects));
            // Sent without ids. All four messages go out in this order after every completed run,
            // manual or scheduled, because the manual flag is never read.
            this.messenger.Send(new RefreshViewMessage("JobTransfersGrid"));
            this.messenger.Send(new RefreshViewMessage("JobTransfersArchivedGrid"));
            this.messenger.Send(new RefreshViewMessage("TransactionGrid"));
        }
    }
}
