using System.Runtime.CompilerServices;
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Crons
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Common.Core.Services;
    using Common.Services.SeaNet;

    using Pooling;

    using GalleTec.Utility.Core.Collections;

    using Utility.Logging;

    /// <summary>
    /// Base for the periodic device synchronization. Subclasses choose which views to refresh when
    /// a run ends, and they may wrap the per-device step.
    /// </summary>
    public abstract class SynchronizationCron : ISynchronizationCron
    {
        private readonly ISeaNetDeviceManagerPool deviceManagerPool;

        private readonly ISynchronizationManager synchronizationManager;

        private readonly IPreventExitService preventExitService;

        private readonly ILogger logger;

        /// <summary>
        /// Holds ids of devices that runs must skip. The register methods touch it only under a
        /// lock on the list itself. Clear and the device filter in RunSynchronization read it
        /// without that lock.
        /// </summary>
        private readonly List<int> deviceIgnoreList = new List<int>();

        /// <summary>
        /// Volatile so a caller on another thread sees the running flag. The check and the set in
        /// StartSynchronization are not atomic, so two concurrent callers could both get through.
        /// </summary>
        private volatile bool isSynchronizing;

        /// <summary>
        /// Non-null only while a run is inside its blocking section. StopSynchronization uses null
        /// to mean that there is nothing to cancel.
        /// </summary>
        private CancellationTokenSource cancellationToken;

        /// <summary>
        /// When overridden in derived class called when synchronization correctly finished
        /// </summary>
        /// <param name="manual">
        /// <c>true</c> if synchronization was started manually otherwise <c>false</c>
        /// </param>
        /// <param name="affectedObjects">
        /// Collection of affected objects ids
        /// </param>
        protected abstract void OnSynchronizationEnd(bool manual, IEnumerable<int> affectedObjects);

        protected ISynchronizationManager SynchronizationManager
        {
            get
            {
                return this.synchronizationManager;
            }
        }

        protected SynchronizationCron(ISeaNetDeviceManagerPool deviceManagerPool,
                                      ISynchronizationManager synchronizationManager,
                                      IPreventExitService preventExitService,
                                      ILogger logger)
        {
            // Only the synchronization manager is null-checked here. The other dependencies are
            // used without a check.
            if (synchronizationManager == null)
            {
                throw new ArgumentNullException("synchronizationManager");
            }

            this.deviceManagerPool = deviceManagerPool;
            this.synchronizationManager = synchronizationManager;
            this.preventExitService = preventExitService;
            this.logger = logger;
            this.isSynchronizing = false;
        }

        /// <summary>
        /// Start synchronization if has to wait until check time or <paramref name="manual"/> is true
        /// </summary>
        /// <param name="manual">
        /// If <c>true</c> will start immediately otherwise will wait until check time
        /// </param>
        /// <returns>
        /// Awaitable task
        /// </returns>
        public async Task StartSynchronization(bool manual = false)
        {
            // A second start while a run is in progress throws instead of queueing. Callers should
            // check IsSynchronizing first.
            if (this.IsSynchronizing)
            {
                throw new ApplicationException();
            }

            this.isSynchronizing = true;

            try
            {
                // Any failure of the run is logged and swallowed, so the flag below is always
                // reset and later runs can start.
                await this.RunSynchronization(manual);
            }
            catch (Exception ex)
            {
                this.logger.Warn(ex, "Couldn't run synchronization");
            }

            this.isSynchronizing = false;
        }

        /// <summary>
        /// Returns <c>true</c> if synchronization is in progress otherwise <c>false</c>
        /// </summary>
        public bool IsSynchronizing
        {
            get
            {
                return this.isSynchronizing;
            }
        }

        /// <summary>
        /// Stops current synchronization
        /// </summary>
        public void StopSynchronization()
        {
            // Cancelling between runs is a no-op, because the token source exists only during a
            // run.
            if (this.cancellationToken == null)
            {
                return;
            }

            this.cancellationToken.Cancel();
        }

        /// <summary>
        /// Skip synchronization of device with id <paramref name="deviceId"/>
        /// </summary>
        /// <param name="deviceId">
        /// Device which will not be synchronized
        /// </param>
        public void RegisterDeviceSynchronizationSkip(int deviceId)
        {
            // Adding the same id twice has no effect. One unregister call always removes the
            // device from the skip list.
            lock (this.deviceIgnoreList)
            {
                if (this.deviceIgnoreList.Contains(deviceId))
                {
                    return;
                }

                this.deviceIgnoreList.Add(deviceId);
            }
        }

        /// <summary>
        /// Wakeup device for synchronization with id <paramref name="deviceId"/>
        /// </summary>
        /// <param name="deviceId">
        /// Device which will be synchronized
        /// </param>
        public void UnregisterDeviceSynchronizationSkip(int deviceId)
        {
            lock (this.deviceIgnoreList)
            {
                if (!this.deviceIgnoreList.Contains(deviceId))
                {
                    return;
                }

                this.deviceIgnoreList.Remove(deviceId);
            }
        }

        /// <summary>
        /// Plans next synchronization
        /// </summary>
        public void PlanNextSynchronization()
        {
            var interval = this.SynchronizationManager.GetSynchronizationInterval();
            synchronizationManager.PlanNextSynchronizationIgnoreCurrentPlan(interval);
        }

        /// <summary>
        /// Returns the time of the next planned synchronization if some synchronization is planned otherwise <c>null</c>
        /// </summary>
        /// <returns></returns>
        public DateTime? GetNextSynchronization()
        {
            return synchronizationManager.GetNextSynchronizationTime();
        }

        public void Initialize()
        {
            // Stops any running sync and forgets all skips before the device list is rebuilt.
            this.Clear();
            this.deviceManagerPool.Initialize();
        }

        public void Clear()
        {
            this.StopSynchronization();
            this.deviceIgnoreList.Clear();
        }

        /// <summary>
        /// Asynchronous run synchronization
        /// </summary>
        private async Task RunSynchronization(bool manual)
        {
            // While the application is exiting, no new run begins. This prevents starting to block
            // exit when shutdown has already begun.
            if (this.preventExitService.IsExiting)
            {
                return;
            }

            var interval = this.synchronizationManager.GetSynchronizationInterval();

            // Scheduled runs go ahead only if the manager accepts now as the due time, and that
            // call also plans the next run. Manual runs bypass the schedule entirely.
            if (!manual && !this.synchronizationManager.PlanNextSynchronization(DateTime.Now, interval))
            {
                return;
            }

            // Exit stays blocked until both passes and the view refresh are done.
            using (this.preventExitService.StartBlocking())
            {
                this.cancellationToken = new CancellationTokenSource();

                // The query is lazy. Ignore-list filtering and manager lookup happen when the
                // first pass enumerates it, so skips registered before then still apply.
                var deviceManagers = this.deviceManagerPool.GetDeviceManagerIds()
                                         .Where(id => !this.deviceIgnoreList.Contains(id))
                                         .Select(this.deviceManagerPool.GetDeviceManager);

                var affectedObjects = new HashSet<int>();
                // Affected ids are collected into one set across both passes, so an object touched
                // twice is reported once.
                var retryDeviceManagers = await this.SynchronizeDevicesAsync(deviceManagers, affectedObjects);

                // Devices that failed get exactly one more attempt. Failures from this second pass
                // are dropped.
                await this.SynchronizeDevicesAsync(retryDeviceManagers.ToList(), affectedObjects);

                // If a pass throws, these lines are skipped and the disposed state is left behind.
                // Cancellation itself returns normally through an empty list.
                this.cancellationToken.Dispose();
                this.cancellationToken = null;

                this.OnSynchronizationEnd(manual, affectedObjects);
            }
        }

        /// <summary>
        /// Synchronize devices passed by <paramref name="deviceManagers"/> parameter
        /// </summary>
        /// <param name="deviceManagers">
        /// Collection of device managers which will be synchronized
        /// </param>
        /// <param name="affectedObjects">
        /// Collection of affected objects ids
        /// </param>
        /// <returns>
        /// Awaitable task
        /// </returns>
        private async Task<IList<ISeaNetDeviceManager>> SynchronizeDevicesAsync(IEnumerable<ISeaNetDeviceManager> deviceManagers, ISet<int> affectedObjects)
        {
            List<ISeaNetDeviceManager> retryDeviceManagers = new List<ISeaNetDeviceManager>();

            // Each manager is reloaded first so that its status reflects current data before the
            // check.
            foreach (var dm in deviceManagers)
            {
                dm.Reload();

                // Only devices with status 2 are synchronized. The others are skipped silently and
                // are not retried.
                if (dm.FunctionalStatusId != 2)
                {
                    continue;
                }

                // Cancellation is checked only between devices. A canceled run returns an empty
                // list, so the retry pass does nothing.
                if (this.cancellationToken.IsCancellationRequested)
                {
                    this.logger.Warn("Synchronization canceled");
                    return Array.Empty<ISeaNetDeviceManager>();
                }

                try
                {
                    var selectedAffectedObjects = await this.SynchronizeDeviceAsync(dm);

                    selectedAffectedObjects.ForEach2(modifiedObject => affectedObjects.Add(modifiedObject));
                }
                catch (TaskCanceledException)
                {
                    this.logger.Warn("Synchronization canceled");
                    return Array.Empty<ISeaNetDeviceManager>();
                }
                catch (Exception ex)
                {
                    this.logger.Warn(ex, "Couldn't synchronize device {0}", dm.Name);
                    retryDeviceManagers.Add(dm);
                }
            }

            return retryDeviceManagers;
        }

        /// <summary>
        /// Synchronize device by device manager passed in <paramref name="deviceManager"/> parameter
        /// </summary>
        /// <param name="deviceManager">
        /// Device manager of device which will be synchronized
        /// </param>
        /// <returns>
        /// Asynchronous task which returns collection of affected objects ids
        /// </returns>
        protected virtual async Task<IEnumerable<int>> SynchronizeDeviceAsync(ISeaNetDeviceManager deviceManager)
        {
            this.logger.Info("Synchronize attempt: Device: {0}", deviceManager.Name);

            // Failing to connect throws, which makes the caller queue this device for a retry.
            if (!await deviceManager.TryConnect())
            {
                throw new NotSupportedException("Can't synchronize with disconnected device");
            }

            IEnumerable<int> affectedObjects;
            try
            {
                affectedObjects = await deviceManager.Synchronize(this.cancellationToken.Token);
            }
            finally
            {
                // Disconnect happens whether Synchronize succeeds or throws.
                await deviceManager.TryDisconnect();
            }

            this.logger.Info("Synchronization finished: Device: {0}", deviceManager.Name);
            return affectedObjects;
        }

        #region IDisposable Support

        public void Dispose()
        {
            this.Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Disposing is safe to repeat and does nothing when no run is active.
            if (this.cancellationToken == null)
            {
                return;
            }

            this.cancellationToken.Dispose();
            this.cancellationToken = null;
        }

        #endregion
    }
}
