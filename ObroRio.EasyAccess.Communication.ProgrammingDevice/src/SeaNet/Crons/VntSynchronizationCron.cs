/*
 * Adapts the base synchronization cron to the Vnt pool and manager interfaces. It turns on event
 * collection for each device before the base per-device step runs, and it sends grid refresh
 * messages when a run ends. Scheduling, retries and cancellation stay in the base class.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Crons
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using Autofac;

    using Common.Services.SeaNet;

    using Messaging;

    using Pooling;

    using Presentation.Common.Messages;

    using Utility.Logging;

    /// <summary>
    /// Synchronizes readers with event collection enabled and refreshes the media, job and
    /// transaction grids.
    /// </summary>
    public class VntSynchronizationCron : SynchronizationCron, IVntSynchronizationCron
    {
        private readonly ISeaNetMessenger messenger;

        public VntSynchronizationCron(IVntDeviceManagerPool deviceManagerPool,
                                      IVntSynchronizationManager synchronizationManager,
                                      Common.Core.Services.IPreventExitService preventExitService,
                                      ISeaNetMessenger messenger,
                                      ILogger logger) 
            : base(deviceManagerPool, synchronizationManager, preventExitService, logger)
        {
            this.messenger = messenger;
        }

        /// <summary>
        /// The base class calls this for each device in both passes. If the pool yields a manager
        /// that is not an IVntDeviceManager, the cast throws, and the base loop logs the device as
        /// failed and queues it for the retry pass.
        /// </summary>
        protected override async Task<IEnumerable<int>> SynchronizeDeviceAsync(ISeaNetDeviceManager deviceManager)
        {
            ((IVntDeviceManager)deviceManager).AllowEventsCollecting = true;
            // The flag is set before the base method connects, so it is already on when
            // Synchronize is called with the run's cancellation token.
            return await base.SynchronizeDeviceAsync(deviceManager);
        }

        protected override void OnSynchronizationEnd(bool manual, IEnumerable<int> affectedObjects)
        {
            // Affected ids here are media ids, so they are sent to the media grid only.
            this.messenger.Send(new RefreshViewMessage("MediaGrid", affectedObjects));
            this.messenger.Send(new RefreshViewMessage("JobTransfersGrid"));
            this.messenger.Send(new RefreshViewMessage("JobTransfersArchivedGrid"));
            this.messenger.Send(new RefreshViewMessage("TransactionGrid"));
        }
    }
}
