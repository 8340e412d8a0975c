namespace ObroRio.EasyAccess.Service.Core
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Timers;

    using GalleTec.Utility.Async;
    using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Crons;

    using Timer = System.Timers.Timer;

    /// <summary>
    /// The SeaNet synchronizer.
    /// Provides synchronization between main tread and synchronization threads by using of synchronization events.
    /// </summary>
    public sealed class SeaNetSynchronizer : IDisposable
    {
        #region Fields

        /// <summary>
        /// The timer signals this event and RunAsync waits on it; an auto-reset event releases one
        /// wait per signal.
        /// </summary>
        private readonly AsyncAutoResetEvent waitSync = new AsyncAutoResetEvent();

        private readonly ISynchronizationCron synchronizationCron;

        private readonly Timer syncTimer;

        #endregion

        #region Constructor

        /// <summary>
        /// Create a new SeaNet synchronizer.
        /// </summary>
        public SeaNetSynchronizer(ISynchronizationCron synchronizationCron)
        {
            this.synchronizationCron = synchronizationCron;
            // The timer fires once; each synchronization computes the next interval and restarts
            // it.
            this.syncTimer = new Timer { AutoReset = false };
            this.syncTimer.Elapsed += this.SyncTimerOnElapsed;
        }

        #endregion
        /// <summary>
        /// The initialize method.
        /// </summary>
        public void Initialize()
        {
            this.synchronizationCron.Initialize();

            this.syncTimer.Interval = TimeSpan.FromMinutes(1).TotalMilliseconds; // 1 minute initial delay on startup
            this.syncTimer.Start();
        }
        /// <summary>
        /// Starts an asynchronous thread for synchronization.
        /// </summary>
        /// <param name="cancellationToken">
        /// The cancellation token.
        /// </param>
        /// <returns>
        /// The <see cref="Task"/>.
        /// </returns>
        public async Task RunAsync(CancellationToken cancellationToken)
        {
            // Cancellation is only seen between synchronizations, after a wait completes.
            while (!cancellationToken.IsCancellationRequested)
            {
                await this.waitSync.WaitAsync();
                await this.StartSynchronizationAsync();
            }
        }

        /// <summary>
        /// Stops the synchronization event.
        /// </summary>
        public void StopSynchronization()
        {
            this.syncTimer.Stop();
            this.synchronizationCron.StopSynchronization();
            this.synchronizationCron.Clear();
        }
        /// <summary>
        /// Release resources.
        /// </summary>
        public void Dispose()
        {
            this.syncTimer.Dispose();
        }

        private async Task StartSynchronizationAsync()
        {
            // A signal arriving while a synchronization is still running is dropped, and the timer
            // is not restarted on this path.
            if (this.synchronizationCron.IsSynchronizing)
            {
                return;
            }
            await this.synchronizationCron.StartSynchronization();

            var nextSyncTime = this.synchronizationCron.GetNextSynchronization();
            var now = DateTime.Now;
            // With no next synchronization time the timer stays stopped and the loop waits until
            // something signals again.
            if (!nextSyncTime.HasValue)
            {
                this.syncTimer.Stop();
                return;
            }

            // Next times less than 30 seconds away, or already past, are clamped to 30 seconds.
            // Example: next time 10 s away gives 30 s; 5 minutes away gives 300000 ms.
            var syncTimerInterval = now.AddSeconds(30) >
                 nextSyncTime
                ? TimeSpan.FromSeconds(30)
                : nextSyncTime.Value - now;
            this.syncTimer.Interval = syncTimerInterval.TotalMilliseconds;
            this.syncTimer.Start();
        }

        private void SyncTimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread; it only signals so the work itself runs on the
            // synchronization thread.
            this.waitSync.Set();
        }
    }
}
