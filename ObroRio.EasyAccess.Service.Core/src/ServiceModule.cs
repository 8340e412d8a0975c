/*
 * Registers the service's core services, mostly as container-wide singletons, with the device
 * synchronization manager created once per lifetime scope.
 */
namespace ObroRio.EasyAccess.Service.Core
{
    using Autofac;

    using GalaSoft.MvvmLight.Messaging;

    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Messaging;

    using Utility.Logging;

    /// <summary>
    /// The service module.
    /// </summary>
    public class ServiceModule : Module
    {
        /// <summary>
        /// The load.
        /// </summary>
        /// <param name="builder">
        /// The builder.
        /// </param>
        protected override void Load(ContainerBuilder builder)
        {
            // The process-wide default messenger instance is exposed as IMessenger.
            builder.Register(c => Messenger.Default).As<IMessenger>().SingleInstance();
            builder.RegisterType<SyncDispatcherService>().As<IDispatcherService>().SingleInstance();
            // Stop waits on this service until no job blocks the exit.
            builder.RegisterType<PreventExitService>().As<IPreventExitService>().SingleInstance();
            builder.RegisterType<NLogLoggerFactory>().As<ILoggerFactory>().SingleInstance();
            // As a singleton, the user manager caches its locking plan, so the plan is looked up
            // only once per container.
            builder.RegisterType<ServiceUserManager>().As<ICurrentUserManager>().SingleInstance();
            // Per lifetime scope: resolving from the root container, as the runner does, gives one
            // shared instance.
            builder.RegisterType<DeviceSynchronizationManager>().As<IDeviceSynchronizationManager>().InstancePerLifetimeScope();
            // Device messages are discarded by the no-op messenger.
            builder.RegisterType<EmptySeaNetMessenger>().As<ISeaNetMessenger>().SingleInstance();
        }
    }
}
