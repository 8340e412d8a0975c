/*
 * Runs background synchronization for two SeaNet crons, but only when the current locking plan is
 * SeaNet. Start sets up both synchronizers and launches a dedicated background thread that
 * installs a single-thread synchronization context, so both RunAsync loops resume on that one
 * thread. Stop cancels the shared token, halts both synchronizers and disposes the injected scope.
 * Dispose releases timers, token source and context, and copes with Start having returned early.
 */
namespace ObroRio.EasyAccess.Service.Core
{
    #region

    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using Autofac;

    using GalleTec.Utility.Async;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Communication.ProgrammingDevice.Elm;
    using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Crons;
    using Utility.Logging;

    #endregion

    /// <summary>
    /// The device synchronization manager.
    /// </summary>
    public sealed class DeviceSynchronizationManager : IDeviceSynchronizationManager, IDisposable
    {
        #region Fields

        private readonly ICurrentUserManager currentUserManager;

        private readonly ILifetimeScope scope;

        /// <summary>
        /// Both synchronizers are created in the constructor, so Stop and Dispose can reach them
        /// even when Start exits early.
        /// </summary>
        private readonly SeaNetSynchronizer uiuSynchronizer;

        private readonly SeaNetSynchronizer vntSynchronizer;

        /// <summary>
        /// Stays null when the plan is not SeaNet, so Stop and Dispose use null-conditional access.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;

        /// <summary>
        /// Assigned on the sync thread rather than in Start, so it can still be null if Dispose
        /// runs before that thread begins.
        /// </summary>
        private SingleThreadSynchronizationContext synchronizationContext;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceSynchronizationManager"/> class.
        /// </summary>
        /// <param name="currentUserManager">
        /// The current User Manager.
        /// </param>
        /// <param name="uiuSynchronizationCron">
        /// The uiu managing Cron.
        /// </param>
        /// <param name="vntSynchronizationCron">
        /// The vnt managing Cron.
        /// </param>
        /// <param name="scope">
        /// The lifetime scope.
        /// </param>
        public DeviceSynchronizationManager(
            ICurrentUserManager currentUserManager,
            IUiuSynchronizationCron uiuSynchronizationCron,
            IVntSynchronizationCron vntSynchronizationCron,
            ILifetimeScope scope)
        {
            this.currentUserManager = currentUserManager;
            this.uiuSynchronizer = new SeaNetSynchronizer(uiuSynchronizationCron);
            this.vntSynchronizer = new SeaNetSynchronizer(vntSynchronizationCron);
            this.scope = scope;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The start.
        /// </summary>
        public void Start()
        {
            // The returned device manager is not kept; resolving it makes the scope construct it.
            this.scope.Resolve<IElmDeviceManager>();
            if (this.currentUserManager.IsCurrentLockingPlanSeaNet() == false)
            {
                return;
            }

            this.cancellationTokenSource = new CancellationTokenSource();
            this.uiuSynchronizer.Initialize();
            this.vntSynchronizer.Initialize();
            var logger = this.scope.Resolve<ILogger>();

            Thread syncThread = new Thread(() =>
                {
                    // Installing the context before RunAsync is called makes the awaits inside
                    // both RunAsync loops post their continuations to this context instead of the
                    // thread pool.
                    this.synchronizationContext = new SingleThreadSynchronizationContext();
                    SynchronizationContext.SetSynchronizationContext(this.synchronizationContext);
                    // The combined task is not awaited; each loop's faults are logged through
                    // ReportFault instead.
                    Task.WhenAll(
                            ReportFault(this.uiuSynchronizer.RunAsync(this.cancellationTokenSource.Token), logger),
                            ReportFault(this.vntSynchronizer.RunAsync(this.cancellationTokenSource.Token), logger));
                    this.synchronizationContext.RunOnCurrentThread();
                })
                {
                    // A background thread does not keep the process alive at shutdown.
                    IsBackground = true,
                    Name = "SyncRunner"
                };
            syncThread.Start();
        }

        /// <summary>
        /// The stop method.
        /// </summary>
        public void Stop()
        {
            // The loops check the token only between iterations, after a timer wake, so cancelling
            // does not end an await that is already in progress.
            this.cancellationTokenSource?.Cancel();
            this.uiuSynchronizer.StopSynchronization();
            this.vntSynchronizer.StopSynchronization();
            this.scope.Dispose();
        }

        #endregion

        #region Methods

        /// <summary>
        /// The dispose.
        /// </summary>
        public void Dispose()
        {
            this.uiuSynchronizer.Dispose();
            this.vntSynchronizer.Dispose();
            this.cancellationTokenSource?.Dispose();
            this.synchronizationContext?.Dispose();
        }

        /// <summary>
        /// Logging runs on the default scheduler only when the task faults, and the original task
        /// is returned unchanged so WhenAll still observes its outcome.
        /// </summary>
        private static Task ReportFault(Task task, ILogger logger)
        {
            task.ContinueWith(
                t => logger.Error(t.Exception, "Device synchronization runner failed"),
                CancellationToken.None,
                TaskContinuationOptions.OnlyOnFaulted,
                TaskScheduler.Default);
            return task;
        }

        #endregion
    }
}
