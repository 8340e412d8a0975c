/*
 * Registers the infrastructure services with Autofac and sets how long each instance lives. Two
 * services are started during the container build: an update download worker and an event logger.
 * The event logger registers, through reflection, every event class found beside LegicLaunchEvent.
 * A build callback creates the auto-connect service only in containers that have a peripheral
 * controller.
 */
using Autofac;
using Autofac.Core;
using GalleTec.Utility.IoC.Abstractions;
using ObroRio.Common.Cryptography;
using ObroRio.OssAccess.Core.Events;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Domain.Core.Entities.FileStorage;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.Entities.Settings;
using ObroRio.OssAccess.Domain.Core.Entities.Sites;
using ObroRio.OssAccess.Domain.Devices;
using ObroRio.OssAccess.Infrastructure.DataAccess.Base;
using ObroRio.OssAccess.Infrastructure.Logging;
using ObroRio.OssAccess.Infrastructure.Navigation;
using ObroRio.OssAccess.Infrastructure.Services;
using ObroRio.OssAccess.Infrastructure.Update;
using System;
using System.Linq;

namespace ObroRio.OssAccess.Infrastructure
{
   public class InfrastructureModule : Autofac.Module, GalleTec.Utility.IoC.Abstractions.IModule
    {
        /// <summary>
        /// The GalleTec IModule hook is implemented and left empty.
        /// </summary>
        public void OnInitialized(IServiceProvider serviceProvider)
        {

        }

        protected override void Load(ContainerBuilder builder)
        {
            // AutoActivate creates the single worker while the container is being built, not when
            // something first asks for it.
            builder.RegisterType<UpdateDownloadWorker>().AutoActivate().SingleInstance();

            builder.RegisterType<NotificationMessageService>().As<INotificationMessageService>().InstancePerDependency();
            builder.RegisterType<FileTransformation>().As<IFileTransformation>().SingleInstance();
            builder.RegisterType<XElementCrypto>().As<IElementCrypto>().SingleInstance();
            builder.RegisterType<UpdateService>().As<IUpdateService>().SingleInstance();

            builder.RegisterType<ProjectService>().As<IProjectService>().InstancePerLifetimeScope();
            builder.RegisterType<SiteService>().As<ISiteService>().InstancePerLifetimeScope();
            builder.RegisterType<ComponentService>().As<IComponentService>().InstancePerLifetimeScope();
            builder.RegisterType<FileStorageService>().As<IFileStorageService>().InstancePerLifetimeScope();

            builder.RegisterType<NavigationManager>().As<INavigationManager>().InstancePerLifetimeScope();
            builder.RegisterType<EditFormService>().As<IEditFormService>().InstancePerLifetimeScope();
            builder.RegisterType<SettingsService>().As<ISettingsService>().InstancePerLifetimeScope();
            // A new BackupService is created for each dependency, so its constructor checks the
            // temporary folder every time.
            builder.RegisterType<BackupService>().As<IBackupService>().InstancePerDependency();
            builder.RegisterType<ProjectExportService>().As<IProjectExportService>().InstancePerLifetimeScope();

            // Connects the peripheral when a serial device comes up; it starts with the container
            // once the device link has registered the peripheral controller.
            builder.RegisterType<AutoConnectService>().SingleInstance();
            builder.RegisterBuildCallback(scope =>
            {
                // Containers without an IPeripheralController registration skip this, and no
                // AutoConnectService is ever created in them.
                if (scope.IsRegistered<IPeripheralController>())
                    scope.Resolve<AutoConnectService>();
            });

            builder.RegisterType<EventLogger>()
                .As<IEventLogger>()
                .OnActivating(a =>
                {
                    // Event types are found by convention: any class in LegicLaunchEvent's
                    // assembly whose namespace exactly matches LegicLaunchEvent's namespace.
                    var basetype = typeof(LegicLaunchEvent);
                    var  eventTypes = basetype.Assembly.GetTypes().Where(t => t.IsClass && t.Namespace == basetype.Namespace);


                    foreach (var type in eventTypes)
                    {
                        // RegisterEvent is generic and takes no arguments, so it is closed over
                        // each type at runtime and invoked with null.
                        var sendMethod = typeof(IEventLogger).GetMethod(nameof(IEventLogger.RegisterEvent));

                        try
                        {
                            // The second type argument is the first generic argument of the
                            // event's base class. For a class declared as SomeEvent :
                            // Base<Payload>, this calls RegisterEvent<SomeEvent, Payload>. If the
                            // base class is not generic, First() throws. That exception, and any
                            // failure in MakeGenericMethod or Invoke, is swallowed, so the type is
                            // skipped and the loop goes on.
                            if (sendMethod != null && type.BaseType != null)
                                sendMethod.MakeGenericMethod(type, type.BaseType.GenericTypeArguments.First()).Invoke(a.Instance, null);
                        }
                        catch
                        {


                        }

                    }

                })
                .AutoActivate()
                .SingleInstance();

            // The base Module.Load runs after the registrations above.
            base.Load(builder);
        }

    }
}
