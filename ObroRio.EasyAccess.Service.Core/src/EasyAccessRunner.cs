/*
 * Hosts the service lifetime. Start builds the Autofac container, hooks process-wide crash
 * handling, initializes the database, uploads queued error logs, cleans up transactions, jobs and
 * logs, and then starts device synchronization. Stop waits until the prevent-exit service allows
 * exit, stops synchronization and disposes the container. Each later step resolves its services
 * from the container built first, so the steps must run in this order.
 */
namespace ObroRio.EasyAccess.Service.Core
{
    using System;
    using System.ComponentModel;
    using System.Threading;

    using Autofac;
    using Autofac.Configuration;

    using ObroRio.EasyAccess.Common.Core.Helpers;
    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.Infrastructure;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Data.DataLayer;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories;

    using Utility.Logging;

    /// <summary>
    /// The service start-stop runner.
    /// </summary>
    public class EasyAccessRunner
    {
        #region Fields

        /// <summary>
        /// Null before Start and after Stop; Stop and the crash handler both check for this.
        /// </summary>
        private Autofac.IContainer appContainer;

        private IDeviceSynchronizationManager deviceSync;

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Starts the service.
        /// </summary>
        public void Start()
        {
            this.InitContainer();
            // Hooked after the container exists so that a crash during database setup can still be
            // logged through it.
            AppDomain.CurrentDomain.UnhandledException += this.AppDomainOnUnhandledException;

            this.InitDatabase();
            this.appContainer.Resolve<UnitOfWorkTracking>().NoTracking = true;

            this.UploadErrorLog();
            this.CleanupDatabase();
            this.deviceSync = this.appContainer.Resolve<IDeviceSynchronizationManager>();
            this.deviceSync.Start();
        }

        /// <summary>
        /// The exit.
        /// </summary>
        public void Stop()
        {
            // Guards against Stop being called before Start or a second time.
            if (this.appContainer == null)
            {
                return;
            }

            var preventExitService = this.appContainer.Resolve<IPreventExitService>();
            var waitEvent = new ManualResetEvent(false);
            PropertyChangedEventHandler eventHandler = (s, e) =>
                    {
                        if (preventExitService.CanExit)
                        {
                            waitEvent.Set();
                        }
                    };

            // Subscribing before PrepareExit means a CanExit change raised during that call is not
            // missed. The check afterwards covers the case where exit is already allowed, when no
            // event may arrive.
            preventExitService.PropertyChanged += eventHandler;
            preventExitService.PrepareExit();
            if (!preventExitService.CanExit)
            {
                // Waits with no timeout until the handler sees CanExit become true.
                waitEvent.WaitOne();
            }

            this.deviceSync?.Stop();
            this.deviceSync = null;

            this.appContainer.Dispose();
            this.appContainer = null;
        }

        #endregion

        #region Methods

        private void AppDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Only terminating exceptions are logged and reported, but the process exits with code
            // -1 in either case.
            if (e.IsTerminating)
            {
                Exception exception = e.ExceptionObject as Exception;
                this.HandleUnhandledException(exception);
            }

            Environment.Exit(-1);
        }

        private void HandleUnhandledException(Exception exception)
        {
            if (exception == null || this.appContainer == null)
            {
                return;
            }

            // The logger is optional here. The exception handler is required and is resolved in
            // its own lifetime scope, so that per-scope instance is disposed afterwards.
            if (this.appContainer.TryResolve(out ILogger logger))
            {
                logger.Fatal(exception, "UnhandledException");
            }
            using (var unhandledExceptionScope = this.appContainer.BeginLifetimeScope())
            {
                var exceptionHanlder = unhandledExceptionScope.Resolve<IExceptionHandler>();
                exceptionHanlder.HandleException(exception);
            }
        }

        private void UploadErrorLog()
        {
            // A short-lived scope releases the per-scope exception handler once the queued
            // exceptions have been transferred.
            using (var scope = this.appContainer.BeginLifetimeScope())
            {
                var exceptionHandler = scope.Resolve<IExceptionHandler>();
                exceptionHandler.TransferExceptionsFromFile();
            }
        }

        private void InitContainer()
        {
            var containerBuilder = new ContainerBuilder();

            containerBuilder.RegisterModule(new ConfigurationSettingsReader("seamodules"));

            // Every ILogger consumer shares one logger named "sea" from the registered factory.
            containerBuilder.Register(c => { return c.Resolve<ILoggerFactory>().GetLogger("sea"); })
                .As<ILogger>()
                .SingleInstance();

            containerBuilder.RegisterInstance(GalaSoft.MvvmLight.Messaging.Messenger.Default)
                .AsImplementedInterfaces()
                .SingleInstance();

            // One handler per lifetime scope, matching the scopes opened in
            // HandleUnhandledException and UploadErrorLog.
            containerBuilder.RegisterType<ExceptionHandler>()
                .As<IExceptionHandler>()
                .InstancePerLifetimeScope();
            containerBuilder.RegisterType<VersionManager>()
                .As<IVersionManager>();

            this.appContainer = containerBuilder.Build();
        }

        private void InitDatabase()
        {
            try
            {
                this.appContainer.TryResolve(out ILogger logger);
                // The logger may be absent, in which case DatabaseHelper.Initialize receives null.
                if (logger != null)
                {
                    logger.Info("Starting GarveDex Access service {0}", SeaSystemInfo.GetApplicationVersion());
                }

                DatabaseHelper.Initialize(logger);
            }
            catch (Exception e)
            {
                this.appContainer.Resolve<ILogger>().Fatal(e, "Couldn't initialize database");
                // A failed database setup is fatal: it is logged and the process exits with code
                // -1 before any later Start step runs.
                Environment.Exit(-1);
            }
        }

        private void CleanupDatabase()
        {
            // The plan id is read once and passed to both transaction and job cleanup; log cleanup
            // is not tied to a plan.
            var lockingplanId = this.appContainer.Resolve<ICurrentUserManager>().GetCurrentLockingplanId();

            this.appContainer.Resolve<ITransactionCleanUpManager>().CleanUpTransactions(lockingplanId);
            this.appContainer.Resolve<IJobCleanUpManager>().CleanUpJobs(lockingplanId);
            this.appContainer.Resolve<ILogCleanUpManager>().CleanUpLogs();
        }

        #endregion
    }
}
